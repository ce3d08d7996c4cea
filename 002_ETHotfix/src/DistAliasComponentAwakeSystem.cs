using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The monitor loads the aliases from the Admin database and serves them (inner command
	/// 1010); a game server or dist server asks the monitor for them.
	/// </summary>
	[ObjectSystem]
	public class DistAliasComponentAwakeSystem : AwakeSystem<DistAliasComponent>
	{
		public const int A2M_LOAD_DIST_ALIAS = 1010;

		public override void Awake(DistAliasComponent self)
		{
			Start(self).Coroutine();
		}

		private static async ETVoid Start(DistAliasComponent self)
		{
			if (AppTypeHelper.Is(App.AppType, AppType.Monitor))
			{
				InnerCommand.Register(A2M_LOAD_DIST_ALIAS, self.CMD_A2M_LOAD_DIST_ALIAS);
				await self.Init();
			}
			if (AppTypeHelper.Is(App.AppType, AppType.GameServer | AppType.DistServer))
			{
				await self.SyncRemote();
			}
		}
	}
}
