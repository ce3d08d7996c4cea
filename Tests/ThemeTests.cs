/*
 * Tests the theme table and its handlers: opening and closing on time, rebuilding handlers on an
 * admin reload, opening and stepping a role's runs at entry, closing an expired run with one mail,
 * passing rush progress to online runs, and how config rows are grouped. Themes builds a fresh
 * table from the shipped rows plus given rows and runs the load systems, so each test that adds
 * rows calls Themes() in finally to go back to the shipped set. Handler and Until run on the
 * server loop; Until polls a condition there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ETHotfix;
using ETModel;
using Xunit;

namespace Tests
{
	public class ThemeTests
	{
		/// <summary>
		/// Base of the admin HTTP endpoint that the reload test calls.
		/// </summary>
		private const string Admin = "http://127.0.0.1:8080/admin/";

		/// <summary>Runs the themes of the shipped table and these rows, the way a reload does (the LoadSystems).</summary>
		internal static void Themes(params DData[] rows)
		{
			TestServer.Run(async () =>
			{
				await ETTask.CompletedTask;
				ThemesConfigCategory category = new ThemesConfigCategory();
				// A new category is built instead of changing the live one. Shipped rows are taken
				// as those with ids under 9000, so test rows left by an earlier call drop out and
				// only the given rows are added; BeginInit must come before EndInit.
				category.BeginInit(ThemesConfigCategory.Instance.Values.Where(c => c.Id < 9000).Select(c => c.DB).ToList().Concat(rows));
				category.EndInit();
				Game.EventSystem.Load();
				return 0;
			});
		}

		private static Theme_Expired Handler(int id)
		{
			return TestServer.Run(async () =>
			{
				await ETTask.CompletedTask;
				// Returns null when no handler is registered for the id, which is how the reload
				// test sees that a row is gone.
				return SingleComponent<ThemeComponent>.Instance.Handlers.GetValueOrDefault(id);
			});
		}

		internal static bool Until(Func<bool> done)
		{
			return TestServer.Run(async () =>
			{
				// Checks the condition up to 60 times with 100 ms timer waits between checks
				// (about six seconds) and then returns its last result. Each wait is awaited on
				// the server timer rather than blocking a thread.
				for (int i = 0; i < 60 && !done(); i++)
				{
					await TimerComponent.Instance.WaitAsync(100);
				}
				return done();
			});
		}

		[Fact]
		public void Themes_StartAndStopOnTheirTimes_AndTheAdminReloadBuildsTheHandlersAgain()
		{
			long now = DateMgr.Game.Now;
			// Row 9001 opens one second from now and ends three seconds from now, so its handler
			// starts closed, then opens and closes within the Until limit.
			Themes(new DData("Id", 9001, "Name", "Soon", "StartTime", now + 1, "EndTime", now + 3));
			Theme_Expired soon = Handler(9001);
			Assert.False(soon.IsOpening());
			Assert.True(Until(soon.IsOpening));
			Assert.True(Until(() => !soon.IsOpening()));

			Theme_Expired vip = Handler(7001);
			Assert.True(vip.IsOpening());
			// The reload must answer code 0. Afterwards row 9001 has no handler, and 7001 has a
			// new handler object that is still open.
			Assert.Equal(0, AdminTests.Get(Admin + "api/reload?appId=1", AdminTests.Token()).QueryInt("code"));
			Assert.Null(Handler(9001));
			Assert.NotSame(vip, Handler(7001));
			Assert.True(Handler(7001).IsOpening());
		}

		[Fact]
		public void Enter_OpensTheRunsOfTheThemesOn_AndStepsThemOnALaterDay()
		{
			long now = DateMgr.Game.Now;
			// 9002 started two days ago and 9003 starts in an hour, so only 9002 appears in the
			// entry's themes. Its run is on step 2 of 3 step days, and after Step is set to 0 the
			// next entry brings it back to 2.
			Themes(new DData("Id", 9002, "Name", "Days", "StartTime", now - 2 * 86400), new DData("Id", 9003, "Name", "Later", "StartTime", now + 3600));
			try
			{
				(TestClient client, G2C_EnterGame entered) = LoginTests.Enter("visitor", false);
				DData themes = DData.FromProtoBytes(entered.Data).QueryData("themes");
				Assert.Contains("9002", themes.Keys);
				Assert.DoesNotContain("9003", themes.Keys);
				Assert.Equal("ThemeRush", themes.QueryData("7002").QueryString("T"));
				Role role = EmblemTests.Live("visitor");
				Assert.Equal((2, 3), (role.GetTheme(9002).Step, role.GetTheme(9002).StepDays));

				role.GetTheme(9002).Step = 0;
				client.Dispose();
				using (LoginTests.Enter("visitor", true).client)
				{
					Assert.Equal(2, EmblemTests.Live("visitor").GetTheme(9002).Step);
				}
			}
			finally
			{
				Themes();
			}
		}

		[Fact]
		public void ARunOfAThemeThatIsOver_ClosesAtEntry_MailingTheFinishedEntriesNotClaimed_Once()
		{
			// The role reaches ProgValue 20 on this login row, and BonusFlag marks entry 1 as
			// already claimed.
			DData row = new DData("Id", 9004, "Name", "Login", "Config", "Theme/ThemeVipLoginConfig");
			Themes(row);
			try
			{
				(TestClient client, G2C_EnterGame _) = LoginTests.Enter("latecomer", false);
				Role role = EmblemTests.Live("latecomer");
				Theme run = role.GetTheme(9004);
				run.ProgValue = 20;
				Theme.BonusFlag.Set(run, 1, true);
				client.Dispose();

				// The same row is loaded again with only an end time in the past. Two later
				// entries both find the run gone, and there is still just one mail, titled Login,
				// with 200 of item 1001, so the close mails once.
				row["EndTime"] = DateMgr.Game.Now - 1;
				Themes(row);
				for (int i = 0; i < 2; i++)
				{
					using (LoginTests.Enter("latecomer", true).client)
					{
						Assert.Null(EmblemTests.Live("latecomer").GetTheme(9004));
					}
				}
				List<DData> mails = ThemeKindTests.Mails(role);
				DData mail = Assert.Single(mails);
				Assert.Equal(("Login", "Activity_Expired"), (mail.QueryString("title"), mail.QueryString("content")));
				DData item = Assert.Single(mail.QueryDataList("items"));
				Assert.Equal((1001, 200), (item.QueryInt("ID"), item.QueryInt("Num")));
			}
			finally
			{
				Themes();
			}
		}

		[Fact]
		public void RushProgress_ReachesTheRunsOfThePlayersOnline_AtTheModulesTick_AndARunAtEntry()
		{
			TestServer.Start();
			(TestClient client, G2C_EnterGame _) = LoginTests.Enter("rusher", false);
			using (client)
			{
				// AddProgress on the rush module must reach the online run's ShareProgValue within
				// the Until limit. After the value is zeroed, the next entry must give the run a
				// non-zero shared value again.
				Theme run = EmblemTests.Live("rusher").GetTheme(7002);
				int before = run.ShareProgValue;
				TestServer.Run(async () =>
				{
					await ETTask.CompletedTask;
					SingleComponent<ThemeComponent>.Instance.GetModule<ThemeRushModule>("ThemeRush").AddProgress(run, 5);
					return 0;
				});
				Assert.True(Until(() => run.ShareProgValue == before + 5));
				run.ShareProgValue = 0;
			}
			using (LoginTests.Enter("rusher", true).client)
			{
				Assert.NotEqual(0, EmblemTests.Live("rusher").GetTheme(7002).ShareProgValue);
			}
		}

		[Fact]
		public void ThemeTables_GroupTheirRowsByLoopsAndNumber_AndTaskTablesByGroup()
		{
			// Table 7001 groups rows by loop and then by number: loop 0 has numbers 1 to 3, so
			// number 1 of loop 1 is the fourth row, id 4, with Cond 10. Loop 3 gives null and loop
			// 2 is empty.
			ThemeConfigCategory login = ThemesConfigCategory.Instance.Get(7001).GetCategory();
			Assert.Same(ThemeVipLoginConfigCategory.Instance, login);
			Assert.Equal(2, login.MaxLoops);
			Assert.Equal(new[] { 1, 2, 3 }, login.GetConfigs(0).Keys);
			Assert.Equal(new[] { 1, 2 }, login.GetConfigs(1).Keys);
			Assert.Equal((4, 10), (login.GetConfig(1, 1).Id, login.GetConfig(1, 1).Cond));
			Assert.Null(login.GetConfig(3, 1));
			Assert.Empty(login.GetConfigs(2));

			// Task table 16 has groups 1 and 2, group 2 spans ids 3 to 4, and an unknown group
			// gives the empty bounds (0, -1).
			ThemeTaskConfigCategory tasks = ThemeTrainTaskConfig_16Category.Instance;
			Assert.Equal(new[] { 1, 2 }, tasks.GetGroups());
			Assert.Equal((3, 4), tasks.GetBounds(2));
			Assert.Equal((0, -1), tasks.GetBounds(3));
			Assert.Equal(new[] { 1, 2 }, tasks.GetTasks(1).Select(t => t.Id));
			Assert.NotNull(ThemeTrainTaskConfig_15Category.Instance.Get(1));
			Assert.NotNull(ThemeWishDrawConfig_1030Category.Instance.Get(1));
		}
	}
}
