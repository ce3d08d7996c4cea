/*
 * Runs one server process. Ctrl+C and SIGTERM are both routed to Stop. Main opens the Mongo data
 * directory and Start builds the scene components for the roles in this process's AppType. Main
 * then runs the single-threaded Loop until the game stops and disposes the scene. Start and Loop
 * both install ThreadSynchronizationContext, so continuations of awaited tasks are posted back and
 * run on the loop thread.
 */
using System;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using ETHotfix;
using ETModel;
using Model.TD;

namespace ETServer
{
	/// <summary>
	/// The start: dotnet run --project Server -- --AppId 1
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			Console.CancelKeyPress += (sender, e) =>
			{
				// Cancelling keeps the runtime from killing the process, so Main can leave Loop
				// and still unload battle records and dispose the scene.
				e.Cancel = true;
				Stop();
			};
			using PosixSignalRegistration terminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, context =>
			{
				// SIGTERM takes the same path as Ctrl+C. The using disposes the registration when
				// Main returns.
				context.Cancel = true;
				Stop();
			});
			// A failure while opening Mongo or building components is logged, and Main returns
			// exit code 1 without entering the loop.
			try
			{
				Mongo.Open(ConfigComponent.ReadSetting("Mongo").QueryString("DataDir"));
				Start(Options.Parse(args));
			}
			catch (Exception e)
			{
				Log.Error(e);
				return 1;
			}
			Loop();
			// Null-checked because only game server roles add BattleRecordComponent.
			SingleComponent<BattleRecordComponent>.Instance?.Unload().Coroutine();
			Game.Scene.Dispose();
			Log.Info($"server {App.AppId} stopped");
			// A stop through Stop ends with exit code 0, which the shutdown test expects.
			return 0;
		}

		/// <summary>
		/// Takes this process's entry of the start config, scans the assemblies and creates the
		/// components of its roles.
		/// </summary>
		public static void Start(Options options)
		{
			// Set before any component starts async work, so its continuations land on the loop
			// thread.
			SynchronizationContext.SetSynchronizationContext(ThreadSynchronizationContext.Instance);
			App.Init(options);
			// Both the model assembly and the hotfix assembly are scanned, so event system
			// handlers in either are found.
			Game.EventSystem.Add(typeof(Game).Assembly);
			Game.EventSystem.Add(Assembly.Load("ETHotfix"));
			Entity scene = Game.Scene;
			scene.AddComponent<TimerComponent>();
			scene.AddComponent<ConfigComponent>();
			scene.AddComponent<MessageDispatcherComponent>();
			// Every role listens on the inner address, which carries inner commands between
			// servers.
			scene.AddComponent<NetInnerComponent>().Listen(IPEndPoint.Parse(App.Config.InnerAddress));
			scene.AddComponent<ServerStateComponent>();
			scene.AddComponent<AdminApiComponent>();
			// A process may hold several roles: the Cross block checks for GameServer as well.
			// Each block adds its components when the process's AppType matches the roles it
			// names.
			if (AppTypeHelper.Is(App.AppType, AppType.Login | AppType.GameServer))
			{
				scene.AddComponent<NetOuterComponent>().Listen(IPEndPoint.Parse(App.Config.OuterAddress));
			}
			if (AppTypeHelper.Is(App.AppType, AppType.Login))
			{
				scene.AddComponent<WhiteListComponent>();
				scene.AddComponent<VersionComponent>();
				scene.AddComponent<LoginServerComponent>();
			}
			if (AppTypeHelper.Is(App.AppType, AppType.GameServer))
			{
				scene.AddComponent<GlobalAttrHelper>();
				scene.AddComponent<ItemHelper>();
				scene.AddComponent<GiftPackComponent>();
				scene.AddComponent<CollectionUtil>();
				scene.AddComponent<DrawHelper>();
				scene.AddComponent<LoginKeyComponent>();
				scene.AddComponent<PlayerComponent>();
				scene.AddComponent<RoleCommandComponent>();
				scene.AddComponent<MailComponent>();
				scene.AddComponent<ThemeComponent>();
				scene.AddComponent<FigureComponent>();
				scene.AddComponent<CupMatchComponent>();
				scene.AddComponent<LogRecordComponent>();
				scene.AddComponent<BattleLogDataComponent>();
				// Init is started without being awaited, so loading continues in the background
				// while startup goes on.
				scene.AddComponent<BattleRecordComponent>().Init().Coroutine();
				InnerCommand.Register(BattleHelper.G2G_QUERY_BATTLE_LOG, SingleComponent<BattleRecordComponent>.Instance.CMD_G2G_QUERY_BATTLE_LOG);
				InnerCommand.Register(ZoneThemeCommands.G2G_BOSS_DATA, ZoneThemeCommands.ImportBoss);
			}
			if (AppTypeHelper.Is(App.AppType, AppType.Cross))
			{
				// A cross-only process still needs the theme and figure components. The check
				// avoids adding them a second time when the process is also a game server.
				if (!AppTypeHelper.Is(App.AppType, AppType.GameServer))
				{
					scene.AddComponent<ThemeComponent>();
					scene.AddComponent<FigureComponent>();
				}
				InnerCommand.Register(ZoneThemeCommands.Z_BOSS_SYNC, ZoneThemeCommands.SyncBoss);
				InnerCommand.Register(ZoneThemeCommands.Z_BOSS_DAMAGE, ZoneThemeCommands.AddBossDamage);
				InnerCommand.Register(ZoneThemeCommands.Z_VOIDCLASH_SCORE, ZoneThemeCommands.VoidClashScore);
				InnerCommand.Register(ZoneThemeCommands.Z_VOIDCLASH_RANK, ZoneThemeCommands.VoidClashRank);
				InnerCommand.Register(ZoneThemeCommands.Z_VOIDCLASH_SHOW, ZoneThemeCommands.VoidClashShow);
			}
			if (AppTypeHelper.Is(App.AppType, AppType.Battle))
			{
				scene.AddComponent<BattleMgr>();
				scene.AddComponent<UnitHelper>();
				scene.AddComponent<SkillHelper>();
				scene.AddComponent<BuffHelper>();
				// Test mode swaps in BattleServerTestComponent in place of BattleServerComponent.
				if (options.IsTestMode)
				{
					scene.AddComponent<BattleServerTestComponent>();
				}
				else
				{
					scene.AddComponent<BattleServerComponent>();
				}
				InnerCommand.Register(BattleHelper.G2B_BATTLE_CHECK, BattleHelper.OnBattleCheck);
			}
			if (AppTypeHelper.Is(App.AppType, AppType.Monitor | AppType.GameServer | AppType.DistServer))
			{
				scene.AddComponent<DistAliasComponent>();
			}
			if (AppTypeHelper.Is(App.AppType, AppType.Monitor))
			{
				scene.AddComponent<AdminServerComponent>();
				scene.AddComponent<WebAdminComponent>();
			}
			if (AppTypeHelper.Is(App.AppType, AppType.Charge | AppType.GameServer))
			{
				scene.AddComponent<StoreComponent>();
			}
			if (AppTypeHelper.Is(App.AppType, AppType.Monitor | AppType.Charge))
			{
				scene.AddComponent<HttpComponent>().Listen(App.Config.HttpAddress);
			}
			Log.Info($"server {App.AppId} ({App.AppType}) runs");
		}

		/// <summary>
		/// The main loop: what the network posted, then timers and Update systems, until Stop.
		/// </summary>
		public static void Loop()
		{
			SynchronizationContext.SetSynchronizationContext(ThreadSynchronizationContext.Instance);
			// Each pass runs the work posted to the sync context and then the Update systems.
			// Sleep(1) yields the CPU between passes.
			while (!Game.IsStopping)
			{
				ThreadSynchronizationContext.Instance.Update();
				Game.EventSystem.Update();
				Thread.Sleep(1);
			}
		}

		/// <summary>
		/// Ends the main loop.
		/// </summary>
		public static void Stop()
		{
			Game.Stop();
		}
	}
}
