namespace ETModel
{
	/// <summary>
	/// A unit's data in a battle: the attributes it fights with, by source.
	/// </summary>
	public class BattleData
	{
		public AttrGroups Attrs { get; } = new AttrGroups();
	}
}
