namespace ETModel
{
	/// <summary>
	/// The role's secret maps, under "secretmap": how far it has finished each, by map id.
	/// </summary>
	public class SecretMapInfo : IRoleObject
	{
		public override string DataKey => "secretmap";

		public SecretMapInfo(DDomain domain, DData db) : base(domain, db, true, true) { }

		public int GetFinishValue(int mapId)
		{
			return GetInt(mapId.ToString(), 0);
		}
	}
}
