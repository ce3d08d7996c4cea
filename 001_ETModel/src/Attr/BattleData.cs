namespace ETModel
{
	/// <summary>
	/// A unit's data in a battle: the attributes it fights with, by source, and the values its
	/// buffs keep while it fights (Other).
	/// </summary>
	public class BattleData
	{
		public AttrGroups Attrs { get; } = new AttrGroups();

		public DData Other { get; } = new DData();

		public long QueryLong(string key)
		{
			return Other.QueryLong(key);
		}

		public void SetOther(string key, long value)
		{
			Other.SetLong(key, value);
		}

		public void AddOther(string key, Fix64 value)
		{
			Other.SetFix64(key, Other.QueryFix64(key) + value);
		}
	}
}
