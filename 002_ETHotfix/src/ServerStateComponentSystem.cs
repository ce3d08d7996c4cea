/*
 * Loads the server state and maintenance tips from the ServerState setting on Awake; Reload can
 * run again to refresh them.
 */
using ETModel;

namespace ETHotfix
{
	[ObjectSystem]
	public class ServerStateComponentAwakeSystem : AwakeSystem<ServerStateComponent>
	{
		public override void Awake(ServerStateComponent self)
		{
			ServerStateComponentSystem.Reload(self).Coroutine();
		}
	}

	public static class ServerStateComponentSystem
	{
		/// <summary>
		/// Reads Config/ServerState.json again.
		/// </summary>
		public static ETTask Reload(ServerStateComponent self)
		{
			DData settings = ConfigComponent.ReadSetting("ServerState");
			// State defaults to 1 when the setting lacks it; the work is synchronous, so the
			// returned task is already complete.
			self.State = settings.QueryInt("State", 1);
			self.MaintainTips = settings.QueryString("MaintainTips");
			return ETTask.CompletedTask;
		}

		public static string GetMaintainTips(ServerStateComponent self)
		{
			return self.MaintainTips;
		}
	}
}
