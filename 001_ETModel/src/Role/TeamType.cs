namespace ETModel
{
	/// <summary>
	/// A role's teams. The numbers are saved as keys (EngramForgeInfo), so they must not change.
	/// </summary>
	public enum TeamType
	{
		None = 0,
		Main = 1,
		/// <summary>The team a client means when it names none.</summary>
		CURRENTTEAM = Main,
		/// <summary>The arena team.</summary>
		PVP = 2,
		/// <summary>The rank team of the other realm.</summary>
		YijieRank = 3,
		/// <summary>The team of a theme's lent heroes (ThemeHeroPlay).</summary>
		ThemeHero = 33,
		/// <summary>The void clash's three teams: up, middle and down, in this order.</summary>
		VoidClashUp = 53,
		VoidClashMiddle = 54,
		VoidClashDown = 55,
		/// <summary>The void clash teams as its battles name them.</summary>
		VoidClash1 = VoidClashUp,
		VoidClash2 = VoidClashMiddle,
		VoidClash3 = VoidClashDown,
	}

	/// <summary>The team's slots of its special units (beside the hero slots 1 and up).</summary>
	public enum EquipSlotType
	{
		Guard = 11,
		Armor = 12,
		Turret = 13,
	}
}
