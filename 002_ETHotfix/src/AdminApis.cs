/*
 * Each method's [AdminApi] attribute names its operation, and AdminApiComponent.Load picks it up
 * on the processes its AppType matches; the alias operations run only on DistServer and
 * GameServer. Every method answers AdminResult.Success. The methods with no work to wait for await
 * a completed task, so they finish at once.
 */
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// What a server does for each operation of the monitor.
	/// </summary>
	public static class AdminApis
	{
		/// <summary>
		/// Loads the config tables and the settings again, and runs the load systems.
		/// </summary>
		[AdminApi(AdminOper.Reload)]
		public static async ETTask<DData> Reload(DData args)
		{
			// The tables load before the load systems run at the end, so those systems see the new
			// rows.
			SingleComponent<ConfigComponent>.Instance.Load();
			await ServerStateComponentSystem.Reload(SingleComponent<ServerStateComponent>.Instance);
			// A process may have no white list component; its reload is skipped then.
			if (SingleComponent<WhiteListComponent>.Instance != null)
			{
				WhiteListSystem.Load(SingleComponent<WhiteListComponent>.Instance);
			}
			Game.EventSystem.Load();
			return AdminResult.Success();
		}

		[AdminApi(AdminOper.SetState)]
		public static async ETTask<DData> SetState(DData args)
		{
			SingleComponent<ServerStateComponent>.Instance.State = args.QueryInt("state");
			await ETTask.CompletedTask;
			return AdminResult.Success();
		}

		/// <summary>
		/// Answers, then ends the process a moment later.
		/// </summary>
		[AdminApi(AdminOper.Shutdown)]
		public static async ETTask<DData> Shutdown(DData args)
		{
			// StopLater is started without waiting, so Success is answered first; it waits 200 ms
			// on the timer, then stops the game.
			StopLater().Coroutine();
			await ETTask.CompletedTask;
			return AdminResult.Success();
		}

		private static async ETVoid StopLater()
		{
			await TimerComponent.Instance.WaitAsync(200);
			Log.Info($"server {App.AppId} shuts down");
			Game.Stop();
		}

		[AdminApi(AdminOper.AddDistAlias, AppType.DistServer | AppType.GameServer)]
		public static async ETTask<DData> AddDistAlias(DData args)
		{
			// Here "value" is the alias as data with "Id" and "Name".
			DData value = args.QueryData("value");
			SingleComponent<DistAliasComponent>.Instance.AddDistAlias(new DistAlias { Id = value.QueryInt("Id"), Name = value.QueryString("Name") });
			await ETTask.CompletedTask;
			return AdminResult.Success();
		}

		[AdminApi(AdminOper.DelDistAlias, AppType.DistServer | AppType.GameServer)]
		public static async ETTask<DData> DelDistAlias(DData args)
		{
			// Here "value" is the alias id itself.
			SingleComponent<DistAliasComponent>.Instance.DelDistAlias(args.QueryInt("value"));
			await ETTask.CompletedTask;
			return AdminResult.Success();
		}

		[AdminApi(AdminOper.ClearDistAlias, AppType.DistServer | AppType.GameServer)]
		public static async ETTask<DData> ClearDistAlias(DData args)
		{
			SingleComponent<DistAliasComponent>.Instance.ClearDistAlias();
			await ETTask.CompletedTask;
			return AdminResult.Success();
		}
	}
}
