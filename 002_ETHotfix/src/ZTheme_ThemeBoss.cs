using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The zone side of a shared-boss theme: it keeps the run's shared damage of the stage going on
	/// (from 0 at each stage's battle), the stage's target and when the zone began the run, and
	/// sends them to the game servers (inner command 12012 to each, Theme_ThemeBoss.Import) at the
	/// run's start, at each new stage, after each damage added (12011) and to a game server that
	/// asks (12010).
	/// </summary>
	public class ZTheme_ThemeBoss : AZoneThemeModuleHandler<ThemeModule<ThemeBossData>>
	{
		public ChainTimer Timer;

		protected override string ModuleName => "ZoneThemeBoss";

		protected override void OnDispose()
		{
			Timer?.Dispose();
			Timer = null;
		}

		protected override void OnScheduled(bool runInitEvent)
		{
			Timer = ThemeBossTimerConfig.CreateTimer(Config, StartTime);
			Timer.SetHandler(OnTimer).Start();
		}

		protected override void OnStartModule()
		{
			ThemeBossData data = Module.GetWorking(ID);
			if (data.ServerTime == 0)
			{
				data.ServerTime = DateMgr.Game.Now;
			}
			SetStage(data);
			PushAsync(0).Coroutine();
		}

		private void OnTimer(ChainTimer timer)
		{
			ThemeBossData data = Module.GetWorking(ID);
			if (data != null && ThemeBossTimerState.IsBattleState(timer.State))
			{
				SetStage(data);
				PushAsync(0).Coroutine();
			}
		}

		/// <summary>A stage new to the data starts its damage at 0 with its own target.</summary>
		private void SetStage(ThemeBossData data)
		{
			int stage = ThemeBossTimerState.GetStage(Timer.State);
			if (data.Stage != stage)
			{
				data.Stage = stage;
				data.Damage = 0;
				data.TargetDamage = ThemeBossTargetConfigCategory.Instance.GetConfig(ID, ThemeBossTimerConfig.GetServerDay(Timer, stage, data.ServerTime))?.Target ?? 0;
			}
		}

		/// <summary>Adds a game server's damage to the stage while it fights; null when done, else the error key.</summary>
		public async ETTask<string> AddDamageAsync(int stage, long damage)
		{
			ThemeBossData data = Module.GetWorking(ID);
			if (data == null)
			{
				return "Activity_Expired";
			}
			if (stage != data.Stage || !ThemeBossTimerState.IsBattleState(Timer.State))
			{
				return "Daily_Boss_Finish";
			}
			data.Damage += damage;
			await PushAsync(0);
			return null;
		}

		/// <summary>Sends the boss data to the game server of the dist, or to each with 0, and waits for them.</summary>
		public async ETTask PushAsync(int dist)
		{
			ThemeBossData data = Module.GetValue(ID, StartTime);
			DData args = new DData("id", ID, "version", StartTime, "damage", data.Damage, "stage", data.Stage, "serverTime", data.ServerTime, "targetDamage", data.TargetDamage);
			foreach (GameServerConfig server in App.Config.ManagerServer.GetAllDists())
			{
				if (dist == 0 || server.Config.DistId == dist)
				{
					await InnerCommand.Send(server.InnerIPPort, ZoneThemeCommands.G2G_BOSS_DATA, args);
				}
			}
		}
	}
}
