namespace ETModel
{
	/// <summary>
	/// Numbered on/off flags packed into 32-bit words (see SlotPacker); a flag is on when its
	/// slot is not 0.
	/// </summary>
	public class BitFlagValue32 : SlotPacker
	{
		/// <summary>
		/// Flags numbered from firstNo: 0 makes flag 0 usable, and flags 0..31 then share word 0.
		/// </summary>
		public BitFlagValue32(string fieldKey, int bitsPerSlot, int firstNo = 1) : base(fieldKey, bitsPerSlot, 32, firstNo)
		{
		}

		public bool Check(IRoleObject owner, int no)
		{
			return Read(owner, no) != 0;
		}

		public void Set(IRoleObject owner, int no, bool flag)
		{
			Write(owner, no, flag ? 1 : 0);
		}

		/// <summary>
		/// Turns off every flag of the words from the first up to the one holding flag n: with
		/// 1-bit flags, Reset(owner, 1) clears flags 1..32 and Reset(owner, 40) clears 1..64.
		/// </summary>
		public void Reset(IRoleObject owner, int n)
		{
			ClearWordsTo(owner, n);
		}

		/// <summary>
		/// Same as Reset: Clear(owner, 1) clears the whole first word.
		/// </summary>
		public void Clear(IRoleObject owner, int n)
		{
			ClearWordsTo(owner, n);
		}

		/// <summary>
		/// How many of flags 1..n are on.
		/// </summary>
		public int TotalTrue(IRoleObject owner, int n)
		{
			return CountNonZero(owner, n);
		}

		/// <summary>
		/// The first flag from min to max that is off, or max + 1 when all are on.
		/// </summary>
		public int FirstFalse(IRoleObject owner, int max, int min = 1)
		{
			int no = min;
			while (no <= max && Check(owner, no))
			{
				no++;
			}
			return no;
		}
	}
}
