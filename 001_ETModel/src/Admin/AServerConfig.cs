using System.Net;

namespace ETModel
{
	/// <summary>
	/// A server of the zone as the monitor reaches it.
	/// </summary>
	public class AServerConfig
	{
		public StartConfig Config { get; }

		public IPEndPoint InnerIPPort { get; }

		public string AppIdStr => Config.AppId.ToString();

		public AServerConfig(StartConfig config)
		{
			Config = config;
			InnerIPPort = IPEndPoint.Parse(config.InnerAddress);
		}
	}
}
