namespace ETModel
{
	/// <summary>
	/// The kinds of resonance slots: heroes, and the overlord weapon that stands in for the holy
	/// items of a resonating hero.
	/// </summary>
	public enum ResonanceType
	{
		Hero = 1,
		Weapon = 2,
	}
}
