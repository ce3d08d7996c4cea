namespace ETModel
{
	/// <summary>What a unit is; its name prefixes the attribute keys that apply to all of that kind.</summary>
	public enum UnitType
	{
		Hero = 1,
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
