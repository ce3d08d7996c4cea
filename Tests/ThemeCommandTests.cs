/*
 * Sends theme commands from a connected client to the in-process server and checks both the
 * answers and the role state the server changed. Error returns a command's error text, or null on
 * success; Command returns the answer data. Roles are seeded before entering, either through
 * Fighter or directly. Theme configs swapped in with ThemeTests.Themes are restored in a finally
 * block.
 */
using System.Collections.Generic;
using System.Linq;
using ETHotfix;
using ETModel;
using Xunit;

namespace Tests
{
	/// <summary>The theme commands (ThemeComponentCommands.cs) and the server-side theme handlers.</summary>
	public class ThemeCommandTests
	{
		private static string Error(TestClient client, int msgId, params object[] args)
		{
			return EmblemTests.Error(client, msgId, new DData(args));
		}

		private static DData Command(TestClient client, int msgId, params object[] args)
		{
			return LoginTests.Command(client, msgId, new DData(args));
		}

		internal static (TestClient, Role) Fighter(long guid, string account, int level = 1, int classId = 1)
		{
			// Seeds a role with a single unit of the given class and the given profile level.
			// EmblemTests.Enter then logs it in and returns the client and the role.
			Role seed = new Role(guid, account, new DData());
			seed.UnitContainer.New(7L.UID(), new DData("ClassId", classId, "q", 3));
			seed.Profile.Level = level;
			return EmblemTests.Enter(seed);
		}

		[Fact]
		public void WheelDraw_SpendsATokenADraw_PaysEachDraw_AndNeedsASelectedReward()
		{
			(TestClient client, Role role) = ThemeKindTests.Newcomer("spinner");
			using (client)
			{
				ThemeWheel wheel = role.GetTheme<ThemeWheel>(7109);
				// A draw made before a reward is selected is refused with Data_Error.
				Assert.Equal("Data_Error", Error(client, 1410, "id", 7109, "num", 1));
				wheel.SelectedRewardId = 1;
				role.Bag.Add(1204, 10);
				// Even with a reward selected and ten of item 1204, a draw of three is refused,
				// while a draw of ten is accepted.
				Assert.Equal("Data_Error", Error(client, 1410, "id", 7109, "num", 3));
				DData drawn = Command(client, 1410, "id", 7109, "num", 10);
				Assert.Equal(10, drawn.QueryList<int>("cards").Count);
				// Ten draws spend all ten tokens, one per draw, and add ten to TotalDrawTimes.
				Assert.Equal((0, 10), (role.Bag.GetNum(1204), wheel.TotalDrawTimes));
				Assert.Equal("NotEnough_Item", Error(client, 1410, "id", 7109, "num", 1));
			}
		}

		[Fact]
		public void Quiz_StartsOncePerPlay_ScoresARightAnswer_Settles_AndSellsPlays()
		{
			(TestClient client, Role role) = ThemeKindTests.Newcomer("answerer");
			using (client)
			{
				ValentineQuestion quiz = role.GetTheme<ValentineQuestion>(7202);
				Assert.Null(Error(client, 1411, "id", 7202));
				Assert.Equal("Activity_NoTimes", Error(client, 1411, "id", 7202));
				// Runs on the main loop to find which of the four answer slots holds the right
				// answer to the current question.
				int slot = ThemeKindTests.OnLoop(() =>
				{
					int answer = ThemeQuestionPoolConfigCategory.Instance.Get(quiz.GetQuestionValue(quiz.QuestionIndex)).Answer;
					return Enumerable.Range(1, 4).First(i => quiz.GetRandomList(i) == answer);
				});
				DData right = Command(client, 1412, "id", 7202, "p1", slot);
				Assert.Equal((true, slot, true), (right.QueryBoolean("p1"), right.QueryInt("p2"), right.QueryBoolean("continue")));
				Assert.InRange(quiz.Score, 5, 15);
				// Settling ends the play, so a second settle is refused.
				Assert.True(Command(client, 1413, "id", 7202).QueryBoolean("finish"));
				Assert.Equal("Data_Error", Error(client, 1413, "id", 7202));

				Assert.Equal("NotEnough_Diamond", Error(client, 1414, "id", 7202, "num", 1));
				role.Bag.Add(1002, 60);
				Assert.Null(Error(client, 1414, "id", 7202, "num", 1));
				// Buying one play out of 60 of item 1002 leaves 10, so one play costs 50. The
				// bought play lets the quiz start again.
				Assert.Equal((1, 10), (quiz.BuyTimes, role.Bag.GetNum(1002)));
				Assert.Null(Error(client, 1411, "id", 7202));
			}
		}

		[Fact]
		public void VoidClash_FightsOnTheBattleServer_SettlesTheScore_AndResetsShopsAndClaims()
		{
			VoidClash();
			try
			{
				(TestClient client, Role role) = Fighter(983, "voider");
				using (client)
				{
					VoidClashBattle clash = role.GetTheme<VoidClashBattle>(7203);
					// Lane index 4 is refused. Index 1 starts a fight and returns the seed that
					// the later fight call must match.
					Assert.Equal("Data_Error", Error(client, 1420, "id", 7203, "index", 4));
					long seed = Command(client, 1420, "id", 7203, "index", 1).QueryLong("seed");
					Assert.Equal("Battle_NotMatch", Error(client, 1421, "id", 7203, "seed", seed + 1));

					DData over = Command(client, 1422, "id", 7203, "index", 1);
					// The settled win answers score 15000, level 1 and wave 5. The theme then
					// holds NewLevel1 200, MaxScore 15000 and one join.
					Assert.Equal((15000, 1, 5), (over.QueryInt("ns"), over.QueryInt("s"), over.QueryInt("w")));
					Assert.Equal((200, 15000, 1), (clash.NewLevel1, clash.MaxScore, clash.JoinTimes));

					Assert.Null(Error(client, 1424, "id", 7203, "i", 1));
					// Claim 1 brings NewLevel1 down to 100 and clears NewScore1, while MaxScore
					// keeps 15000.
					Assert.Equal((100, 0, 15000), (clash.NewLevel1, clash.NewScore1, clash.MaxScore));

					Assert.Equal("NotEnough_Diamond", Error(client, 1426, "id", 7203, "no", 1, "num", 1));
					role.Bag.Add(1002, 10);
					Assert.Null(Error(client, 1426, "id", 7203, "no", 1, "num", 1));
					// One buy of shop entry 1 costs 10 of item 1002 and gives 100 of item 1001.
					Assert.Equal((0, 100), (role.Bag.GetNum(1002), role.Bag.GetNum(1001)));
					Assert.Equal("Data_Error", Error(client, 1427, "id", 7203, "no", 3));

					DData auto = Command(client, 1423, "id", 7203, "index", 2);
					Assert.True(auto.QueryBoolean("iswin"));
					Assert.Equal(2, clash.JoinTimes);
					Assert.True(Command(client, 1425, "id", 7203).ContainsKey("show"));

					Theme_VoidClashBattle handler = ThemeKindTests.OnLoop(() => SingleComponent<ThemeComponent>.Instance.GetHandler<Theme_VoidClashBattle>(7203));
					// Mails are counted first, so only the mails sent by the rank bonus are
					// compared.
					int mails = ThemeKindTests.Mails(role).Count;
					ThemeKindTests.OnLoop(() =>
					{
						handler.DoRankBonus(new[] { new RankRecord { Rank = 1, Guid = role.Guid, Score = 15000 } }, DateMgr.Game.Now, handler.RankDate);
						return 0;
					});
					List<DData> sent = ThemeKindTests.Mails(role).Skip(mails).ToList();
					// A single rank-1 record yields two mails of one item each, with amounts 200
					// and 100.
					Assert.Equal(new[] { 200, 100 }, sent.Select(m => m.QueryDataList("items").Single().QueryInt("Num")));
				}
			}
			finally
			{
				// Puts the usual themes back whatever the outcome.
				ThemeTests.Themes();
			}
		}

		/// <summary>Runs the void clash in its battle from now on.</summary>
		private static void VoidClash()
		{
			// A StartTime 100 seconds in the past, with no EndTime, opens the theme at once.
			ThemeTests.Themes(new DData("Id", 7203, "Name", "VoidClash", "StartTime", DateMgr.Game.Now - 100, "Type", "VoidClashBattle", "Handler", "Theme_VoidClashBattle",
				"Config", "Theme/ThemeWheelGiftConfig", "Config2", "Theme/RankBonusConfig", "TaskConfig", "Theme/ThemeTrainTaskConfig_15", "Item", 1603));
		}

		[Fact]
		public void VoidClashSkip_FightsTheLaneThatStarted_AndItsSettlementTakesTheResult()
		{
			VoidClash();
			try
			{
				(TestClient client, Role _) = Fighter(24003, "b24skipper");
				using (client)
				{
					long seed = Command(client, 1420, "id", 7203, "index", 1).QueryLong("seed");
					// The correct seed is accepted and wins. The settle with isJump then reports
					// level 1 and wave 5 for the lane that started.
					Assert.True(Command(client, 1421, "id", 7203, "seed", seed).QueryBoolean("iswin"));
					DData over = Command(client, 1422, "id", 7203, "index", 1, "isJump", true);
					Assert.Equal((1, 5), (over.QueryInt("s"), over.QueryInt("w")));
				}
			}
			finally
			{
				ThemeTests.Themes();
			}
		}

		[Fact]
		public void VoidClashLane_WonIsFoughtAtItsNextLevel_AndAtTheAutoLevelSettles()
		{
			VoidClash();
			try
			{
				(TestClient client, Role _) = Fighter(24004, "b24climber");
				using (client)
				{
					Command(client, 1420, "id", 7203, "index", 1);
					Assert.Equal(1, Command(client, 1422, "id", 7203, "index", 1).QueryInt("s"));
					Command(client, 1420, "id", 7203, "index", 1);
					DData next = Command(client, 1422, "id", 7203, "index", 1);
					// After a first win at level 1, the lane is fought at level 2, and the score
					// doubles to 30000.
					Assert.Equal((2, 30000), (next.QueryInt("s"), next.QueryInt("ns")));
					// Level 1 and the auto level 50: five dragons beat the knight.
					DData auto = Command(client, 1423, "id", 7203, "index", 2, "isNoLimit", true);
					Assert.Equal((false, 51), (auto.QueryBoolean("iswin"), auto.QueryInt("s")));
				}
			}
			finally
			{
				ThemeTests.Themes();
			}
		}

		[Fact]
		public void VoidClashLoss_ScoresTheWavesReachedAndTheLastWavesHpTaken_AndIsRanked()
		{
			VoidClash();
			try
			{
				long rankDate = ThemeKindTests.OnLoop(() => SingleComponent<ThemeComponent>.Instance.GetHandler<Theme_VoidClashBattle>(7203).RankDate);
				// Level 10 of lane 1: five waves of one orc (Hp 600, Atk 70, Def 10); a loss scores
				// 9 * 15000, 1000 a wave cleared and 1000 * the share of the last orc's hp taken.
				// The slime (Hp 300, Atk 40) hits for 35 and falls to the fifth 70 after six hits:
				// 210 of 600 taken in wave 1. The knight (Hp 1000, Atk 100, Def 20) hits for 95,
				// fells three orcs with seven hits each while they take 720 of its 1000 (12 hits of
				// 60), and falls after four hits on the fourth: 380 of 600 in wave 4.
				foreach ((long guid, int classId, int score, int wave, int level) in new[] { (30031L, 101, 135350, 1, 1000), (30032L, 1, 138633, 4, 1003) })
				{
					(TestClient client, Role role) = Fighter(guid, "b30loser" + classId, 1, classId);
					using (client)
					{
						VoidClashBattle clash = role.GetTheme<VoidClashBattle>(7203);
						// Set on the main loop before the fight starts.
						ThemeKindTests.OnLoop(() => clash.NewLevel1 = 1000);
						Command(client, 1420, "id", 7203, "index", 1);
						DData over = Command(client, 1422, "id", 7203, "index", 1);
						Assert.Equal((score, 10, wave), (over.QueryInt("ns"), over.QueryInt("s"), over.QueryInt("w")));
						Assert.Equal((level, score), (clash.NewLevel1, clash.MaxScore));
						// The loss score is also entered in the theme's ranking under the
						// handler's current RankDate.
						Assert.Equal((double?)score, TestServer.Run(() => RankList.QueryScoreAsync(0, 7203, rankDate, guid.ToString())));
					}
				}
			}
			finally
			{
				ThemeTests.Themes();
			}
		}

		[Fact]
		public void WelcomeBack_PaysItsFirstReward_ASignedDay_AndTheDailyRewardsOnce()
		{
			Role seed = new Role(984, "homecomer", new DData());
			seed.Profile.Level = 60;
			// Level 60 and a last offline time eleven days back are set before entering, as the
			// welcome-back commands below expect.
			seed.Figure.LastOfflineTime = DateMgr.Game.Now - 11 * 86400;
			(TestClient client, Role role) = EmblemTests.Enter(seed);
			using (client)
			{
				Assert.Equal(1001, Command(client, 1430).QueryData("bonus").QueryDataList("items").Single().QueryInt("ID"));
				// The first reward is paid on the first call only; the next answer carries no
				// bonus.
				Assert.False(Command(client, 1430).ContainsKey("bonus"));
				Assert.Null(Error(client, 1431, "id", 7105, "day", 1));
				Assert.Equal("Data_Error", Error(client, 1431, "id", 7105, "day", 1));
				int gold = role.Bag.GetNum(1001);
				Assert.Null(Error(client, 1432, "id", 7114));
				Assert.True(role.Bag.GetNum(1001) > gold);
				gold = role.Bag.GetNum(1001);
				Assert.Null(Error(client, 1432, "id", 7114));
				// The daily reward pays once: the second claim leaves item 1001 unchanged.
				Assert.Equal(gold, role.Bag.GetNum(1001));
			}
		}

		[Fact]
		public void RallyBets_TakeTheRoundsNotBegun_AndTohnoTowerPaysATierAStarWon()
		{
			ThemeTests.Themes(new DData("Id", 7107, "Name", "RallyRush", "StartTime", DateMgr.Game.Now + 3600, "Type", "RallyRush", "Handler", "Theme_RallyRush", "TaskConfig", "Theme/ThemeTrainTaskConfig_15"));
			try
			{
				(TestClient client, Role role) = Fighter(985, "bettor");
				using (client)
				{
					// A rally theme that starts in an hour refuses bets with Activity_Over.
					Assert.Equal("Activity_Over", Error(client, 1440, "id", 7107, "list", new List<int> { 1 }));
				}
			}
			finally
			{
				ThemeTests.Themes();
			}
			ThemeTests.Themes(new DData("Id", 7107, "Name", "RallyRush", "StartTime", DateMgr.Game.Now - 10, "Type", "RallyRush", "Handler", "Theme_RallyRush", "TaskConfig", "Theme/ThemeTrainTaskConfig_15"));
			try
			{
				(TestClient client, Role role) = Fighter(986, "bettor2");
				using (client)
				{
					RallyRush rush = role.GetTheme<RallyRush>(7107);
					// The list {2, 1} is refused as a begun round and {0, 16} as bad data, while
					// {0, 1, 3} is accepted.
					Assert.Equal("RallyRush_RoundBegun", Error(client, 1440, "id", 7107, "list", new List<int> { 2, 1 }));
					Assert.Equal("Data_Error", Error(client, 1440, "id", 7107, "list", new List<int> { 0, 16 }));
					Assert.Null(Error(client, 1440, "id", 7107, "list", new List<int> { 0, 1, 3 }));
					// The accepted three-entry bet leaves DailyTimes 2, BetCoin 4, SeniorBetCoin 0
					// and a bet of 3 on round 3.
					Assert.Equal((2, 4, 0, 3), (rush.DailyTimes, rush.BetCoin, rush.SeniorBetCoin, rush.GetBetting(3)));

					Assert.Equal("Data_Error", Error(client, 1441, "id", 7115, "no", 9, "isWin", true));
					DData won = Command(client, 1441, "id", 7115, "no", 1, "isWin", true, "B", 1, "seed", 5, "chapter", 1, "lv", 1);
					Assert.Equal(1001, won.QueryData("bonus").QueryDataList("items").Single().QueryInt("ID"));
					// After a win with seed 5, a loss reported with the same seed is refused with
					// Battle_NotMatch.
					Assert.Equal("Battle_NotMatch", Error(client, 1441, "id", 7115, "no", 1, "isWin", false, "seed", 5, "chapter", 1, "lv", 1));
				}
			}
			finally
			{
				ThemeTests.Themes();
			}
		}

		[Fact]
		public void Handlers_PayTheirOwnWay_BasicOrVip_ATasksGroup_AShopsProgress()
		{
			(TestClient client, Role role) = ThemeKindTests.Newcomer("handled");
			using (client)
			{
				role.GetTheme(7117).ProgValue = 50;
				// At progress 50, theme 7117's basic reward pays one item, while 7118 marked VIP
				// pays items 1001 and 1002.
				Assert.Single(Command(client, 1401, "id", 7117, "no", 1).QueryDataList("items"));
				role.GetTheme(7118).ProgValue = 50;
				role.GetTheme(7118).IsVip = true;
				Assert.Equal(new[] { 1001, 1002 }, Command(client, 1401, "id", 7118, "no", 1).QueryDataList("items").Select(i => i.QueryInt("ID")));
				Assert.Equal(300, Command(client, 1402, "id", 7119, "task", 1).QueryDataList("items").Single().QueryInt("Num"));
				// Task 1 of theme 7119 pays 300, and task 2 is refused.
				Assert.Equal("Data_Error", Error(client, 1402, "id", 7119, "task", 2));
				role.Bag.Add(1002, 20);
				Assert.Null(Error(client, 1403, "id", 7116, "no", 1, "num", 2));
				// Buying two from shop theme 7116 with 20 of item 1002 sets its progress to 2.
				Assert.Equal(2, role.GetTheme(7116).ProgValue);
				// Theme 7124 is not on this role.
				Assert.Null(role.GetTheme(7124));
			}
		}

		[Fact]
		public void YummySynthesis_MailsTheLevelsReachedAtItsClose_AndAChargeRaisesTheWelcomeBackProgress()
		{
			Role seed = new Role(987, "cook", new DData());
			seed.Profile.Level = 60;
			seed.Figure.LastOfflineTime = DateMgr.Game.Now - 11 * 86400;
			(TestClient client, Role role) = EmblemTests.Enter(seed);
			role.GetTheme<YummySynthesis>(7121).MaxScore1 = 1000;
			role.GetTheme<YummySynthesis>(7121).MaxScore2 = 2500;
			ThemeKindTests.OnLoop(() =>
			{
				// Event 10002 with this role and 300 is run on the main loop, which raises theme
				// 7122's progress to 300.
				Game.EventSystem.Run(10002, role, 300);
				return 0;
			});
			Assert.Equal(300, role.GetTheme(7122).ProgValue);

			// Theme 7121 is reinstalled as having closed one second ago, and the next login must
			// mail its levels.
			ThemeTests.Themes(new DData("Id", 7121, "Name", "YummySynthesis", "StartTime", 1767225600, "EndTime", DateMgr.Game.Now - 1, "Handler", "Theme_YummySynthesis", "Type", "YummySynthesis"));
			try
			{
				// Logs cook in again, replacing client. The last mail must hold 600 of item 1001,
				// based on MaxScore1 1000 and MaxScore2 2500.
				role = ThemeKindTests.Again("cook", ref client);
				client.Dispose();
				DData item = Assert.Single(ThemeKindTests.Mails(role).Last().QueryDataList("items"));
				Assert.Equal((1001, 600), (item.QueryInt("ID"), item.QueryInt("Num")));
			}
			finally
			{
				ThemeTests.Themes();
			}
		}
	}
}
