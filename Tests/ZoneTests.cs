/*
 * Tests the zone side of the void clash and boss themes, and the shared rank API, through zone
 * messages and player commands. Rows copies a shipped theme row with a new start time so a test
 * gets a run of its own; the test loads the copy and reloads the shipped row in finally.
 * Eventually polls by sleeping on the test thread, while ThemeTests.Until polls on the server
 * loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using ETHotfix;
using ETModel;
using Xunit;

namespace Tests
{
	/// <summary>The theme zone (the Cross role, in the All process) and its rank lists, reached through the inner network.</summary>
	public class ZoneTests
	{
		public ZoneTests()
		{
			TestServer.Start();
		}

		private static T OnLoop<T>(Func<T> action)
		{
			return TestServer.Run(async () =>
			{
				await ETTask.CompletedTask;
				return action();
			});
		}

		private static DData Zone(long start, int msg, DData args)
		{
			// The start picks which run of the theme answers; a start that matches no run, such as
			// start + 1 below, answers Activity_Expired.
			return TestServer.Run(() => Api.Zone.SendZone(start, msg, args));
		}

		/// <summary>The shipped row of the theme, and a copy of it that starts at the time.</summary>
		private static (DData shipped, DData row) Rows(int id, long start)
		{
			DData shipped = OnLoop(() => ThemesConfigCategory.Instance.Get(id).DB);
			// The copy is made through the row's text form, so setting StartTime leaves the
			// shipped row as it was for the restore.
			DData row = new DData(shipped.ToString());
			row["StartTime"] = start;
			return (shipped, row);
		}

		private static bool Eventually(Func<bool> done)
		{
			// Up to 50 checks 100 ms apart, about five seconds, then the last result.
			for (int i = 0; i < 50 && !done(); i++)
			{
				Thread.Sleep(100);
			}
			return done();
		}

		[Fact]
		public void VoidClashScores_ReachTheZone_AreRankedAndShown_AndTheBalanceRollsThemIntoOld()
		{
			// A run of its own: the other void clash tests start theirs 100 s back.
			long start = DateMgr.Game.Now - 300;
			(DData shipped, DData row) = Rows(7203, start);
			ThemeTests.Themes(row);
			try
			{
				// The zone's timer: the first stage fights now and balances in three seconds.
				ZTheme_VoidClashBattle zone = OnLoop(() =>
				{
					// The handler's private OnTimer is bound through reflection so the new timer
					// calls the handler's own logic, and the old timer is disposed first so only
					// one timer drives it.
					ZTheme_VoidClashBattle handler = (ZTheme_VoidClashBattle)SingleComponent<ThemeComponent>.Instance.ZoneHandlers[7203];
					Action<ChainTimer> onTimer = typeof(ZTheme_VoidClashBattle).GetMethod("OnTimer", BindingFlags.NonPublic | BindingFlags.Instance).CreateDelegate<Action<ChainTimer>>(handler);
					handler.Timer.Dispose();
					handler.Timer = new ChainTimer(new[] { 11, 17 }, new[] { start, DateMgr.Game.Now + 3L }).SetHandler(onTimer).Start();
					return handler;
				});
				// Guid 9101 sends 1500 and guid 9102 sends 500.
				Assert.True(ErrType.IsSuccess(Zone(start, 12020, new DData("guid", "9101", "v", 1500, "id", 7203))));
				Assert.True(ErrType.IsSuccess(Zone(start, 12020, new DData("guid", "9102", "v", 500, "id", 7203))));
				Assert.Equal("Activity_Expired", Zone(start + 1, 12020, new DData("guid", "9103", "v", 500, "id", 7203)).QueryString("msg"));

				// Points: the rank's (100 first, 50 next) and the first dan reached (10 from 1000).
				Assert.Equal(110, Zone(start, 12022, new DData("guid", "9101", "id", 7203)).QueryInt("show"));
				Assert.Empty(Zone(start, 12022, new DData("guid", "9103", "id", 7203)));
				DData page = Zone(start, 12021, new DData("id", 7203, "from", 0, "count", 10, "me", "9102"));
				Assert.Equal(new[] { ("9101", 1, 110), ("9102", 2, 50) }, page.QueryDataList("list").Select(m => (m.QueryString("Guid"), m.QueryInt("Rank"), m.QueryInt("Score"))));
				Assert.Equal(2, page.QueryData("mine").QueryInt("Rank"));

				// Once the balance fires, every player's v reads 0. 9101's data then holds old
				// 110, show 110 and stage 1, and rank 1997 for this start puts 9101 first and 9102
				// second.
				Assert.True(ThemeTests.Until(() => zone.Module.GetWorking(7203).GetPlayers().All(p => zone.Module.GetWorking(7203).GetPlayerData(p).QueryInt("v", -1) == 0)));
				DData rolled = OnLoop(() => zone.Module.GetWorking(7203).GetPlayerData("9101"));
				Assert.Equal((110, 110, 1), (rolled.QueryInt("old"), rolled.QueryInt("show"), rolled.QueryInt("stage")));
				Assert.True(Eventually(() => TestServer.Run(() => Api.Rank.QueryIndexAsync(1997, 7203, 9102, start)) == 2));
				Assert.Equal(1, TestServer.Run(() => Api.Rank.QueryIndexAsync(1997, 7203, 9101, start)));
			}
			finally
			{
				ThemeTests.Themes(shipped);
				// Drops rank 1997 for this start so the test's entries do not stay behind.
				OnLoop(() => { Api.Rank.Drop(1997, 7203, start); return 0; });
			}
		}

		[Fact]
		public void BossDamage_ReachesTheZone_AndComesBackAsTheSharedDamageOfTheRuns()
		{
			(DData shipped, DData row) = Rows(7401, DateMgr.Game.Now - 100);
			ThemeTests.Themes(row);
			try
			{
				(TestClient client, G2C_EnterGame _) = LoginTests.Enter("bosser", false);
				using (client)
				{
					Role role = EmblemTests.Live("bosser");
					// Damage of 500 and then 300 gives the run a ServerDamage of 800 against a
					// TargetDamage of 10000, and the zone's working state for 7401 is at stage 1.
					Theme_ThemeBoss boss = OnLoop(() => SingleComponent<ThemeComponent>.Instance.GetHandler<Theme_ThemeBoss>(7401));
					Assert.True(ErrType.IsSuccess(TestServer.Run(() => boss.AddDamageAsync(role, 500))));
					Assert.True(ErrType.IsSuccess(TestServer.Run(() => boss.AddDamageAsync(role, 300))));
					ThemeBoss run = role.GetTheme<ThemeBoss>(7401);
					Assert.Equal((800L, 10000L), (run.ServerDamage, run.TargetDamage));
					Assert.Equal(1, OnLoop(() => boss.Module.GetWorking(7401).Stage));
				}
			}
			finally
			{
				ThemeTests.Themes(shipped);
			}
		}

		[Fact]
		public void BossFights_OfTwoRoles_RaiseTheZonesDamageOnBoth_AndEachClaimsItsReachedTiersOnce()
		{
			// A run of its own: the zone keeps a run's damage by its start.
			(DData shipped, DData row) = Rows(7401, DateMgr.Game.Now - 200);
			ThemeTests.Themes(row);
			try
			{
				(TestClient first, Role one) = ThemeCommandTests.Fighter(24005, "b24hitter1");
				(TestClient second, Role two) = ThemeCommandTests.Fighter(24006, "b24hitter2");
				using (first)
				using (second)
				{
					// Each fight returns that fighter's own damage. The second reply's sd equals
					// the sum of both, and both roles' runs show that sum.
					long damage = LoginTests.Command(first, 1442, new DData("id", 7401)).QueryLong("damage");
					DData hit = LoginTests.Command(second, 1442, new DData("id", 7401));
					long shared = damage + hit.QueryLong("damage");
					Assert.Equal(shared, hit.QueryLong("sd"));
					Assert.Equal((shared, shared), (one.GetTheme<ThemeBoss>(7401).ServerDamage, two.GetTheme<ThemeBoss>(7401).ServerDamage));

					// Two knights reach the first tier (20% of the day's 10000).
					Assert.Equal(new[] { 100 }, LoginTests.Command(first, 1443, new DData("id", 7401)).QueryDataList("items").Select(i => i.QueryInt("Num")));
					Assert.Empty(LoginTests.Command(first, 1443, new DData("id", 7401)).QueryDataList("items"));
				}
			}
			finally
			{
				ThemeTests.Themes(shipped);
			}
		}

		[Fact]
		public void BossFight_IsRefusedOutOfTheStagesBattle_AndTheClaimWithoutARun()
		{
			long now = DateMgr.Game.Now;
			(DData shipped, DData row) = Rows(7401, now - 86400 + 1800);
			ThemeTests.Themes(row, new DData("Id", 9401, "Name", "Later", "StartTime", now + 3600, "Type", "ThemeBoss", "Handler", "Theme_ThemeBoss"));
			try
			{
				(TestClient client, Role _) = ThemeCommandTests.Fighter(24007, "b24late");
				using (client)
				{
					Assert.Equal("Daily_Boss_NoOpen", EmblemTests.Error(client, 1442, new DData("id", 7401)));
					Assert.Equal("Daily_Boss_Finish", EmblemTests.Error(client, 1442, new DData("id", 9401)));
					Assert.Equal("Activity_Expired", EmblemTests.Error(client, 1443, new DData("id", 9401)));
				}
			}
			finally
			{
				ThemeTests.Themes(shipped);
			}
		}

		[Fact]
		public void VoidClashPointsPage_ListsTheRankedRoles_AndTheRolesOwn()
		{
			(DData shipped, DData row) = Rows(7203, DateMgr.Game.Now - 100);
			ThemeTests.Themes(row);
			try
			{
				(TestClient first, Role _) = ThemeCommandTests.Fighter(24008, "b24ranked1");
				(TestClient second, Role _) = ThemeCommandTests.Fighter(24009, "b24ranked2");
				using (first)
				using (second)
				{
					// Each fighter sends 1420 and then 1422 for index 1. The points page must then
					// list 24008 with a rank and 24009 by its name, and mine is the asker's own
					// entry.
					foreach (TestClient client in new[] { first, second })
					{
						LoginTests.Command(client, 1420, new DData("id", 7203, "index", 1));
						LoginTests.Command(client, 1422, new DData("id", 7203, "index", 1));
					}
					DData page = LoginTests.Command(second, 1444, new DData("id", 7203, "from", 0, "count", 10));
					List<DData> list = page.QueryDataList("list");
					Assert.Contains(list, m => m.QueryString("Guid") == "24008" && m.QueryInt("Rank") > 0);
					Assert.Contains(list, m => m.QueryString("Guid") == "24009" && m.QueryString("Name") == "b24ranked2");
					Assert.Equal("24009", page.QueryData("mine").QueryString("Guid"));
				}
			}
			finally
			{
				ThemeTests.Themes(shipped);
			}
		}

		[Fact]
		public void RankApi_RanksByScore_TheEarlierFirstOnATie_AndDrops()
		{
			// The two 50s tie, and 1002 ranks before 1001 because its time, start + 3, is earlier
			// than start + 5. The second insert of 60 for 1003 does not lower its 80. Then 1001 is
			// at index 3, and the absent 1004 gives 0.
			long start = DateMgr.Game.Now;
			List<RankRecord> members = TestServer.Run(async () =>
			{
				await Api.Rank.TryInsertAsync(1998, 9301, "1001", 50, start, start + 5);
				await Api.Rank.TryInsertAsync(1998, 9301, "1002", 50, start, start + 3);
				await Api.Rank.TryInsertAsync(1998, 9301, "1003", 80, start, start + 9);
				await Api.Rank.TryInsertAsync(1998, 9301, "1003", 60, start, start + 10);
				return await Api.Rank.QueryMembersAsync(1998, 9301, 1, 10, start);
			});
			Assert.Equal(new[] { (1, 1003L, 80L), (2, 1002L, 50L), (3, 1001L, 50L) }, members.Select(m => (m.Rank, m.Guid, m.Score)));
			Assert.Equal((3, 0), TestServer.Run(async () => (await Api.Rank.QueryIndexAsync(1998, 9301, 1001, start), await Api.Rank.QueryIndexAsync(1998, 9301, 1004, start))));

			// After the drop, the list is polled until it is empty, since the drop may not show at
			// once.
			OnLoop(() => { Api.Rank.Drop(1998, 9301, start); return 0; });
			Assert.True(Eventually(() => TestServer.Run(() => Api.Rank.QueryMembersAsync(1998, 9301, 1, 10, start)).Count == 0));
		}
	}
}
