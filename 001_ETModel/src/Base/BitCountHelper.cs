using System.Numerics;

namespace ETModel
{
	/// <summary>
	/// Counting the bits of a number.
	/// </summary>
	public static class BitCountHelper
	{
		/// <summary>How many of the 32 bits are set (true) or clear (false).</summary>
		public static int GetBitsCount(this int value, bool set)
		{
			int count = BitOperations.PopCount((uint)value);
			return set ? count : 32 - count;
		}
	}
}
