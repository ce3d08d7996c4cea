namespace ETModel
{
	/// <summary>
	/// Sort keys packed in a long: fields of bits, the higher field sorting first.
	/// </summary>
	public static class SortHelper
	{
		public static long NewSortValue()
		{
			return 0L;
		}

		/// <summary>Puts the value in the bits from start on (length of them, up to bit 62).</summary>
		public static void SetSortValueBits(ref long sortValue, int start, int length, long value)
		{
			long mask = start + length >= 63 ? long.MaxValue >> start : (1L << length) - 1;
			sortValue = (sortValue & ~(mask << start)) | ((value & mask) << start);
		}

		public static void SetSortValueBits(ref long sortValue, int bit, bool value)
		{
			SetSortValueBits(ref sortValue, bit, 1, value ? 1 : 0);
		}
	}
}
