namespace ETModel
{
	public static class AttrType
	{
		/// <summary>
		/// The key of an entry of an attribute type: the type in the high half, the id in the low.
		/// </summary>
		public static long BuildKey(int type, int id)
		{
			return ((long)type << 32) | (uint)id;
		}
	}
}
