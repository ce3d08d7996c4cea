namespace ETModel
{
	public enum ItemType
	{
		None = 0,
		Material = 1,
		Emblem = 2,
		GachaTicket = 3,
		Equip = 4,
		/// <summary>A hero's star-up material (ChildType: its race).</summary>
		StarMaterial = 5,
		/// <summary>Chips of a hero of a race (ChildType) and quality.</summary>
		HeroChip = 6,
		/// <summary>Pieces of one unit (ChildType: the unit's id).</summary>
		UnitPiece = 7,
	}
}
