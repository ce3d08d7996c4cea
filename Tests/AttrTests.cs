/*
 * Tests how a role's attribute groups are filled. Some tests use client commands for the engine
 * upgrade (6800) and the engine crystal (6801). Another checks recomputation when a seeded role
 * enters. The rest call ExtTeamAttrHelper refreshers directly and check the group each writes.
 * Seed writes a role document into Mongo before login so Enter loads it. Group and OnLoop run
 * their work on the server loop through TestServer.Run and return the result to the test thread.
 * GetGroup with false returns null for a group never written, which the null assertions rely on.
 */
using System.Collections.Generic;
using ETHotfix;
using ETModel;
using MongoDB.Bson;
using Xunit;

namespace Tests
{
	public class AttrTests
	{
		public AttrTests()
		{
			TestServer.Start();
		}

		/// <summary>
		/// The attribute group of a type of an online role.
		/// </summary>
		internal static AttrGroup Group(string account, long type)
		{
			return TestServer.Run(async () =>
			{
				// The completed await makes the lambda async, as Run expects.
				await ETTask.CompletedTask;
				return SingleComponent<PlayerComponent>.Instance.Players[account].Role.CultivateData.Groups.GetGroup(type, false);
			});
		}

		private static void Seed(Role role)
		{
			TestServer.Run(async () =>
			{
				// The role's DB data is serialised and parsed as BSON. The replace with upsert set
				// creates the document or overwrites a stale one.
				RoleDocument document = new RoleDocument { Id = role.Guid, Account = role.Account, Data = BsonDocument.Parse(role.DB.ToString()) };
				await Mongo.Role.ReplaceAsync<RoleDocument>(d => d.Id == role.Guid, document, true);
				// Run expects a result, so 0 is returned.
				return 0;
			});
		}

		private static T OnLoop<T>(System.Func<T> action)
		{
			return TestServer.Run(async () =>
			{
				await ETTask.CompletedTask;
				return action();
			});
		}

		[Fact]
		public void EngineUpgrade_CostsMaterial_RefreshesTheEngineGroup_UpToTheTop()
		{
			Role seed = new Role(880, "engineer", new DData());
			// 35 of material 1052: after two upgrades 5 remain, so the two upgrades cost 30 and a
			// third fails with NotEnough_Material.
			seed.Bag.Add(1052, 35);
			Seed(seed);
			(TestClient client, G2C_EnterGame _) = LoginTests.Enter("engineer", false);
			using (client)
			{
				Assert.Equal(0, LoginTests.Command(client, 6800, new DData()).QueryInt("code"));
				// Level 1 gives HeroHp 100 in group 27. Level 2 gives 200, with HeroAtn 20 and a
				// 0.05 HP percent.
				Assert.Equal(100, Group("engineer", 27).Get("HeroHp").int_value);
				Assert.Equal(0, LoginTests.Command(client, 6800, new DData()).QueryInt("code"));
				// Push 11 with value 27 announces that the engine group was refreshed.
				Assert.Contains(client.Pushes, p => p.MsgId == 11 && DData.FromProtoBytes(p.Data).QueryLong("value") == 27);
				AttrGroup engine = Group("engineer", 27);
				Assert.Equal((200, 20), (engine.Get("HeroHp").int_value, engine.Get("HeroAtn").int_value));
				Assert.Equal(Fix64.New(0.05), engine.Get("HeroG_HpPercent"));
				Assert.Equal("NotEnough_Material", LoginTests.Command(client, 6800, new DData()).QueryString("msg"));
			}

			(TestClient second, G2C_EnterGame reentered) = LoginTests.Enter("engineer", true);
			using (second)
			{
				Role role = new Role(880, "engineer", DData.FromProtoBytes(reentered.Data));
				// The new login must load the saved state: engine level 2, 5 material left, and
				// task 1100 counted twice.
				Assert.Equal((2, 5), (role.Profile.EngineLevel, role.Bag.GetNum(1052)));
				Assert.Equal(2, role.TaskRecord.Get((int)TASKTYPE.TASK_1100));
				Assert.Equal(200, Group("engineer", 27).Get("HeroHp").int_value);
			}

			// A role already at engine level 3 is refused with Data_Error, with material to spare.
			Role maxed = new Role(881, "maxed", new DData());
			maxed.Profile.EngineLevel = 3;
			maxed.Bag.Add(1052, 100);
			Seed(maxed);
			(TestClient third, G2C_EnterGame _) = LoginTests.Enter("maxed", false);
			using (third)
			{
				Assert.Equal("Data_Error", LoginTests.Command(third, 6800, new DData()).QueryString("msg"));
			}
		}

		[Fact]
		public void EngineCrystal_OfAReachedLevelWithAReward_IsTakenOnce()
		{
			Role seed = new Role(883, "crystal", new DData());
			seed.Profile.EngineLevel = 2;
			Seed(seed);
			(TestClient client, G2C_EnterGame _) = LoginTests.Enter("crystal", false);
			using (client)
			{
				// At engine level 2, level 1 is refused though reached, level 3 is not reached
				// yet, and level 2 pays only the first time.
				Assert.Equal("Data_Error", LoginTests.Command(client, 6801, new DData("lv", 1)).QueryString("msg"));
				Assert.Equal("Data_Error", LoginTests.Command(client, 6801, new DData("lv", 3)).QueryString("msg"));
				Assert.Equal(0, LoginTests.Command(client, 6801, new DData("lv", 2)).QueryInt("code"));
				Assert.Equal("Data_Error", LoginTests.Command(client, 6801, new DData("lv", 2)).QueryString("msg"));
			}
			(TestClient second, G2C_EnterGame reentered) = LoginTests.Enter("crystal", true);
			using (second)
			{
				// The crystal reward is saved as 50 of item 1013 in the bag.
				Assert.Equal(50, DData.FromProtoBytes(reentered.Data).QueryData("bag").QueryInt("1013"));
			}
		}

		[Fact]
		public void EnteringRole_HasEveryGroupComputed()
		{
			// The seed sets the engine, engine talent, engram forge levels and one equipped forge
			// item. Groups 27, 40, 50, 51 and 52 must all be filled at enter without any command.
			Role seed = new Role(882, "veteran", new DData());
			seed.Profile.EngineLevel = 1;
			seed.EngineTalentInfo.AddLevel(1);
			seed.EngramForgeInfo.BattleLevel = 2;
			seed.EngramForgeInfo.SetCustomLevel(3, 2);
			seed.EngramForgeItems.New(555L.UID(), new DData("ClassId", 9803, "st", 2, "ak", 1, "attrs", new DData("a0", 0, "l0", 0, "a1", 3, "l1", 0)));
			seed.EngramForgeInfo.SetEquipIid(1, 555);
			Seed(seed);
			(TestClient client, G2C_EnterGame _) = LoginTests.Enter("veteran", false);
			using (client)
			{
				Assert.Equal(100, Group("veteran", 27).Get("HeroHp").int_value);
				Assert.Equal(100, Group("veteran", 40).Get("HeroHp").int_value);
				Assert.Equal(20, Group("veteran", 50).Get("HeroAtk").int_value);
				AttrGroup items = Group("veteran", 51);
				// The forge item group mixes hero-wide and plain attributes, including a 0.03 HP
				// percent.
				Assert.Equal((300, 3, "0.03"), (items.Get("HeroHp").int_value, items.Get("Hp").int_value, items.Get("G_HpPercent").ToString()));
				AttrGroup custom = Group("veteran", 52);
				Assert.Equal((2, 4), (custom.Get("HeroHp").int_value, custom.Get("HeroAtk").int_value));
			}
		}
	
		[Fact]
		public void CollectionFamily_WritesTheCallersType_CountingConditions()
		{
			AttrGroups groups = OnLoop(() =>
			{
				// A fresh Role on the loop gives empty groups, so each value asserted comes from
				// these calls alone.
				AttrGroups g = new Role(1, "c", new DData()).CultivateData.Groups;
				AttribCfg cfg = AttribCfg.Create();
				// Every refresher below writes into the group named by AttribType 30.
				cfg.AttribType = 30;
				// The lambda counts each requirement as its Param plus 2, and the later calls pass
				// null.
				ExtTeamAttrHelper.RefreshCollection(g, cfg, new CollectionEns { ID = 1, IsActive = true, Star = 1, Level = 3 }, require => require.Param + 2);
				ExtTeamAttrHelper.RefreshCollection(g, cfg, new CollectionEns { ID = 1, IsActive = false, Star = 1, Level = 3 }, null);
				ExtTeamAttrHelper.RefreshCollection(g, cfg, new CollectionEns { ID = 2, IsActive = true, Star = 1, Level = 3 }, null);
				ExtTeamAttrHelper.RefreshCollectValue(g, cfg, 7, "HeroRes");
				ExtTeamAttrHelper.RefreshCollectionStele(g, cfg, 1002003);
				ExtTeamAttrHelper.RefreshOriginAltar(g, cfg, 2001001);
				return g;
			});
			AttrGroup group = groups.GetGroup(30, false);
			Assert.Equal(170, group.Get("HeroHp").int_value);
			Assert.Equal(10, group.Get("HeroAtk").int_value);
			Assert.Equal((20, 22, 30), (group.Get("HeroDef").int_value, group.Get("HeroRes").int_value, group.Get("HeroInt").int_value));
			// Gold must not enter the group.
			Assert.False(group.Attrs.ContainsKey("Gold"));
		}

		[Fact]
		public void DictionaryFamily_ReplacesTheGroup_AndEmptyClearsOnlyWhereItShould()
		{
			AttrGroups groups = OnLoop(() =>
			{
				// Groups 60, 61 and 62 are pre-filled with HeroOld, so the test can see whether a
				// refresh replaces or keeps them.
				AttrGroups g = new Role(1, "d", new DData()).CultivateData.Groups;
				foreach (long type in new long[] { 60, 61, 62 })
				{
					g.GetGroup(type, true).SetAttr("HeroOld", 1);
				}
				Dictionary<string, Fix64> attrs = new Dictionary<string, Fix64> { { "HeroHp", 5 } };
				ExtTeamAttrHelper.RefreshShapeAttr(g, 60, attrs);
				// A null map after a real one leaves group 60 holding only HeroHp.
				ExtTeamAttrHelper.RefreshShapeAttr(g, 60, null);
				ExtTeamAttrHelper.RefreshThroneAttr(g, 61, attrs);
				// A null map for the engine talent removes group 62 entirely.
				ExtTeamAttrHelper.RefreshEngineTalent(g, 62, null);
				// Groups 63 and 64 did not exist and are created, each with HeroHp 5.
				ExtTeamAttrHelper.RefreshDroneAttr(g, 63, attrs);
				ExtTeamAttrHelper.RefreshFishsAttr(g, 64, attrs);
				return g;
			});
			Assert.Equal(new[] { "HeroHp" }, groups.GetGroup(60, false).Attrs.Keys);
			Assert.Equal(new[] { "HeroHp" }, groups.GetGroup(61, false).Attrs.Keys);
			Assert.Null(groups.GetGroup(62, false));
			Assert.Equal((5, 5), (groups.GetGroup(63, false).Get("HeroHp").int_value, groups.GetGroup(64, false).Get("HeroHp").int_value));
		}

		[Fact]
		public void LevelTables_WriteTheirOwnGroups()
		{
			AttrGroups groups = OnLoop(() =>
			{
				AttrGroups g = new Role(1, "l", new DData()).CultivateData.Groups;
				ExtTeamAttrHelper.RefreshVipAttr(g, 2);
				ExtTeamAttrHelper.RefreshBlessAttr(g, 60);
				// The job overload prefixes names with the job: group 70 gets WarriorHp, while the
				// other overload puts HeroHp in group 71.
				ExtTeamAttrHelper.RefreshZodiac(g, 70, UnitJob.Warrior, 1, 1);
				ExtTeamAttrHelper.RefreshZodiac(g, 71, 1, 1);
				ExtTeamAttrHelper.RefreshCastlePeakGodAttr(g, 1);
				ExtTeamAttrHelper.RefreshWorldTreeAttr(g, 1);
				ExtTeamAttrHelper.RefreshFishingAttr(g, 1, 1);
				ExtTeamAttrHelper.RefreshFishRodAttr(g, 1, 0);
				ExtTeamAttrHelper.RefreshTitleLevelAttr(g, 1);
				ExtTeamAttrHelper.RefreshPartAdditionAttr(g, new DData("1", 1, "2", 1));
				ExtTeamAttrHelper.RefreshPictureAttr(g, new Dictionary<string, Fix64> { { "HeroHp", Fix64.New(2.5) } });
				// Engine level 0 writes nothing, so group 27 stays absent.
				ExtTeamAttrHelper.RefreshEngineAttr(g, 0);
				return g;
			});
			Assert.Equal((200, "0.02"), (groups.GetGroup(13, false).Get("HeroHp").int_value, groups.GetGroup(13, false).Get("HeroG_AtkPercent").ToString()));
			Assert.Equal((18000, "0.02"), (groups.GetGroup(14, false).Get("Hp").int_value, groups.GetGroup(14, false).Get("G_HpPercent").ToString()));
			Assert.Equal((100, "0.05"), (groups.GetGroup(70, false).Get("WarriorHp").int_value, groups.GetGroup(70, false).Get("WarriorG_HpPercent").ToString()));
			Assert.Equal(100, groups.GetGroup(71, false).Get("HeroHp").int_value);
			Assert.Equal((50, 500), (groups.GetGroup(21, false).Get("HeroAtk").int_value, groups.GetGroup(21, false).Get("HeroHp").int_value));
			Assert.Equal(new[] { "HeroHp", "HeroAtk" }, groups.GetGroup(38, false).Attrs.Keys);
			Assert.Equal("120", groups.GetGroup(41, false).Get("HeroHp").ToString());
			Assert.Equal(50, groups.GetGroup(43, false).Get("HeroAtk").int_value);
			Assert.Equal((100, "0.05"), (groups.GetGroup(45, false).Get("HeroHp").int_value, groups.GetGroup(45, false).Get("HeroG_HpPercent").ToString()));
			Assert.Equal(("0.03", "0.01"), (groups.GetGroup(26, false).Get("HeroG_HpPercent").ToString(), groups.GetGroup(26, false).Get("HeroG_AtkPercent").ToString()));
			Assert.Equal(2, groups.GetGroup(22, false).Get("HeroHp").int_value);
			Assert.Null(groups.GetGroup(27, false));
		}
	
		[Fact]
		public void RaceBonus_IsAPartOfTheUnitsBattleData_NotAddedTwice()
		{
			BattleData data = OnLoop(() =>
			{
				// A bare BattleData, so the race bonus group holds only what this config adds.
				BattleData d = new BattleData();
				UnitRaceBonusConfig config = new UnitRaceBonusConfig();
				// The config is built from an in-memory row. Its second column has an empty name
				// and value 0, and that column must not appear as a key.
				config.Init(new DData("Id", 4, "AttrType1", "HeroAtk", "Value1", 10, "AttrType2", "", "Value2", 0));
				ExtTeamAttrHelper.RefreshRaceBonus(d, config);
				// Applying the same bonus twice must leave HeroAtk at 10, not 20: the refresh sets
				// the value and does not add to it.
				ExtTeamAttrHelper.RefreshRaceBonus(d, config);
				return d;
			});
			AttrGroup group = data.Attrs.GetGroup(100311, false);
			Assert.Equal(new[] { "HeroAtk" }, group.Attrs.Keys);
			Assert.Equal(10, group.Get("HeroAtk").int_value);
		}
	}
}
