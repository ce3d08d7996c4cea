using System.Collections.Generic;
using System.Linq;

namespace ETModel
{
	/// <summary>
	/// The servers of Config/StartConfig.json, as the monitor manages them.
	/// </summary>
	public class ManagerServerConfig
	{
		private readonly List<AServerConfig> m_Servers;

		public ManagerServerConfig(IEnumerable<StartConfig> configs)
		{
			m_Servers = configs.Select(c => AppTypeHelper.Is(c.AppType, AppType.GameServer) ? new GameServerConfig(c) : new AServerConfig(c)).ToList();
		}

		public AServerConfig Get(int appId)
		{
			return m_Servers.FirstOrDefault(s => s.Config.AppId == appId);
		}

		/// <summary>The servers that play the role.</summary>
		public List<AServerConfig> GetServers(AppType appType)
		{
			return m_Servers.Where(s => AppTypeHelper.Is(s.Config.AppType, appType)).ToList();
		}

		/// <summary>
		/// Every server; without includeMonitor, the monitor's own process is left out (it acts
		/// on itself directly).
		/// </summary>
		public List<AServerConfig> GetAll(bool includeMonitor)
		{
			return m_Servers.Where(s => includeMonitor || !AppTypeHelper.Is(s.Config.AppType, AppType.Monitor)).ToList();
		}

		public GameServerConfig GetDist(int distId)
		{
			return GetAllDists().FirstOrDefault(s => s.Config.DistId == distId);
		}

		public List<GameServerConfig> GetAllDists()
		{
			return m_Servers.OfType<GameServerConfig>().ToList();
		}
	}
}
