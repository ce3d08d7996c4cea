namespace ETModel
{
	/// <summary>
	/// The game server of a zone (dist).
	/// </summary>
	public class GameServerConfig : AServerConfig
	{
		public string DistIdStr => Config.DistId.ToString();

		public GameServerConfig(StartConfig config) : base(config)
		{
		}
	}
}
