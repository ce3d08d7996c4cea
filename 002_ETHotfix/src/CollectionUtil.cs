using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// Hero facts the draws and scores share: which races are the dimming ones, and a quality's
	/// star count (green 2 stars up to orange 5; each step of a two-digit quality one more).
	/// </summary>
	public class CollectionUtil : SingleComponent<CollectionUtil>
	{
		public bool IsDimmingRace(UnitRace race)
		{
			return race == UnitRace.Demigod || race == UnitRace.Darkin;
		}

		public bool IsDimmingRace(int race)
		{
			return IsDimmingRace((UnitRace)race);
		}

		public int GetHeroQualityStar(int quality)
		{
			return quality >= 10 ? quality / 10 + 2 + quality % 10 : quality + 2;
		}
	}
}
