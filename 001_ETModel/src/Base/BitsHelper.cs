using System.Numerics;

namespace ETModel
{
	/// <summary>
	/// The bits of a number: bit n is 1 &lt;&lt; n.
	/// </summary>
	public static class BitsHelper
	{
		public static bool CheckBit(this int value, int bit)
		{
			return (value & (1 << bit)) != 0;
		}

		public static void SetBit(ref this int value, int bit, bool flag = true)
		{
			value = flag ? value | (1 << bit) : value & ~(1 << bit);
		}

		/// <summary>How many of the 32 bits are set (true) or clear (false).</summary>
		public static int GetBitsCount(this int value, bool set = true)
		{
			int count = BitOperations.PopCount((uint)value);
			return set ? count : 32 - count;
		}
	}
}
