using System.Linq;
using ETHotfix;
using ETModel;
using Xunit;

namespace Tests
{
	public class RepairTests
	{
		public RepairTests()
		{
			TestServer.Start();
		}

		/// <summary>
		/// The container key is derived from both plan and config.
		/// </summary>
		private static void Spirit(Role role, int plan, int configId, bool active, int star, bool wish = false)
		{
			long ensId = HeroSpiritEns.GetEnsId(plan, configId);
			role.HeroSpiritContainer.New(ensId.UID(), new DData("a", active, "st", star, "w", wish));
		}

		[Fact]
		public void RepairHeroSpirit_RefundsAndClearsAMismatchedPlanOnce()
		{
			Role seed = new Role(1555, "spiritfix", new DData());
			seed.Profile.Level = 30;
			// Plan 0, in use: 101 (active, 2 stars) and the wish spirit 102 (active) want 4 x 1481
			// and 1 x 1482, but the plan holds 4 x 1481 and 3 x 1482; the skill spirit 201 is
			// active too.
			Spirit(seed, 0, 101, true, 2);
			Spirit(seed, 0, 102, true, 0, true);
			Spirit(seed, 0, 201, true, 1);
			seed.HeroSpiritInfo.SetData("i0", new DData("1481", 4, "1482", 3));
			// Plan 1 agrees with its items: 101 with 1 star wants 2 x 1481.
			Spirit(seed, 1, 101, true, 1);
			seed.HeroSpiritInfo.SetData("i1", new DData("1481", 2));
			// Together with rank entry 10 in list 1019, this is what the repair has to reset.
			seed.HeroSpiritInfo.MaxAchieve = 10;
			TestServer.Run(async () =>
			{
				await Api.Rank.TryInsertAsync(1019, seed.Guid, 10, 0L, 0L);
				return 0;
			});

			(TestClient client, Role role) = EmblemTests.Enter(seed);
			using (client)
			{
				// Plan 0's items are refunded to the bag and the plan is emptied. 101 and 201 are
				// removed.
				Assert.Equal((4, 3), (role.Bag.GetNum(1481), role.Bag.GetNum(1482)));
				Assert.Empty(role.HeroSpiritInfo.GetPlanItems(0));
				Assert.Null(role.HeroSpiritContainer.Get(HeroSpiritEns.GetEnsId(0, 101)));
				Assert.Null(role.HeroSpiritContainer.Get(HeroSpiritEns.GetEnsId(0, 201)));
				HeroSpiritEns wish = role.HeroSpiritContainer.Get(HeroSpiritEns.GetEnsId(0, 102));
				// The wish spirit stays but is deactivated at 0 stars.
				Assert.Equal((false, 0), (wish.IsActive, wish.Star));
				// Plan 1 matched its items and is untouched.
				Assert.Equal(1, role.HeroSpiritContainer.Get(HeroSpiritEns.GetEnsId(1, 101)).Star);
				Assert.Equal(2, role.HeroSpiritInfo.GetPlanItems(1).QueryInt("1481"));
				Assert.Equal(0, role.HeroSpiritInfo.MaxAchieve);
				Assert.Equal(0, role.CultivateData.Groups.GetGroup(CultivateDataSystem.HeroSpiritAttrType, false).Get("HeroHp").int_value);
				Assert.Contains(client.Pushes, p => p.MsgId == (int)ExtraMessageCode.ChargeLevelReward
					&& DData.FromProtoBytes(p.Data).QueryInt("value") == (int)ChargeLevelCondition.HeroSpirit);

				// A new mismatch on the plan in use is left alone at the next entry.
				TestServer.Run(async () =>
				{
					await ETTask.CompletedTask;
					Spirit(role, 0, 101, true, 1);
					role.HeroSpiritInfo.SetData("i0", new DData("1481", 9));
					return 0;
				});
			}

			(TestClient again, G2C_EnterGame _) = LoginTests.Enter("spiritfix", true);
			using (again)
			{
				role = EmblemTests.Live("spiritfix");
				Assert.Equal(1, role.HeroSpiritContainer.Get(HeroSpiritEns.GetEnsId(0, 101)).Star);
				Assert.Equal(9, role.HeroSpiritInfo.GetPlanItems(0).QueryInt("1481"));
				Assert.Equal((4, 3), (role.Bag.GetNum(1481), role.Bag.GetNum(1482)));
				Assert.Equal(1000, role.CultivateData.Groups.GetGroup(CultivateDataSystem.HeroSpiritAttrType, false).Get("HeroHp").int_value);
				double? score = TestServer.Run(() => RankList.QueryScoreAsync(1019, 0, 0L, seed.Guid.ToString()));
				// The upper 32 bits of the rank score read 0 after the repair.
				Assert.Equal(0L, (long)score.Value >> 32);
			}
		}

		[Fact]
		public void Repairs_RunEachStepOnceAtEntry_FixingEmblemsShopsProfitsAndTheChargeTiers()
		{
			Role seed = new Role(988, "repaired", new DData());
			UnitEns unit = (UnitEns)seed.UnitContainer.New(7L.UID(), new DData("ClassId", 1, "q", 3));
			EmblemTests.Emblem(seed, 21, 11462, 1);
			EmblemTests.Emblem(seed, 22, 11462, 1);
			EmblemTests.Emblem(seed, 23, 11462, 1);
			// 21 sits in slot 0 of unit 7, so its Equiper becomes 7.
			unit.SetEmblem(0, 21);
			// Emblem 24 is in slot 1 of the knight and of the weaker charmer, which it names.
			UnitEns charmer = (UnitEns)seed.UnitContainer.New(8L.UID(), new DData("ClassId", 4, "q", 3));
			EmblemTests.Emblem(seed, 24, 11462, 1);
			unit.SetEmblem(1, 24);
			charmer.SetEmblem(1, 24);
			seed.Emblems.Get(24).Equiper = 8;
			seed.Emblems.Get(22).Equiper = 7;
			// 22 names unit 7 but sits in no slot, and 23 names a unit that does not exist. Both
			// end at 0.
			seed.Emblems.Get(23).Equiper = 99;
			seed.Shops.New("9", new DData("c", "Shop/EmblemShopConfig", "g", new System.Collections.Generic.List<int> { 2 }, "b", new DData("2", 3)));
			seed.ProfitData.SetInt("RewardBoardMaxPoints", 99);
			seed.Teams.Create(2).UnitUp(1, unit);
			seed.Charge.RealCharged = 10000;
			seed.DB.SetData("activities", new DData("55", new DData("ID", 55, "T", "ActivityYMCharge", "st", 1767225600L, "bt", (long)DateMgr.Game.GetDayStartTime())));
			(TestClient client, Role role) = EmblemTests.Enter(seed);
			using (client)
			{
				Assert.Equal((7L, 0L, 0L), (role.Emblems.Get(21).Equiper, role.Emblems.Get(22).Equiper, role.Emblems.Get(23).Equiper));
				Assert.Equal((7L, 24L, 0L), (role.Emblems.Get(24).Equiper, role.GetUnit(7).GetEmblem(1), role.GetUnit(8).GetEmblem(1)));
				// Bought records are cleared, and RewardBoardMaxPoints is reset to 0.
				Assert.Empty(role.Shops.Get(9).Bought);
				Assert.Single(role.Shops.Get(9).Goods);
				Assert.Equal(0, role.ProfitData.GetInt("RewardBoardMaxPoints"));
				DData mail = ThemeKindTests.Mails(role).Last();
				Assert.Equal((1002, 980), (mail.QueryDataList("items").Single().QueryInt("ID"), mail.QueryDataList("items").Single().QueryInt("Num")));

				// Changes made after the first repair survive the next entry, so each step runs
				// only once.
				role.Emblems.Get(22).Equiper = 7;
				role.ProfitData.SetInt("RewardBoardMaxPoints", 5);
				role = ThemeKindTests.Again("repaired", ref client);
			}
			client.Dispose();
			Assert.Equal((7L, 5), (role.Emblems.Get(22).Equiper, role.ProfitData.GetInt("RewardBoardMaxPoints")));
		}
	}
}
