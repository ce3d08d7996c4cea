namespace ETModel
{
	/// <summary>
	/// Numbered on/off flags packed into 64-bit words (see SlotPacker); a flag is on when its
	/// slot is not 0.
	/// </summary>
	public class BitFlagValue : SlotPacker
	{
		public BitFlagValue(string fieldKey, int bitsPerSlot) : base(fieldKey, bitsPerSlot, 64)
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
	}
}
