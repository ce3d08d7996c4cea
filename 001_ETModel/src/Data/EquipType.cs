using System;

namespace ETModel
{
	/// <summary>
	/// The equipment slots as single bits; the bit's index is the slot (an equipment item's
	/// ChildType).
	/// </summary>
	[Flags]
	public enum EquipType
	{
		None = 0,
		Weapon = 1 << 0,
		Armor = 1 << 1,
		Helmet = 1 << 2,
		Ring = 1 << 3,
	}
}
