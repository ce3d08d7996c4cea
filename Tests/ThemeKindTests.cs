using System;
using System.Collections.Generic;
using System.Linq;
using ETHotfix;
using ETModel;
using Xunit;

namespace Tests
{
	/// <summary>The theme kinds' own hooks (ThemeExtension), on the shipped theme table.</summary>
	public class ThemeKindTests
	{
		private static T OnLoop<T>(Func<T> action)
		{
			return TestServer.Run(async () =>
			{
				await ETTask.CompletedTask;
				return action();
			});
		}

		private static List<DData> Mails(Role role)
		{
			return OnLoop(() => SingleComponent<MailComponent>.Instance.Mails.GetValueOrDefault(role.Guid)?.ToList() ?? new List<DData>());
		}

		/// <summary>
		/// Enters the online role again, as on a later day of its runs (each run's step one back)
		/// when nextDay; answers the role online.
		/// </summary>
		private static Role Again(string account, ref TestClient client, bool nextDay = false)
		{
			if (nextDay)
			{
				foreach (Theme theme in EmblemTests.Live(account).Themes.Values)
				{
					theme.Step -= 1;
				}
			}
			client.Dispose();
			client = LoginTests.Enter(account, true).client;
			return EmblemTests.Live(account);
		}

		[Fact]
		public void Runs_StartStepAndStop_TheirOwnWay()
		{
			Role seed = new Role(981, "kinds", new DData());
			seed.Bag.Add(1601, 3);
			(TestClient client, Role role) = EmblemTests.Enter(seed);
			Assert.Equal(DateMgr.Game.GetLocalDay(1767225600), role.GetTheme(7101).ProgValue);
			Assert.Null(EmblemTests.Error(client, 1402, new DData("id", 7102, "task", 1)));
			Assert.Null(EmblemTests.Error(client, 1402, new DData("id", 7102, "task", 3)));

			role = Again("kinds", ref client, true);
			Theme tasks = role.GetTheme(7102);
			Assert.Equal((false, true), (OnLoop(() => tasks.IsTaskBonused(1)), OnLoop(() => tasks.IsTaskBonused(3))));

			ThemeTests.Themes(new DData("Id", 7103, "Name", "Main", "StartTime", 1767225600, "EndTime", DateMgr.Game.Now - 1, "Type", "ThemeMain", "Items", "1601,1602"));
			try
			{
				role = Again("kinds", ref client);
				client.Dispose();
				Assert.Null(role.GetTheme(7103));
				Assert.Equal(0, role.Bag.GetNum(1601));
				DData item = Assert.Single(Mails(role).Last().QueryDataList("items"));
				Assert.Equal((1001, 300), (item.QueryInt("ID"), item.QueryInt("Num")));
			}
			finally
			{
				ThemeTests.Themes();
			}
		}

		[Fact]
		public void Claims_PayAFinishedEntryOrTaskOnce()
		{
			TestServer.Start();
			(TestClient client, G2C_EnterGame _) = LoginTests.Enter("claimer", false);
			using (client)
			{
				DData paid = LoginTests.Command(client, 1401, new DData("id", 7101, "no", 2));
				Assert.Equal(1001, paid.QueryDataList("items").Single().QueryInt("ID"));
				Assert.Equal("Data_Error", EmblemTests.Error(client, 1401, new DData("id", 7101, "no", 2)));
				Assert.Equal("Data_Error", EmblemTests.Error(client, 1401, new DData("id", 7101, "no", 9)));
				Assert.Equal("Activity_NotFinish", EmblemTests.Error(client, 1401, new DData("id", 7001, "no", 1)));
				Assert.Equal("Activity_Expired", EmblemTests.Error(client, 1401, new DData("id", 9999, "no", 1)));
				Assert.Null(EmblemTests.Error(client, 1402, new DData("id", 7102, "task", 2)));
				Assert.Equal("Data_Error", EmblemTests.Error(client, 1402, new DData("id", 7102, "task", 2)));
			}
		}

		[Fact]
		public void TheFirstEntryOfADay_RunsTheDailyHooks_AndMailsTheWeekCardDaysDue()
		{
			TestServer.Start();
			(TestClient client, G2C_EnterGame _) = LoginTests.Enter("weekly", false);
			Role role = EmblemTests.Live("weekly");
			int today = DateMgr.Game.GetDayStartTime();
			role.GetTheme(7104).ProgValue = 5;
			role.Charge.SetLong("wc1d", today + 5 * 86400);
			role.Charge.SetLong("wc1b", today - 2 * 86400);
			role.Themes.SetInt("day", DateMgr.Game.GetLocalDay() - 1);
			role = Again("weekly", ref client);
			client.Dispose();
			Assert.Equal(0, role.GetTheme(7104).ProgValue);
			Assert.Equal(today, role.Charge.GetWeekCardBalance("wc1b"));
			List<DData> mails = Mails(role);
			Assert.Equal(2, mails.Count);
			Assert.Equal(new long[] { today - 86400, today }, mails.Select(m => m.QueryLong("time")));
			Assert.All(mails, m => Assert.Equal(10, m.QueryDataList("items").Single().QueryInt("Num")));
		}

		[Fact]
		public void WelcomeBack_StartsAfterTenDaysAway_SignsEachDay_AndMailsTheSignedDaysNotClaimedAtItsEnd()
		{
			Role seed = new Role(982, "returner", new DData());
			seed.Profile.Level = 60;
			seed.Figure.LastOfflineTime = DateMgr.Game.Now - 11 * 86400;
			(TestClient client, Role role) = EmblemTests.Enter(seed);
			ThemeWelcomeBackSign sign = role.GetTheme<ThemeWelcomeBackSign>(7105);
			Assert.Equal(DateMgr.Game.GetDayStartTime(), sign.StartupTime);
			Assert.Null(EmblemTests.Error(client, 1401, new DData("id", 7105, "no", 1)));
			Assert.Equal("Activity_NotFinish", EmblemTests.Error(client, 1401, new DData("id", 7105, "no", 2)));

			sign.StartupTime -= 86400;
			sign = Again("returner", ref client, true).GetTheme<ThemeWelcomeBackSign>(7105);
			Assert.True(ThemeWelcomeBackSign.LogInFlag.Check(sign, 2));

			sign.StartupTime -= 9 * 86400;
			role = Again("returner", ref client, true);
			client.Dispose();
			sign = role.GetTheme<ThemeWelcomeBackSign>(7105);
			Assert.Equal(0, sign.StartupTime);
			DData item = Assert.Single(Mails(role).Last().QueryDataList("items"));
			Assert.Equal((1001, 200), (item.QueryInt("ID"), item.QueryInt("Num")));
		}
	}
}
