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
				await ETTask.CompletedTask;
				return SingleComponent<PlayerComponent>.Instance.Players[account].Role.CultivateData.Groups.GetGroup(type, false);
			});
		}

		private static void Seed(Role role)
		{
			TestServer.Run(async () =>
			{
				RoleDocument document = new RoleDocument { Id = role.Guid, Account = role.Account, Data = BsonDocument.Parse(role.DB.ToString()) };
				await Mongo.Role.ReplaceAsync<RoleDocument>(d => d.Id == role.Guid, document, true);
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
		public void EngineUpgrade_CostsMaterial_AndCrystalIsTakenOnce()
		{
			Role seed = new Role(880, "engineer", new DData());
			seed.Bag.Add(1052, 35);
			Seed(seed);
			(TestClient client, G2C_EnterGame _) = LoginTests.Enter("engineer", false);
			using (client)
			{
				Assert.Equal("Data_Error", LoginTests.Command(client, 6801, new DData("lv", 2)).QueryString("msg"));
				Assert.Equal(0, LoginTests.Command(client, 6800, new DData()).QueryInt("code"));
				Assert.Equal(100, Group("engineer", 27).Get("HeroHp").int_value);
				Assert.Equal(0, LoginTests.Command(client, 6800, new DData()).QueryInt("code"));
				Assert.Contains(client.Pushes, p => p.MsgId == 11 && DData.FromProtoBytes(p.Data).QueryLong("value") == 27);
				AttrGroup engine = Group("engineer", 27);
				Assert.Equal((200, 20), (engine.Get("HeroHp").int_value, engine.Get("HeroAtn").int_value));
				Assert.Equal(Fix64.New(0.05), engine.Get("HeroG_HpPercent"));
				Assert.Equal("NotEnough_Material", LoginTests.Command(client, 6800, new DData()).QueryString("msg"));

				Assert.Equal(0, LoginTests.Command(client, 6801, new DData("lv", 2)).QueryInt("code"));
				Assert.Equal("Data_Error", LoginTests.Command(client, 6801, new DData("lv", 2)).QueryString("msg"));
				Assert.Equal("Data_Error", LoginTests.Command(client, 6801, new DData("lv", 3)).QueryString("msg"));
			}

			(TestClient second, G2C_EnterGame reentered) = LoginTests.Enter("engineer", true);
			using (second)
			{
				Role role = new Role(880, "engineer", DData.FromProtoBytes(reentered.Data));
				Assert.Equal((2, 5, 50), (role.Profile.EngineLevel, role.Bag.GetNum(1052), role.Bag.GetNum(1013)));
				Assert.Equal(2, role.TaskRecord.Get((int)TASKTYPE.TASK_1100));
				Assert.Equal(200, Group("engineer", 27).Get("HeroHp").int_value);
			}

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
		public void EnteringRole_HasEveryGroupComputed()
		{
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
				Assert.Equal((300, 3, "0.03"), (items.Get("HeroHp").int_value, items.Get("Hp").int_value, items.Get("G_HpPercent").ToString()));
				AttrGroup custom = Group("veteran", 52);
				Assert.Equal((2, 4), (custom.Get("HeroHp").int_value, custom.Get("HeroAtk").int_value));
			}
		}
	}
}
