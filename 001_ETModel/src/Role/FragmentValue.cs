namespace ETModel
{
	/// <summary>
	/// Numbered counters of bitsPerSlot bits each, packed into 64-bit words (see SlotPacker).
	/// </summary>
	public class FragmentValue : SlotPacker
	{
		public FragmentValue(string fieldKey, int bitsPerSlot) : base(fieldKey, bitsPerSlot, 64)
		{
		}

		public long Get(IRoleObject owner, int no)
		{
			return Read(owner, no);
		}

		/// <summary>
		/// The slot as exported data holds it; the slots read this way fit an int.
		/// </summary>
		public int Get(DData db, int no)
		{
			return (int)Read(db, no);
		}

		/// <summary>
		/// Holds value within the slot: 0 below, the largest value past its width.
		/// </summary>
		public void Set(IRoleObject owner, int no, long value)
		{
			Write(owner, no, value);
		}

		/// <summary>
		/// Returns the new value, which stops at the slot's largest value.
		/// </summary>
		public long Add(IRoleObject owner, int no, long delta)
		{
			return Change(owner, no, delta);
		}

		/// <summary>
		/// Stops at 0.
		/// </summary>
		public void Sub(IRoleObject owner, int no, long delta)
		{
			Change(owner, no, -delta);
		}

		/// <summary>
		/// Sets slots 1..maxNo to 0; later slots keep their values.
		/// </summary>
		public void Clear(IRoleObject owner, int maxNo)
		{
			ClearTo(owner, maxNo);
		}
	}
}
