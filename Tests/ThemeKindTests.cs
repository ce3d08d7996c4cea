/*
 * Tests each theme kind's own behaviour on a role: how runs start, step and close, how claims pay,
 * what the daily hooks do, and the counters of the memory cards, quiz, rally, idle production,
 * void clash, wheel, hero draw, surprise and custom gift runs. Most tests enter an account, take
 * its live Role, change fields on it directly, and then enter again with Again so the login path
 * runs the theme hooks once more. Calls that touch a run's state go through OnLoop. Tests that add
 * rows with ThemeTests.Themes reload the shipped table in a finally block, so later tests see only
 * the shipped themes. Mails reads the stored mails back so a test can check what a closing or
 * daily hook sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ETHotfix;
using ETModel;
using MongoDB.Bson;
using MongoDB.Bson.IO;
using Xunit;

namespace Tests
{
	/// <summary>The theme kinds' own hooks (ThemeExtension), on the shipped theme table.</summary>
	public class ThemeKindTests
	{
		/// <summary>
		/// Wraps a synchronous delegate in an async lambda so it goes through TestServer.Run, the
		/// same entry the other helpers use for server calls, and hands back its result; the
		/// awaited completed task only gives the lambda its async form.
		/// </summary>
		internal static T OnLoop<T>(Func<T> action)
		{
			return TestServer.Run(async () =>
			{
				await ETTask.CompletedTask;
				return action();
			});
		}

		/// <summary>The mails kept for the role (Role database, RoleMail), oldest first.</summary>
		internal static List<DData> Mails(Role role)
		{
			// Finds the RoleMail documents whose RoleGuid is the role's Guid and writes each Mail
			// out as relaxed extended JSON, so its numbers are plain JSON values that QueryInt and
			// QueryLong can read from the DData.
			return TestServer.Run(async () => (await Mongo.Role.FindManyAsync(Mongo.Filter<RoleMail>().Eq(m => m.RoleGuid, role.Guid)))
					.ConvertAll(m => new DData(m.Mail.ToJson(new JsonWriterSettings { OutputMode = JsonOutputMode.RelaxedExtendedJson }))));
		}

		/// <summary>
		/// Enters the online role again, as on a later day of its runs (each run's step one back)
		/// when nextDay; answers the role online.
		/// </summary>
		internal static Role Again(string account, ref TestClient client, bool nextDay = false)
		{
			// Step is lowered on the runs of the role that is still online, before its client is
			// dropped, so the next entry finds every run one step behind.
			if (nextDay)
			{
				foreach (Theme theme in EmblemTests.Live(account).Themes.Values)
				{
					theme.Step -= 1;
				}
			}
			// The old connection is closed first and the ref parameter then takes the new one, so
			// the caller always holds the open client; true is the flag the other tests pass when
			// they enter an account a second time.
			client.Dispose();
			client = LoginTests.Enter(account, true).client;
			return EmblemTests.Live(account);
		}

		[Fact]
		public void Runs_StartStepAndStop_TheirOwnWay()
		{
			// The fresh role holds three of item 1601, which the closing ThemeMain run below must
			// clear from the bag.
			Role seed = new Role(981, "kinds", new DData());
			seed.Bag.Add(1601, 3);
			(TestClient client, Role role) = EmblemTests.Enter(seed);
			// The start hook of theme 7101 stores the local day of a fixed timestamp as the run's
			// ProgValue.
			Assert.Equal(DateMgr.Game.GetLocalDay(1767225600), role.GetTheme(7101).ProgValue);
			// Tasks 1 and 3 of theme 7102 are claimed on the first day. After the next-day entry
			// only task 3 still reads as claimed, so the kind's daily step clears some task claims
			// and keeps others.
			Assert.Null(EmblemTests.Error(client, 1402, new DData("id", 7102, "task", 1)));
			Assert.Null(EmblemTests.Error(client, 1402, new DData("id", 7102, "task", 3)));

			role = Again("kinds", ref client, true);
			Theme tasks = role.GetTheme(7102);
			Assert.Equal((false, true), (OnLoop(() => tasks.IsTaskBonused(1)), OnLoop(() => tasks.IsTaskBonused(3))));

			// This row ends one second before now, so an entry without nextDay is enough to close
			// the role's 7103 run.
			ThemeTests.Themes(new DData("Id", 7103, "Name", "Main", "StartTime", 1767225600, "EndTime", DateMgr.Game.Now - 1, "Type", "ThemeMain", "Items", "1601,1602"));
			try
			{
				// A close must remove the run, leave none of item 1601 in the bag and send a last
				// mail that holds one item, 300 of item 1001.
				role = Again("kinds", ref client);
				client.Dispose();
				Assert.Null(role.GetTheme(7103));
				Assert.Equal(0, role.Bag.GetNum(1601));
				DData item = Assert.Single(Mails(role).Last().QueryDataList("items"));
				Assert.Equal((1001, 300), (item.QueryInt("ID"), item.QueryInt("Num")));
			}
			finally
			{
				// Reloads only the shipped rows so theme 7103 does not carry over into other
				// tests.
				ThemeTests.Themes();
			}
		}

		/// <summary>
		/// Command 1401 claims an entry of a theme by number and 1402 claims a task. An entry
		/// claimed again or one that does not exist answers Data_Error, an entry not yet reached
		/// answers Activity_NotFinish, and id 9999 answers Activity_Expired.
		/// </summary>
		[Fact]
		public void Claims_PayAFinishedEntryOrTaskOnce()
		{
			TestServer.Start();
			(TestClient client, G2C_EnterGame _) = LoginTests.Enter("claimer", false);
			using (client)
			{
				// Entry 2 of 7101 is already finished for a new role and pays item 1001; the same
				// claim a second time is refused.
				DData paid = LoginTests.Command(client, 1401, new DData("id", 7101, "no", 2));
				Assert.Equal(1001, paid.QueryDataList("items").Single().QueryInt("ID"));
				Assert.Equal("Data_Error", EmblemTests.Error(client, 1401, new DData("id", 7101, "no", 2)));
				Assert.Equal("Data_Error", EmblemTests.Error(client, 1401, new DData("id", 7101, "no", 9)));
				Assert.Equal("Activity_NotFinish", EmblemTests.Error(client, 1401, new DData("id", 7001, "no", 1)));
				Assert.Equal("Activity_Expired", EmblemTests.Error(client, 1401, new DData("id", 9999, "no", 1)));
				// Task 2 of 7102 pays on the first claim and answers Data_Error on the second.
				Assert.Null(EmblemTests.Error(client, 1402, new DData("id", 7102, "task", 2)));
				Assert.Equal("Data_Error", EmblemTests.Error(client, 1402, new DData("id", 7102, "task", 2)));
			}
		}

		[Fact]
		public void TheFirstEntryOfADay_RunsTheDailyHooks_AndMailsTheWeekCardDaysDue()
		{
			// The role gets ProgValue 5 on 7104, week card key wc1d set five days ahead and wc1b
			// set two days back, and the themes' stored day set to yesterday, so the next entry is
			// the first of a new day.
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
			// The daily hook sets 7104's ProgValue from 5 back to 0.
			Assert.Equal(0, role.GetTheme(7104).ProgValue);
			// wc1b moves from today − 2 × 86400 to today, and the hook sends one mail for each day
			// passed: today − 86400 and today. That is two mails, each with 10 of its single item.
			Assert.Equal(today, role.Charge.GetWeekCardBalance("wc1b"));
			List<DData> mails = Mails(role);
			Assert.Equal(2, mails.Count);
			Assert.Equal(new long[] { today - 86400, today }, mails.Select(m => m.QueryLong("time")));
			Assert.All(mails, m => Assert.Equal(10, m.QueryDataList("items").Single().QueryInt("Num")));
		}

		[Fact]
		public void WelcomeBack_StartsAfterTenDaysAway_SignsEachDay_AndMailsTheSignedDaysNotClaimedAtItsEnd()
		{
			// The role is level 60 and was last offline eleven days ago, so entry starts 7105 with
			// StartupTime at today's start. Entry 1 can be claimed at once and entry 2 is not
			// finished yet.
			Role seed = new Role(982, "welcomer", new DData());
			seed.Profile.Level = 60;
			seed.Figure.LastOfflineTime = DateMgr.Game.Now - 11 * 86400;
			(TestClient client, Role role) = EmblemTests.Enter(seed);
			ThemeWelcomeBackSign sign = role.GetTheme<ThemeWelcomeBackSign>(7105);
			Assert.Equal(DateMgr.Game.GetDayStartTime(), sign.StartupTime);
			Assert.Null(EmblemTests.Error(client, 1401, new DData("id", 7105, "no", 1)));
			Assert.Equal("Activity_NotFinish", EmblemTests.Error(client, 1401, new DData("id", 7105, "no", 2)));

			// With the start moved back one day and a next-day entry, this is the run's second
			// day, and LogInFlag bit 2 is set.
			sign.StartupTime -= 86400;
			sign = Again("welcomer", ref client, true).GetTheme<ThemeWelcomeBackSign>(7105);
			Assert.True(ThemeWelcomeBackSign.LogInFlag.Check(sign, 2));

			// Another nine days back puts the start ten days ago. The entry then closes the run,
			// sets StartupTime to 0 and mails 200 of item 1001.
			sign.StartupTime -= 9 * 86400;
			role = Again("welcomer", ref client, true);
			client.Dispose();
			sign = role.GetTheme<ThemeWelcomeBackSign>(7105);
			Assert.Equal(0, sign.StartupTime);
			DData item = Assert.Single(Mails(role).Last().QueryDataList("items"));
			Assert.Equal((1001, 200), (item.QueryInt("ID"), item.QueryInt("Num")));
		}

		/// <summary>
		/// Starts the server and enters a fresh account, returning its client and the live role
		/// that the tests change directly.
		/// </summary>
		internal static (TestClient, Role) Newcomer(string account)
		{
			TestServer.Start();
			TestClient client = LoginTests.Enter(account, false).client;
			return (client, EmblemTests.Live(account));
		}

		/// <summary>Whether the role stands in the theme's rank list of the date (0: the handler's) with at least the score.</summary>
		private static bool Ranked(int id, Role role, long score, long date = 0)
		{
			// A date of 0 means the handler's current RankDate. The rank may not be written yet,
			// so the list is checked up to 50 times, 100 ms apart (about five seconds), before
			// false is returned.
			date = date != 0 ? date : OnLoop(() => SingleComponent<ThemeComponent>.Instance.GetRankHandler(id).RankDate);
			for (int i = 0; i < 50; i++)
			{
				// Only places 1 to 1000 of list 0 are searched, and any stored score at or above
				// the given one passes.
				if (TestServer.Run(() => RankList.QueryMembersAsync(0, id, 1, 1000, date)).Any(r => r.Guid == role.Guid && r.Score >= score))
				{
					return true;
				}
				System.Threading.Thread.Sleep(100);
			}
			return false;
		}

		[Fact]
		public void MemoryCards_DealPairs_PayALevelOnceWhenAllAreFoundInTime_AndRankTheFinalLevel()
		{
			(TestClient client, Role role) = Newcomer("carder");
			using (client)
			{
				// Level 1 is dealt, all eight of its cards are found and it is balanced; then it
				// is dealt, finished and balanced again. The bag holds 100 of item 1001 after each
				// balance, so a level pays only once.
				CarnivalCard card = role.GetTheme<CarnivalCard>(7106);
				(List<int> values, int first, int second) = OnLoop(() =>
				{
					card.Generate(1);
					List<int> dealt = Enumerable.Range(1, 8).Select(card.GetCardValue).ToList();
					Enumerable.Range(1, 8).ToList().ForEach(card.SetCardFinish);
					card.TryBalance();
					int paid = role.Bag.GetNum(1001);
					card.Generate(1);
					Enumerable.Range(1, 8).ToList().ForEach(card.SetCardFinish);
					card.TryBalance();
					return (dealt, paid, role.Bag.GetNum(1001));
				});
				// Each dealt value appears exactly twice, so the eight cards form four pairs.
				Assert.All(values.GroupBy(v => v), g => Assert.Equal(2, g.Count()));
				Assert.Equal((100, 100), (first, second));

				// With only card 1 of level 2 found, a plain TryBalance fails and TryBalance(true)
				// succeeds, yet level 2 is not marked as paid.
				Assert.Equal((false, true, false), OnLoop(() =>
				{
					card.Generate(2);
					card.SetCardFinish(1);
					return (card.TryBalance(), card.TryBalance(true), card.IsBonused(2));
				}));

				// Level 3 deals sixteen cards. With Score 500, the stored ProgValue2 divided by
				// 10000 gives 500, so the score sits above the lowest four decimal digits, and the
				// rank expects that whole value.
				long score = OnLoop(() =>
				{
					card.Generate(3);
					card.Score = 500;
					Enumerable.Range(1, 16).ToList().ForEach(card.SetCardFinish);
					card.TryBalance();
					return (long)card.ProgValue2;
				});
				Assert.Equal(500, score / 10000);
				Assert.True(Ranked(7106, role, score));
			}
		}

		[Fact]
		public void Quiz_ShufflesItsPool_GatesTheTenthQuestionAt130_AndRanksTheBestScore()
		{
			(TestClient client, Role role) = Newcomer("quizzer");
			using (client)
			{
				// GenerateAll shuffles twelve questions and four answers. Sorted, they must give 1
				// to 12 and 1 to 4, so each is an order of those numbers with no repeat and no
				// gap.
				ValentineQuestion quiz = role.GetTheme<ValentineQuestion>(7202);
				(List<int> questions, List<int> answers) = OnLoop(() =>
				{
					quiz.GenerateAll();
					return (Enumerable.Range(1, 12).Select(quiz.GetQuestionValue).ToList(), Enumerable.Range(1, 4).Select(quiz.GetRandomList).ToList());
				});
				Assert.Equal(Enumerable.Range(1, 12), questions.OrderBy(q => q));
				Assert.Equal(new[] { 1, 2, 3, 4 }, answers.OrderBy(a => a));

				// With questions 1 to 10 finished, TryContinue(10, 12) refuses at Score 100 and
				// allows at 200; the gate of 130 lies between the two.
				Assert.Equal((false, true), OnLoop(() =>
				{
					Enumerable.Range(1, 10).ToList().ForEach(quiz.SetQuestionFinish);
					quiz.Score = 100;
					bool low = quiz.TryContinue(10, 12);
					quiz.Score = 200;
					return (low, quiz.TryContinue(10, 12));
				}));
				// The balance succeeds once, keeps 200 as ProgValue2 and leaves QuestionIndex at
				// 1; a second balance is refused.
				Assert.Equal((true, 200, 1), OnLoop(() => (quiz.TryBalance(), quiz.ProgValue2, quiz.QuestionIndex)));
				Assert.False(OnLoop(() => quiz.TryBalance()));
				// This rank list is found by the config's step time for the run, not by the
				// handler's RankDate.
				Assert.True(Ranked(7202, role, 200, OnLoop(() => quiz.GetConfig().GetStepTime(quiz))));
			}
		}

		[Fact]
		public void RallyBets_TurnTheDaysCoinsIntoRankPoints_AndArenaStarsUnlockTheRounds()
		{
			(TestClient client, Role role) = Newcomer("rallier");
			// A new role's RallyRush run holds a BetCoin of 6. After a next-day entry it shows
			// 2400 in ProgValue2 and BetCoin is 6 again, and the role ranks with at least 2400.
			Assert.Equal(6, role.GetTheme<RallyRush>(7107).BetCoin);
			role = Again("rallier", ref client, true);
			using (client)
			{
				RallyRush rush = role.GetTheme<RallyRush>(7107);
				Assert.Equal((2400, 6), (rush.ProgValue2, rush.BetCoin));
				Assert.True(Ranked(7107, role, 2400));

				RallyMatch match = role.GetTheme<RallyMatch>(7108);
				// All seven arenas of round 1 get 3 stars, and then arena 1 is set to 1. The round
				// total stays 21 (7 × 3), so a lower star does not replace a higher one. Round 2
				// unlocks and round 3 does not.
				Assert.Equal((21, true, false), OnLoop(() =>
				{
					Enumerable.Range(1, 7).ToList().ForEach(r => match.SetArena(1, r, 3));
					match.SetArena(1, 1, 1);
					return (match.GetMatchRoundStar(1), match.CheckRoundUnlock(2), match.CheckRoundUnlock(3));
				}));
			}
		}

		[Fact]
		public void IdleProduction_PaysTheWholeMinutesSinceItsLastBalance()
		{
			(TestClient client, Role role) = Newcomer("producer");
			using (client)
			{
				// Each balance is done 630 s after BalanceTime, which is ten whole minutes and
				// thirty seconds. With no thrones the balance returns false; with throne 9 it
				// pays, and ProgValue is expected to be 50 for those ten minutes.
				CarnivalDisplay display = role.GetTheme<CarnivalDisplay>(7211);
				Assert.Equal((false, true, 50), OnLoop(() =>
				{
					display.BalanceTime = DateMgr.Game.Now - 630;
					bool idle = display.Balance();
					display.Thrones = new List<int> { 9 };
					display.BalanceTime = DateMgr.Game.Now - 630;
					return (idle, display.Balance(), display.ProgValue);
				}));
			}
		}

		[Fact]
		public void VoidClash_OpensWithItsTeamsAndRecommendLevels_AndKeepsTheBestScoreAndLevels()
		{
			// Adds a VoidClashBattle run that began 100 s ago, with its rank bonus config, its
			// task config and item 1603.
			ThemeTests.Themes(new DData("Id", 7203, "Name", "VoidClash", "StartTime", DateMgr.Game.Now - 100, "Type", "VoidClashBattle", "Handler", "Theme_VoidClashBattle",
				"Config2", "Theme/RankBonusConfig", "TaskConfig", "Theme/ThemeTrainTaskConfig_15", "Item", 1603));
			try
			{
				(TestClient client, Role role) = Newcomer("clasher");
				using (client)
				{
					VoidClashBattle clash = role.GetTheme<VoidClashBattle>(7203);
					// Opening the run gives the role teams 53, 54 and 55, ShareProgValue 1,
					// NewLevel1 100, MaxLevel 300 and nine recommended entries.
					Assert.Equal(new[] { true, true, true }, new[] { 53, 54, 55 }.Select(role.ExistTeam));
					Assert.Equal((1, 100, 300, 9), (clash.ShareProgValue, clash.NewLevel1, clash.MaxLevel, clash.Recommend.Count));
					// A score returns true only when it raises its index: 500 on index 1 and 100
					// on index 2 do, 200 after 500 on index 1 does not. MaxScore is 500 + 100 =
					// 600.
					Assert.Equal((true, true, false, 600), OnLoop(() => (clash.SetVoidClashNewScore(1, 500), clash.SetVoidClashNewScore(2, 100), clash.SetVoidClashNewScore(1, 200), clash.MaxScore)));
					Assert.Equal(((2, 0), (1, 3)), OnLoop(() =>
					{
						clash.AddVoidClashNewLevel(1, 5, 1);
						clash.AddVoidClashNewLevel(2, 3, 1);
						return (clash.GetVoidClashNewLevel(1), clash.GetVoidClashNewLevel(2));
					}));
				}
			}
			finally
			{
				ThemeTests.Themes();
			}
		}

		[Fact]
		public void WheelLuck_StopsAtItsMax_AndABigRewardStopsAtItsLimit()
		{
			(TestClient client, Role role) = Newcomer("wheeler");
			using (client)
			{
				ThemeWheel wheel = role.GetTheme<ThemeWheel>(7109);
				// Three additions of 1 with a max of 2 leave luck 1 at 2. A single
				// AddBigRewardTimes turns big reward 1 from not limited to limited.
				Assert.Equal((2, 0, false, true), OnLoop(() =>
				{
					Enumerable.Range(0, 3).ToList().ForEach(_ => wheel.AddWheelLuck(1, 1, 2));
					wheel.SetWheelLuck(0, 5);
					bool before = wheel.IsBigRewardLimited(1);
					wheel.AddBigRewardTimes(1);
					return (wheel.GetWheelLuck(1), wheel.GetWheelLuck(0), before, wheel.IsBigRewardLimited(1));
				}));
			}
		}

		[Fact]
		public void HeroDrawCounters_CarryTheUnusedDrawsOfTheDaysAway_UpTo140()
		{
			(TestClient client, Role role) = Newcomer("drawer");
			// The draw was last counted three local days ago, with 5 draws used and VIP on.
			// Clearing the stored theme day makes the next entry run the daily hook.
			ThemeHeroDraw draw = role.GetTheme<ThemeHeroDraw>(7110);
			draw.Days = DateMgr.Game.GetLocalDay() - 3;
			draw.DailyDrawTimes = 5;
			draw.IsVip = true;
			role.Themes.SetInt("day", 0);
			role = Again("drawer", ref client);
			using (client)
			{
				draw = role.GetTheme<ThemeHeroDraw>(7110);
				// The expected values are 55 left, 30 VIP, daily draws reset to 0 and
				// GetLeftDrawTimes 105; after ten days away, LeftDrawTimes stops at 140.
				Assert.Equal((55, 30, 0, 105), (draw.LeftDrawTimes, draw.VipDrawTimes, draw.DailyDrawTimes, OnLoop(() => draw.GetLeftDrawTimes())));
				draw.Days = DateMgr.Game.GetLocalDay() - 10;
				role.Themes.SetInt("day", 0);
				role = Again("drawer", ref client);
				Assert.Equal(140, role.GetTheme<ThemeHeroDraw>(7110).LeftDrawTimes);
			}
		}

		[Fact]
		public void SurpriseBonus_DrawsAPrizeForEachHitOfItsRate()
		{
			(TestClient client, Role role) = Newcomer("surprised");
			using (client)
			{
				// A rate of 0 and the unknown id 999 both give an empty bonus. At rate 200, the
				// hits are counted back from the prizes as item 1001 amounts / 100 plus item 1002
				// amounts / 5, and must fall between 20 and 110.
				IceSnowSurprise surprise = role.GetTheme<IceSnowSurprise>(7111);
				(bool none, bool unknown, List<BonusInfo> prizes) = OnLoop(() =>
					(surprise.GetSurpriseBonus(164, 0).IsEmpty, surprise.GetSurpriseBonus(999, 50).IsEmpty, surprise.GetSurpriseBonus(164, 200).Export()));
				Assert.True(none && unknown);
				int hits = prizes.Sum(p => p.ClassId == 1001 ? p.Amount / 100 : p.Amount / 5);
				Assert.InRange(hits, 20, 110);
				Assert.All(prizes, p => Assert.Contains(p.ClassId, new[] { 1001, 1002 }));
			}
		}

		[Fact]
		public void CustomGift_TakesPoolsOfEachSlotsType_AndIsFullWhenEverySlotIsSet()
		{
			(TestClient client, Role role) = Newcomer("gifter");
			using (client)
			{
				ThemeCustomGift gift = role.GetTheme<ThemeCustomGift>(7112);
				// For gift 1, pools {1, 1} pass with null, while {1, 3}, {2, 2} and {3, 1} answer
				// Data_Error.
				Assert.Equal((null, "Data_Error", "Data_Error", "Data_Error"), OnLoop(() => (gift.CheckSetCustom(1, new[] { 1, 1 }, role.Player),
					gift.CheckSetCustom(1, new[] { 1, 3 }, role.Player), gift.CheckSetCustom(1, new[] { 2, 2 }, role.Player), gift.CheckSetCustom(1, new[] { 3, 1 }, role.Player))));
				// With only slot 1 set the gift is not full; once slot 2 is set it is, and slot
				// 1's bonus amount is 5000.
				Assert.Equal((false, true, 5000), OnLoop(() =>
				{
					gift.SetCustom(1, 1, 1);
					bool half = gift.CheckFillCustom(1);
					gift.SetCustom(1, 2, 3);
					return (half, gift.CheckFillCustom(1), gift.GetCustomBonus(1, 1).Amount);
				}));
			}
		}
	}
}
