/*
 * Runs battles on the in-process server and checks what they leave behind. Direct QueryBattle
 * calls are made for roles that entered through a test client. Client commands 7101, 7102 and 7103
 * list records, fetch a replay and read a mailbox. G2B_BATTLE_CHECK requests go straight to the
 * Battle app. The queue test works the battle server's priorities, aging and running cap. That
 * test changes pause, priority, aging and limit on the shared server, and resets the limit and
 * aging as its last step.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ETHotfix;
using ETModel;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Battles on the in-process server (its AppType All has the Battle role). One class, so
	/// its battles run one test at a time.
	/// </summary>
	public class BattleTests
	{
		public BattleTests()
		{
			TestServer.Start();
		}

		private static DData Check(DData args)
		{
			// Sends the request through InnerCommand to the Battle app and returns its answer.
			return TestServer.Run(() => InnerCommand.Send(AppType.Battle, BattleHelper.G2B_BATTLE_CHECK, args));
		}

		private static List<DData> Team(params int[] unitIds)
		{
			// IIDs are numbered from 1 in argument order: Team(3, 4) gives IID 1 with UnitId 3 and
			// IID 2 with UnitId 4.
			return unitIds.Select((id, i) => new DData("IID", i + 1, "UnitId", id)).ToList();
		}

		[Fact]
		public void QueryBattle_ChecksTheRolesUnits_OnTheBattleServer_TheSameSeedGivesTheSameBattle()
		{
			Role seed = new Role(990, "fighter", new DData());
			// The unit is added under 7L.UID(), and the result's hp table lists it under key "7".
			seed.UnitContainer.New(7L.UID(), new DData("ClassId", 1, "q", 3));
			(TestClient client, Role _) = EmblemTests.Enter(seed);
			using (client)
			{
				// Each query fights for the entered player at lv 1 with the given seed and
				// chapter.
				DData Query(BattleType type, long battleSeed, int chapter) => TestServer.Run(() => BattleHelper.QueryBattle(type, SingleComponent<PlayerComponent>.Instance.Players["fighter"], new DData("seed", battleSeed, "chapter", chapter, "lv", 1)));
				DData first = Query(BattleType.Normal, 42, 1);
				DData again = Query(BattleType.Normal, 42, 1);
				Assert.True(first.QueryBoolean("iswin"));
				Assert.Equal((BattleMgr.FVersion, 1, 42L), (first.QueryLong("sbv"), first.QueryInt("checklv"), first.QueryLong("seed")));
				// The same seed and chapter must give a byte-for-byte equal serialized result.
				Assert.Equal(first.ToString(), again.ToString());
				Assert.Contains("7", first.QueryData("hp").Keys);
				// Chapter 2 is lost with this unit, and chapter 9 is answered with a Battle_Error
				// message instead of a result.
				Assert.False(Query(BattleType.Normal, 42, 2).QueryBoolean("iswin"));
				Assert.Equal("Battle_Error", Query(BattleType.Normal, 42, 9).QueryString("msg"));

				// The DailyBoss check data carries step 1 and the same damage as the Normal battle
				// with this seed.
				DData boss = Query(BattleType.DailyBoss, 42, 1).QueryData("checkData");
				Assert.Equal((1, first.QueryLong("damage")), (boss.QueryInt("step"), boss.QueryLong("damage")));
				// The single trial tower fight reports 2 for enemy waves, own waves and own max
				// waves.
				DData tower = Query(BattleType.TrialTowerSingle, 42, 1).QueryData("trialTower");
				Assert.Equal((2, 2, 2), (tower.QueryInt("PvpEnmeyWave"), tower.QueryInt("PvpMyWave"), tower.QueryInt("PvpMyMaxWave")));
			}
		}

		[Fact]
		public void CheckedBattle_LeavesALogARecordAndAMailboxEntry_WhichAClientReads()
		{
			Role seed = new Role(992, "recorder", new DData());
			seed.UnitContainer.New(7L.UID(), new DData("ClassId", 1, "q", 3));
			(TestClient client, Role _) = EmblemTests.Enter(seed);
			using (client)
			{
				// The count before is taken because the role's mailbox may already hold entries.
				int before = LoginTests.Command(client, 7103, new DData("type", "p4")).Count;
				Player player = SingleComponent<PlayerComponent>.Instance.Players["recorder"];
				Assert.True(TestServer.Run(() => BattleHelper.QueryBattle(BattleType.Normal, player, new DData("seed", 9, "chapter", 1, "lv", 1))).QueryBoolean("iswin"));
				Assert.False(TestServer.Run(() => BattleHelper.QueryBattle(BattleType.Normal, player, new DData("seed", 9, "chapter", 2, "lv", 1))).QueryBoolean("iswin"));

				// The win at chapter 1 is listed under group 1001, with the role's guid and name.
				// Group 2001, which the loss's mailbox entry names, lists nothing.
				List<DData> records = LoginTests.Command(client, 7101, new DData("type", (int)BattleType.Normal, "group", 1001)).QueryDataList("list");
				DData record = records.Single(r => r.QueryString("guid") == "992");
				Assert.Equal("recorder", record.QueryString("name"));
				Assert.Empty(LoginTests.Command(client, 7101, new DData("type", (int)BattleType.Normal, "group", 2001)).QueryDataList("list"));
				// Command 7102 returns the replay bytes under "b".
				byte[] replay = (byte[])LoginTests.Command(client, 7102, new DData("type", (int)BattleType.Normal, "id", record.QueryString("id"))).Query("b");
				Assert.True(DData.FromBytes(replay).QueryBoolean("iswin"));

				DData mailbox = LoginTests.Command(client, 7103, new DData("type", "p4"));
				// Both the win and the loss add one mailbox entry each.
				Assert.Equal(before + 2, mailbox.Count);
				List<DData> entries = mailbox.Values.Cast<DData>().ToList();
				// The last entry is the loss. Its p3 holds the result, whose "log" key finds the
				// battle log in BattleLogDataComponent.
				DData lost = entries.Last().QueryData("p3");
				Assert.Equal((false, 2001), (lost.QueryBoolean("iswin"), entries.Last().QueryInt("p2")));
				Assert.NotNull(TestServer.Run(() => SingleComponent<BattleLogDataComponent>.Instance.GetLogAsync(lost.QueryString("log"))));
				// A mailbox type this role has no handler for is answered with Data_Error.
				Assert.Equal("Data_Error", LoginTests.Command(client, 7103, new DData("type", "p5")).QueryString("msg"));
			}
		}

		[Fact]
		public void ARolesBattle_FightsTheLevelsWaves_WhateverEnemyOrTestKeyTheClientAdds()
		{
			(TestClient client, Role _) = ThemeCommandTests.Fighter(24001, "b24forger");
			using (client)
			{
				// A lone knight loses Tohno tower level 2-1 (a dragon); a forged empty enemy changes nothing.
				Assert.Null(EmblemTests.Error(client, 1441, new DData("id", 7115, "no", 1, "isWin", false, "seed", 5, "chapter", 2, "lv", 1, "enemy", new List<DData>(), "TestKey", "b24")));
				// The battle log of the last p4 entry must show the loss and no IsTest mark. So
				// neither the forged enemy list nor the TestKey sent by the client reached the
				// battle.
				DData entry = LoginTests.Command(client, 7103, new DData("type", "p4")).Values.Cast<DData>().Last();
				DData log = TestServer.Run(() => SingleComponent<BattleLogDataComponent>.Instance.GetLogAsync(entry.QueryData("p3").QueryString("log")));
				Assert.Equal((false, false), (log.QueryBoolean("iswin"), log.QueryData("Other").ContainsKey("IsTest")));
			}
		}

		[Fact]
		public void ATeamsDefence_CountsTheAttributesNamedDefendAndDef()
		{
			Role seed = new Role(24002, "b24defender", new DData());
			seed.UnitContainer.New(7L.UID(), new DData("ClassId", 1, "q", 3));
			seed.Profile.EngineLevel = 1;
			seed.EngineTalentInfo.AddLevel(3);
			(TestClient client, Role role) = EmblemTests.Enter(seed);
			using (client)
			{
				// The engine level's HeroDef 5 and the talent's HeroDefend 30.
				Assert.Equal(35, ThemeKindTests.OnLoop(() => BattleHelper.BuildTeam(role).Single().QueryInt("Def")));
			}
		}

		[Fact]
		public void BattleKind_WrapsTheLogWithItsQuickResult_AndALazyCheckComesBackThrough7009()
		{
			// A Battle-kind check answers checklv 1 with both the quick result (resultDb) and the
			// full log (logDb), each a win. The log is stamped with FVersion as cbv.
			DData battle = Check(new DData("type", (int)BattleType.Normal, "checkKind", (int)BattleCheckKind.Battle, "seed", 5, "chapter", 1, "lv", 1, "team", Team(1, 1)));
			Assert.Equal((1, true, true), (battle.QueryInt("checklv"), battle.QueryData("resultDb").QueryBoolean("iswin"), battle.QueryData("logDb").QueryBoolean("iswin")));
			Assert.Equal(BattleMgr.FVersion, battle.QueryData("logDb").QueryLong("cbv"));
			// Sent without a role, a TestKey marks the log's Other.IsTest as "Benchmark-", then
			// the type name, then "-" and the key.
			DData benchmark = Check(new DData("type", (int)BattleType.Normal, "TestKey", "run-3", "seed", 5, "chapter", 1, "lv", 1, "team", Team(1)));
			Assert.Equal("Benchmark-Normal-run-3", benchmark.QueryData("Other").QueryString("IsTest"));

			Role seed = new Role(991, "idler", new DData());
			seed.UnitContainer.New(7L.UID(), new DData("ClassId", 1, "q", 3));
			(TestClient client, Role _) = EmblemTests.Enter(seed);
			using (client)
			{
				Player player = SingleComponent<PlayerComponent>.Instance.Players["idler"];
				// A Lazy check answers code 0 straight away. The result is set on the player
				// later, so the test polls on the server loop for up to five seconds until
				// GetBattleDb returns it.
				DData posted = TestServer.Run(() => BattleHelper.QueryBattleAuto(BattleType.Normal, player, new DData("seed", 5, "chapter", 1, "lv", 1, "checkKind", (int)BattleCheckKind.Lazy)));
				Assert.Equal(0, posted.QueryInt("code"));
				Assert.True(SpinWait.SpinUntil(() => TestServer.Run(async () =>
				{
					await ETTask.CompletedTask;
					return player.GetBattleDb(BattleType.Normal) != null;
				}), 5000));
				Assert.True(player.GetBattleDb(BattleType.Normal).QueryBoolean("iswin"));
			}
		}

		[Fact]
		public void Queue_RunsHigherPriorityFirst_AgesTheWaiting_AndKeepsToTheCap()
		{
			BattleServerComponent server = SingleComponent<BattleServerComponent>.Instance;
			ConcurrentQueue<string> order = new ConcurrentQueue<string>();
			// Watch records each name when its task completes, so order holds finishing order.
			async ETVoid Watch(ETTask<DData> task, string name)
			{
				await task;
				order.Enqueue(name);
			}
			void Enqueue(string name, BattleType type, bool hook = false)
			{
				ETTask<DData> task = ETTask<DData>.Create(false);
				// The server completes the WaitTask passed in the request when that battle ends.
				server.Enqueue(new DData("type", (int)type, "isHook", hook, "seed", 1, "chapter", 1, "lv", 1, "team", Team(1), "WaitTask", task));
				Watch(task, name).Coroutine();
			}
			void Next(int count)
			{
				// RefreshTask(1) starts one waiting battle. The test then waits until the given
				// number of battles have finished.
				TestServer.Run(async () =>
				{
					await ETTask.CompletedTask;
					server.RefreshTask(1);
					return 0;
				});
				Assert.True(SpinWait.SpinUntil(() => order.Count == count, 5000));
			}

			TestServer.Run(async () =>
			{
				await ETTask.CompletedTask;
				// The queue is paused so nothing starts on its own, and aging is 0 so only base
				// priorities rank the tasks. The finish order shows Normal first, then Tower, then
				// a hooked Normal, with GodFall last.
				server.InPause = true;
				server.SetBattlePriorityAging(0);
				Enqueue("godfall", BattleType.GodFall);
				Enqueue("hook", BattleType.Normal, true);
				Enqueue("normal", BattleType.Normal);
				Enqueue("tower", BattleType.Tower);
				return 0;
			});
			Next(1);
			Next(2);
			Next(3);
			Next(4);
			Assert.Equal(new[] { "normal", "tower", "hook", "godfall" }, order);

			// Waiting a second raises the older task by one: it ties, and the older goes first.
			TestServer.Run(async () =>
			{
				await ETTask.CompletedTask;
				server.SetBattlePriorityAging(1);
				Enqueue("old", BattleType.Normal, true);
				// Tower is lowered to -49. After the sleep, the older hooked Normal's one point of
				// aging brings it level with the new Tower task.
				server.SetBattlePriority((int)BattleType.Tower, -49);
				return 0;
			});
			Thread.Sleep(1100);
			TestServer.Run(async () =>
			{
				await ETTask.CompletedTask;
				Enqueue("new", BattleType.Tower);
				return 0;
			});
			Next(5);
			Next(6);
			Assert.Equal(new[] { "old", "new" }, order.Skip(4));

			int running = TestServer.Run(async () =>
			{
				await ETTask.CompletedTask;
				// With a limit of 2 and five battles queued, two updates after unpausing leave
				// exactly two running. All five then finish, for eleven in all.
				server.SetBattleLimit(2);
				server.SetBattlePriority((int)BattleType.Tower, 0);
				for (int i = 0; i < 5; i++)
				{
					Enqueue("capped", BattleType.Normal);
				}
				server.InPause = false;
				server.Update();
				server.Update();
				return SingleEntity<BattleMgr>.Instance.GetBattleCount();
			});
			Assert.Equal(2, running);
			Assert.True(SpinWait.SpinUntil(() => order.Count == 11, 5000));

			// A reload runs what waits, even in a pause.
			TestServer.Run(async () =>
			{
				await ETTask.CompletedTask;
				server.InPause = true;
				Enqueue("reload", BattleType.Normal);
				Enqueue("reload", BattleType.Normal);
				// Reloading the event system runs both waiting battles even though the queue is
				// paused.
				Game.EventSystem.Load();
				return 0;
			});
			Assert.True(SpinWait.SpinUntil(() => order.Count == 13, 5000));
			server.InPause = false;
			TestServer.Run(async () =>
			{
				await ETTask.CompletedTask;
				// Leaves the shared server with limit 12 and aging 6 after the changes above.
				server.SetBattleLimit(12);
				server.SetBattlePriorityAging(6);
				return 0;
			});
		}

		[Fact]
		public void Buffs_TheSharedOnesAndMutinyAttach_AndAScriptedOneFires()
		{
			// The flag makes check answers carry "log" lines. The finally block turns it off again
			// even when an assert fails.
			GlobalConstant.PrintBattleLog = true;
			try
			{
				List<string> Log(DData answer) => answer.QueryList<string>("log");
				// Units 3 and 4 together log buffs 57 on the Guard, 3100 and 341. Unit 1 alone at
				// chapter 2 logs buff 3113 on the Knight.
				DData guarded = Check(new DData("type", (int)BattleType.Normal, "seed", 3, "chapter", 1, "lv", 1, "team", Team(3, 4)));
				Assert.Contains(Log(guarded), l => l.Contains("Guard + buff 57"));
				Assert.Contains(Log(guarded), l => l.Contains("+ buff 3100"));
				Assert.Contains(Log(guarded), l => l.Contains("+ buff 341"));
				DData alone = Check(new DData("type", (int)BattleType.Normal, "seed", 3, "chapter", 2, "lv", 1, "team", Team(1)));
				Assert.Contains(Log(alone), l => l.Contains("Knight + buff 3113"));

				// The thorn knight's buff hits back each attacker, so the same level falls sooner.
				long plain = Check(new DData("type", (int)BattleType.Normal, "seed", 3, "chapter", 1, "lv", 1, "team", Team(1))).QueryLong("time");
				// Same seed and level, with only the unit changed from 1 to 2, so any drop in
				// battle time comes from unit 2.
				long thorns = Check(new DData("type", (int)BattleType.Normal, "seed", 3, "chapter", 1, "lv", 1, "team", Team(2))).QueryLong("time");
				Assert.True(thorns < plain, $"{thorns} < {plain}");
			}
			finally
			{
				GlobalConstant.PrintBattleLog = false;
			}
		}
	}
}
