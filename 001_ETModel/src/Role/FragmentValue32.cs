namespace ETModel
{
	/// <summary>
	/// Numbered counters of bitsPerSlot bits each, packed into 32-bit words (see SlotPacker).
	/// </summary>
	public class FragmentValue32 : SlotPacker
	{
		public FragmentValue32(string fieldKey, int bitsPerSlot) : base(fieldKey, bitsPerSlot, 32)
		{
		}

		public int Get(IRoleObject owner, int no)
		{
			return (int)Read(owner, no);
		}

		/// <summary>
		/// Holds value within the slot: 0 below, the largest value past its width.
		/// </summary>
		public void Set(IRoleObject owner, int no, int value)
		{
			Write(owner, no, value);
		}

		/// <summary>
		/// The sum stops at the slot's largest value.
		/// </summary>
		public void Add(IRoleObject owner, int no, int delta)
		{
			Change(owner, no, delta);
		}

		/// <summary>
		/// Stops at 0.
		/// </summary>
		public void Sub(IRoleObject owner, int no, int delta)
		{
			Change(owner, no, -(long)delta);
		}

		/// <summary>
		/// Sets every slot to 0.
		/// </summary>
		public void Clear(IRoleObject owner)
		{
			ClearAll(owner);
		}

		/// <summary>
		/// Sets slots 1..maxNo to 0; later slots keep their values.
		/// </summary>
		public void Clear(IRoleObject owner, int maxNo)
		{
			ClearTo(owner, maxNo);
		}

		/// <summary>
		/// How many of slots 1..n are not 0.
		/// </summary>
		public int GetNonZeroCount(IRoleObject owner, int n)
		{
			return CountNonZero(owner, n);
		}

		/// <summary>
		/// Whether slots 1..maxNo are all 0.
		/// </summary>
		public bool IsEmpty(IRoleObject owner, int maxNo)
		{
			return CountNonZero(owner, maxNo) == 0;
		}
	
		/// <summary>Sets slots 1, 2, ... to the array's values.</summary>
		public void Copy(IRoleObject owner, ref FragmentArray32 array)
		{
			for (int i = 0; i < array.Values.Length; i++)
			{
				Set(owner, i + 1, array.Values[i]);
			}
		}
	}

	/// <summary>Values of bits bits each that a client sends to be packed into a FragmentValue32.</summary>
	public struct FragmentArray32
	{
		public int[] Values { get; }

		/// <summary>The values, each to fit in bits bits (the packer's slots).</summary>
		public FragmentArray32(int[] values, int bits)
		{
			Values = values ?? new int[0];
		}

		public int GetNonZeroCount()
		{
			return System.Linq.Enumerable.Count(Values, v => v != 0);
		}
	}
}
