namespace ETModel
{
	/// <summary>
	/// The kinds of special unit (UnitEns.Type); an ordinary unit is 0. The numbers are saved.
	/// </summary>
	public enum UnitEnsType
	{
		None = 0,
		/// <summary>A hero a theme lends for its run (ThemeHeroPlay).</summary>
		ThemeHero = 8,
	}
}
