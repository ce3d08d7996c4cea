namespace ETModel
{
	/// <summary>
	/// Numbered on/off flags packed into 32-bit words (see SlotPacker); a flag is on when its
	/// slot is not 0.
	/// </summary>
	public class BitFlagValue32 : SlotPacker
	{
		public BitFlagValue32(string fieldKey, int bitsPerSlot) : base(fieldKey, bitsPerSlot, 32)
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
	}
}
