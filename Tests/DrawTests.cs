/*
 * Exercises the draw features in two ways. The recruit, race and train-camp tests seed a Role,
 * enter it with EmblemTests.Enter and send numbered commands, then read the live role the server
 * changed. The other tests call DrawHelper, PlayerExtension and the config categories directly
 * inside TestServer.Run. Each direct call gets a RandomX built from a fixed seed, so the exact
 * cards and counters can be asserted.
 */
using System.Collections.Generic;
using System.Linq;
using ETHotfix;
using ETModel;
using Xunit;

namespace Tests
{
	public class DrawTests
	{
		public DrawTests()
		{
			TestServer.Start();
		}

		/// <summary>
		/// Counts the reply's "cards" entries whose "Quality" equals quality; for example,
		/// Heroes(ten, 3) below gives the number of quality-3 cards in a ten-draw.
		/// </summary>
		private static int Heroes(DData answer, int quality)
		{
			return answer.QueryDataList("cards").Count(card => card.QueryInt("Quality") == quality);
		}

		[Fact]
		public void Recruit_TenAndSingle_SpendTokensAndTheOrangeGuardFires()
		{
			Role seed = new Role(1500, "recruiter", new DData());
			seed.Bag.Add(1201, 21);
			// The guard counter starts at 15, so the next ten-draw runs it well past its start.
			// The test then expects a quality-3 card among the ten and the counter to end under
			// 10.
			seed.DrawInfo.GuardNormalTimes = 15;
			(TestClient client, Role role) = EmblemTests.Enter(seed);
			using (client)
			{
				Assert.Equal("Data_Error", EmblemTests.Error(client, 1201, new DData("type", 0, "num", 3)));
				Assert.Equal("Data_Error", EmblemTests.Error(client, 1201, new DData("type", 5, "num", 1)));
				DData ten = LoginTests.Command(client, 1201, new DData("type", 0, "num", 10));
				Assert.Equal(10, ten.QueryDataList("cards").Count);
				Assert.True(Heroes(ten, 3) >= 1);
				Assert.True(role.DrawInfo.GuardNormalTimes < 10);
				Assert.Single(LoginTests.Command(client, 1201, new DData("type", 0, "num", 1)).QueryDataList("cards"));
				// The two refused requests spent nothing: 21 − 10 − 1 leaves 10 of item 1201. All
				// 11 cards became heroes and count toward TotalNormalTimes.
				Assert.Equal((10, 11, 11), (role.Bag.GetNum(1201), role.UnitContainer.GetHerosCount(), role.DrawInfo.TotalNormalTimes));
				// GetDrawPool(true, ...) in the pool test below leaves out class 10009, and none
				// of these 11 draws hands it out.
				Assert.DoesNotContain(role.UnitContainer.Values, unit => unit.ClassId == 10009);
				LoginTests.Command(client, 1201, new DData("type", 0, "num", 10));
				Assert.Equal("NotEnough_Item", EmblemTests.Error(client, 1201, new DData("type", 0, "num", 1)));
			}
		}

		[Fact]
		public void RaceRecruit_AddsCrystalCores_ThatBuyAnOrangeOfTheRace()
		{
			Role seed = new Role(1501, "racer", new DData());
			seed.Bag.Add(1203, 10);
			// AccuRace starts at 990, so five race draws bring it to 1040 before the exchange
			// through command 1202 is tried.
			seed.DrawInfo.AccuRace = 990;
			(TestClient client, Role role) = EmblemTests.Enter(seed);
			using (client)
			{
				Assert.Equal("Data_Error", EmblemTests.Error(client, 1201, new DData("type", 2, "num", 5, "race", 3)));
				Assert.Equal(5, LoginTests.Command(client, 1201, new DData("type", 2, "num", 5, "race", 1)).QueryDataList("cards").Count);
				// 990 + 5 × 10 = 1040, so each race draw adds 10 points and one to TotalRaceTimes.
				Assert.Equal((1040, 5), (role.DrawInfo.AccuRace, role.DrawInfo.TotalRaceTimes));
				DData accu = LoginTests.Command(client, 1202, new DData("race", 1));
				DData card = accu.QueryDataList("cards").Single();
				Assert.Equal(card.QueryLong("IID"), accu.QueryDataList("items").Single().QueryLong("IID"));
				Assert.Equal((3, UnitRace.Human), (card.QueryInt("Quality"), UnitConfigCategory.Instance.GetUnitRace(card.QueryInt("UnitId"))));
				// A second exchange straight after is refused, so the first one used up what it
				// needed.
				Assert.Equal("NotEnough_Item", EmblemTests.Error(client, 1202, new DData("race", 1)));
			}
		}

		[Fact]
		public void TrainCampDraw_ForcesTheGrandPrizeAfterALongTurn_AndLogsEachDraw()
		{
			Role seed = new Role(1502, "camper", new DData());
			seed.Bag.Add(1301, 2);
			// Starting the low-turn count at 20 brings the grand prize within these two draws.
			// Afterward the role holds 500 of item 1002 and CastleTrainCampLowPrizeNum is 1.
			seed.DrawInfo.CastleTrainCampLowTurnDraw = 20;
			(TestClient client, Role role) = EmblemTests.Enter(seed);
			using (client)
			{
				int before = LoginTests.Command(client, 7103, new DData("type", "p14")).Count;
				Assert.Null(EmblemTests.Error(client, 1203, new DData("low", true, "num", 2)));
				Assert.Equal((500, 1, 0), (role.Bag.GetNum(1002), role.DrawInfo.CastleTrainCampLowPrizeNum, role.Bag.GetNum(1301)));
				// The log list from command 7103 grows by exactly 2, one entry per draw in the
				// batch.
				Assert.Equal(before + 2, LoginTests.Command(client, 7103, new DData("type", "p14")).Count);
				Assert.Equal("NotEnough_Item", EmblemTests.Error(client, 1203, new DData("low", true, "num", 1)));
			}
		}

		[Fact]
		public void PreDraw_CapsOrangesAtThree_ForcesAPurpleAndPlacesTheSpecialCard()
		{
			// Run executes the lambda in the server's context and hands back its result, as Live
			// relies on. The awaited completed task only makes the lambda async, and no test reads
			// the 0.
			TestServer.Run(async () =>
			{
				await ETTask.CompletedTask;
				DrawHelper helper = DrawHelper.Instance;
				int[] cards = new int[10];
				ExDrawType[] kinds = new ExDrawType[10];
				DrawParam every = new DrawParam(0, 1);
				// With DrawParam(0, 1), DrawType.None and seed 1, ten cards hold exactly three of
				// quality 3, and GuardNormal is raised.
				DrawResult result = helper.PreDraw(ref every, cards, kinds, DrawType.None, new RandomX(1));
				Assert.Equal(3, cards.Count(card => card == 3));
				Assert.True(result.GuardNormal > 0);

				DrawParam purple = new DrawParam(0, 0) { AccuPurple = true };
				helper.PreDraw(ref purple, cards, kinds, DrawType.Friend, new RandomX(1));
				Assert.Contains(2, cards);

				DrawParam special = new DrawParam(0, 0, 9, 10, 10007);
				result = helper.PreDraw(ref special, cards, kinds, DrawType.Normal, new RandomX(1));
				// special is passed by ref. After the call, card 10007 sits in slot 0 as
				// ExDrawType.SSS, GuardSpecial is 1 and SpecialTimes reads 9.
				Assert.Equal((10007, ExDrawType.SSS, 1, 9), (cards[0], kinds[0], result.GuardSpecial, special.SpecialTimes));
				return 0;
			});
		}

		[Fact]
		public void Pools_LeaveOutLockedLeaders_AndSelectKeepsToTheOrangeKind()
		{
			TestServer.Run(async () =>
			{
				await ETTask.CompletedTask;
				Dictionary<int, List<int>> locked = PlayerExtension.GetDrawPool(true, UnitRace.None);
				Assert.DoesNotContain(10009, locked[3]);
				Assert.Contains(10009, PlayerExtension.GetDrawPool(false, UnitRace.None)[3]);
				Assert.Equal(new List<int> { 10008, 10010 }, PlayerExtension.GetDimmingDrawPool(true)[3]);
				Dictionary<int, int> weights = DrawUnitPropConfigCategory.Instance.GetDrawWeights(0, 3, DrawType.None);
				for (int seed = 0; seed < 5; seed++)
				{
					// Five seeds all pick 10007, so under ExDrawType.SSS, Select stays inside that
					// kind whatever the roll.
					Assert.Equal(10007, DrawHelper.Instance.Select(null, locked[3], null, weights, ExDrawType.SSS, new RandomX(seed)));
				}
				return 0;
			});
		}

		[Fact]
		public void ThemeDraws_GuardsBringTheBigPrizeAndTheWish()
		{
			TestServer.Run(async () =>
			{
				await ETTask.CompletedTask;
				ThemeWheelDrawConfigCategory wheel = ThemeWheelDrawConfigCategory.Instance;
				ThemeWheelDrawConfig big = wheel.GetBigRewards(1)[0];
				int luck = 59;
				// Luck 59 against a limit of 60: this draw reaches the limit, returns config 4
				// with guarantee set and resets luck to 0.
				Assert.Equal(4, DrawHelper.DrawThemeWheel(wheel, big, 60, ref luck, false, out bool guarantee, new RandomX(1)).Id);
				Assert.True(guarantee);
				Assert.Equal(0, luck);
				luck = 59;
				// With the flag true, the same draw gives no guarantee and no big reward, and luck
				// just rises from 59 to 60.
				ThemeWheelDrawConfig limited = DrawHelper.DrawThemeWheel(wheel, big, 60, ref luck, true, out guarantee, new RandomX(1));
				Assert.Equal((false, false, 60), (guarantee, limited.IsBigReward, luck));

				List<WishDrawPropConfig> pool = WishDrawPropConfigCategory.Instance.GetPool(901, 10006);
				Dictionary<int, int> drawTimes = new Dictionary<int, int> { [0] = 0, [3] = 0 };
				List<WishDrawPropConfig> tenGuards = pool.Where(p => p.IsTenGuard).ToList();
				int heroTimes = 29, totalTimes = 0, tenGuard = 0;
				bool last = false;
				// heroTimes 29 against 30: the hero guard gives index 0, sets guarantee and last,
				// and resets heroTimes to 0.
				WishDrawPropConfig wish = DrawHelper.DrawThemeShape(901, 10006, 30, drawTimes, tenGuards, ref heroTimes, ref totalTimes, ref tenGuard, out guarantee, new RandomX(1), false, ref last);
				Assert.Equal((0, true, 0, true), (wish.Index, guarantee, heroTimes, last));
				// totalTimes 9 makes the next draw the tenth, where the ten-guard list yields
				// index 3.
				totalTimes = 9;
				Assert.Equal(3, DrawHelper.DrawThemeShape(901, 10006, 30, drawTimes, tenGuards, ref heroTimes, ref totalTimes, ref tenGuard, out guarantee, new RandomX(1), false, ref last).Index);
				Assert.Equal(20000, DrawHelper.DrawThemeShape(901, 10006, 30, drawTimes, tenGuards, ref heroTimes, ref totalTimes, ref tenGuard, out guarantee, new RandomX(1), true, ref last).Num);
				return 0;
			});
		}
	}
}
