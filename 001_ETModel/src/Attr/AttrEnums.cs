namespace ETModel
{
	/// <summary>What a unit is; its name prefixes the attribute keys that apply to all of that kind.
	/// A hero guards (the team's heroes) or charges (its pioneers).</summary>
	public enum UnitType
	{
		Hero = 1,
		Guard = 2,
		Charger = 3,
	}

	/// <summary>A unit's people; Demigod and Darkin are the dimming races.</summary>
	public enum UnitRace
	{
		None = 0,
		Human = 1,
		Demigod = 2,
		Darkin = 3,
		Dimming = 4,
		OtherWorld = 5,
	}

	/// <summary>The kind of orange a draw slot gives; Special is a theme's own hero, All any.</summary>
	public enum ExDrawType
	{
		None = 0,
		SS = 1,
		SSS = 2,
		Dimming = 3,
		Special = 4,
		All = 5,
	}

	/// <summary>The grade of an orange hero above its quality.</summary>
	public enum ExQuality
	{
		None = 0,
		SS = 1,
		SSS = 2,
	}

	/// <summary>The base attributes a unit's parts add to.</summary>
	public enum UnitAttribute
	{
		Hp,
		Atk,
		Def,
	}

	/// <summary>How a collectible's attribute counts: as it is, or times the requirements met.</summary>
	public enum ArtifactAttrType
	{
		Normal = 0,
		Condition = 1,
	}
}
