using ETModel;

namespace ETHotfix
{
	[ObjectSystem]
	public class ServerStateComponentAwakeSystem : AwakeSystem<ServerStateComponent>
	{
		public override void Awake(ServerStateComponent self)
		{
			DData settings = ConfigComponent.ReadSetting("ServerState");
			self.State = settings.QueryInt("State", 1);
			self.MaintainTips = settings.QueryString("MaintainTips");
		}
	}

	public static class ServerStateComponentSystem
	{
		public static string GetMaintainTips(ServerStateComponent self)
		{
			return self.MaintainTips;
		}
	}
}
