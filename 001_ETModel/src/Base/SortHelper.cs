using System;
using System.Collections.Generic;
using System.Linq;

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

		/// <summary>Puts the value in the bits from start on (length of them); bits past 63 are lost.</summary>
		public static void SetSortValueBits(ref ulong sortValue, int start, int length, long value)
		{
			ulong mask = length >= 64 ? ulong.MaxValue : (1UL << length) - 1;
			sortValue = (sortValue & ~(mask << start)) | (((ulong)value & mask) << start);
		}

		/// <summary>Sorts the list in place by the key of each item, the highest first (equal keys keep their order).</summary>
		public static void SortQ(List<string> list, Func<string, ulong> key)
		{
			List<string> sorted = list.OrderByDescending(key).ToList();
			list.Clear();
			list.AddRange(sorted);
		}
	}
}
