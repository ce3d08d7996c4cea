/*
 * Tests the emblem commands end to end and holds helpers the other test classes share. Enter
 * writes a seeded Role to Mongo and logs its account in. Live returns the server's own Role for an
 * account, Error reduces a reply to its message or null, and Emblem adds an emblem to a seed
 * before it is stored. Each test seeds, enters and sends commands. It then asserts on error
 * strings and on the live role, whose state the commands change.
 */
using System.Collections.Generic;
using System.Linq;
using ETHotfix;
using ETModel;
using MongoDB.Bson;
using Xunit;

namespace Tests
{
	public class EmblemTests
	{
		public EmblemTests()
		{
			TestServer.Start();
		}

		/// <summary>
		/// Stores the role, enters it and answers its client and its live role.
		/// </summary>
		internal static (TestClient, Role) Enter(Role role)
		{
			TestServer.Run(async () =>
			{
				// The seed's DB is rendered as text and parsed as BSON. It is stored before
				// LoginTests.Enter runs, so the account enters with this state.
				RoleDocument document = new RoleDocument { Id = role.Guid, Account = role.Account, Data = BsonDocument.Parse(role.DB.ToString()) };
				await Mongo.Role.ReplaceAsync<RoleDocument>(d => d.Id == role.Guid, document, true);
				return 0;
			});
			(TestClient client, G2C_EnterGame _) = LoginTests.Enter(role.Account, false);
			// What comes back is the server's live role for the account, not the seed that was
			// passed in.
			return (client, Live(role.Account));
		}

		internal static Role Live(string account)
		{
			return TestServer.Run(async () =>
			{
				await ETTask.CompletedTask;
				return SingleComponent<PlayerComponent>.Instance.Players[account].Role;
			});
		}

		internal static string Error(TestClient client, int msgId, DData args)
		{
			DData answer = LoginTests.Command(client, msgId, args);
			// A code of 0 gives null, so Assert.Null(Error(...)) asserts that a command succeeded.
			return answer.QueryInt("code") == 0 ? null : answer.QueryString("msg");
		}

		internal static void Emblem(Role role, long iid, int classId, int amount, params int[] skills)
		{
			// iid and classId are given separately, so several emblems can share one class, which
			// the compose tests rely on.
			role.Emblems.New(iid.UID(), new DData("ClassId", classId, "n", amount, "s", skills.ToList()));
		}

		[Fact]
		public void ResetSaveAndSelect_RollAndKeepSkills_ForGoldStoneAndRarePoints()
		{
			Role seed = new Role(900, "resetter", new DData());
			Emblem(seed, 1462, 1462, 1, 10101);
			Emblem(seed, 1460, 1460, 1, 10101);
			seed.Emblems.Get(1462).RareValue = 1;
			seed.Bag.Add(1001, 2500);
			seed.Bag.Add(1101, 10);
			(TestClient client, Role role) = Enter(seed);
			using (client)
			{
				// A save before any reset has nothing to save, and emblem 1460 cannot be reset at
				// all.
				Assert.Equal("Emblem_Reset_Empty", Error(client, 4235, new DData("id", 1462)));
				Assert.Equal("Emblem_Cant_Reset", Error(client, 4234, new DData("id", 1460)));
				Assert.Null(Error(client, 4234, new DData("id", 1462)));
				EmblemEns emblem = role.Emblems.Get(1462);
				// One reset costs 2500 − 500 = 2000 of item 1001 and 10 − 8 = 2 of 1101. RareValue
				// goes from 1 to 2, and two rolled skills wait in TempSlots while Slots keeps
				// 10101.
				Assert.Equal((500, 8, 2, 2), (role.Bag.GetNum(1001), role.Bag.GetNum(1101), emblem.RareValue, emblem.TempSlots.Count));
				Assert.Equal(new List<int> { 10101 }, emblem.Slots);
				Assert.Equal("NotEnough_Gold", Error(client, 4234, new DData("id", 1462)));
				List<int> rolled = emblem.TempSlots;
				Assert.Null(Error(client, 4235, new DData("id", 1462)));
				// Saving moves the rolled skills into Slots and clears TempSlots, so the 500 left
				// over cannot buy another reset.
				Assert.Equal(rolled, emblem.Slots);
				Assert.Null(emblem.TempSlots);

				Assert.Equal("Data_Error", Error(client, 4238, new DData("id", 1462, "s", 0, "item", 999)));
				Assert.Equal("Data_Error", Error(client, 4238, new DData("id", 1462, "s", 5, "item", 301)));
				// Item 999 and slot 5 are refused, and slot 1 exists because two skills were
				// saved. Placing skill 301 at level 1 spends RareValue from 2 to 0, so the next
				// selection is refused.
				Assert.Null(Error(client, 4238, new DData("id", 1462, "s", 1, "item", 301)));
				Assert.Equal((0, 301, 1), (emblem.RareValue, EmblemEnsExtension.GetSkillId(emblem.Slots[1]), EmblemEnsExtension.GetSkillLevel(emblem.Slots[1])));
				Assert.Equal("Emblem_Replace_NotEnough", Error(client, 4238, new DData("id", 1462, "s", 0, "item", 301)));
			}
		}

		[Fact]
		public void Refine_CostsTheNextLevelsStone_RaisesTheWearersAttributes_UpToTheTop()
		{
			Role seed = new Role(901, "refiner", new DData());
			Emblem(seed, 1461, 1461, 1);
			// The emblem's Equipers and the unit's "em" list name each other, so the seed agrees
			// on both sides.
			seed.Emblems.Get(1461).Equipers = new List<long> { 7 };
			seed.UnitContainer.New(7L.UID(), new DData("ClassId", 1, "q", 3, "em", new List<long> { 1461 }));
			seed.Bag.Add(1102, 6);
			(TestClient client, Role role) = Enter(seed);
			using (client)
			{
				AttrGroup group = role.GetUnit(7).BattleData.Attrs.GetGroup(EmblemEnsExtension.EmblemAttrType, false);
				Assert.Equal(200, group.Get("Hp").int_value);
				Assert.Null(Error(client, 4236, new DData("id", 1461)));
				Assert.Null(Error(client, 4236, new DData("id", 1461)));
				group = role.GetUnit(7).BattleData.Attrs.GetGroup(EmblemEnsExtension.EmblemAttrType, false);
				// Two refines lift the wearer from Hp 200 to Hp 220 and Atk 22, and use 3 of the 6
				// stones of 1102.
				Assert.Equal((220, 22, 3), (group.Get("Hp").int_value, group.Get("Atk").int_value, role.Bag.GetNum(1102)));
				Assert.Null(Error(client, 4236, new DData("id", 1461)));
				Assert.Equal((3, 20), (role.Emblems.Get(1461).Level, role.Emblems.Get(1461).Attr));
				// The third refine ends at level 3 with Attr 20 and queues a reward of class 1462.
				// Past it, refining is refused.
				Assert.Contains(role.Rewards.Items, r => r.ClassId == 1462);
				Assert.Equal("Emblem_Refine_Max", Error(client, 4236, new DData("id", 1461)));
				Assert.Equal("Data_Error", Error(client, 4236, new DData("id", 5)));
			}
		}

		[Fact]
		public void TakeOnAndOff_WearInOpenSlots_MoveTheLastCopy_AndSetTheAttributes()
		{
			Role seed = new Role(903, "wearer", new DData());
			Emblem(seed, 1463, 1463, 1);
			Emblem(seed, 1460, 1460, 1);
			seed.UnitContainer.New(1L.UID(), new DData("ClassId", 1, "q", 3));
			seed.UnitContainer.New(2L.UID(), new DData("ClassId", 2, "q", 1));
			seed.Profile.Level = 60;
			(TestClient client, Role role) = Enter(seed);
			using (client)
			{
				Assert.Equal("Unit_NoFound", Error(client, 4242, new DData("id", 1463, "uid", 9, "s", 0)));
				// Unit 2 (quality 1) has slot 1 shut and unit 1 (quality 3) has slot 2 shut, while
				// slot 1 on unit 1 accepts the emblem.
				Assert.Equal("Emblem_Locked", Error(client, 4242, new DData("id", 1463, "uid", 2, "s", 1)));
				Assert.Equal("Emblem_Locked", Error(client, 4242, new DData("id", 1463, "uid", 1, "s", 2)));
				Assert.Null(Error(client, 4242, new DData("id", 1463, "uid", 1, "s", 1)));
				Assert.Equal(800, role.GetUnit(1).BattleData.Attrs.GetGroup(EmblemEnsExtension.EmblemAttrType, false).Get("Hp").int_value);

				// The only copy moves from unit 1 to unit 2, which hands unit 1 the emblem it wore.
				Assert.Null(Error(client, 4242, new DData("id", 1460, "uid", 2, "s", 0)));
				Assert.Null(Error(client, 4242, new DData("id", 1463, "eid", 1, "uid", 2, "s", 0)));
				// Unit 1 ends with 1460 in slot 1 and unit 2 with 1463 in slot 0, and each
				// emblem's Equipers names only its new wearer.
				Assert.Equal((1460L, 1463L), (role.GetUnit(1).GetEmblem(1), role.GetUnit(2).GetEmblem(0)));
				Assert.Equal(new List<long> { 2 }, role.Emblems.Get(1463).Equipers);
				Assert.Equal(new List<long> { 1 }, role.Emblems.Get(1460).Equipers);
				// Unit 1's Hp falls from 800 to 100 with 1460. The three successful wears count 3
				// for TASK_1109.
				Assert.Equal(100, role.GetUnit(1).BattleData.Attrs.GetGroup(EmblemEnsExtension.EmblemAttrType, false).Get("Hp").int_value);
				Assert.Equal(3, role.TaskRecord.Get((int)TASKTYPE.TASK_1109));

				Assert.Null(Error(client, 4243, new DData("id", 1463, "uid", 2)));
				// Taking off empties slot 0, leaves 1463 unused and zeroes unit 2's emblem Hp.
				Assert.Equal((0L, 0), (role.GetUnit(2).GetEmblem(0), role.Emblems.Get(1463).GetUsed()));
				Assert.Equal(0, role.GetUnit(2).BattleData.Attrs.GetGroup(EmblemEnsExtension.EmblemAttrType, false).Get("Hp").int_value);
				Assert.Equal("Unit_NoFound", Error(client, 4243, new DData("id", 1460, "uid", 9)));
			}
		}

		[Fact]
		public void StarUp_SpendsCopiesAndStones_AndFollowsTheWearer()
		{
			Role seed = new Role(904, "starrer", new DData());
			Emblem(seed, 11460, 11460, 3);
			Emblem(seed, 11463, 11463, 1);
			seed.Emblems.Get(11460).Equipers = new List<long> { 1 };
			seed.UnitContainer.New(1L.UID(), new DData("ClassId", 1, "q", 3, "em", new List<long> { 11460 }));
			seed.Bag.Add(1103, 1);
			(TestClient client, Role role) = Enter(seed);
			using (client)
			{
				Assert.Equal(11461, LoginTests.Command(client, 4241, new DData("id", 11460, "uid", 1)).QueryInt("id"));
				// Starring up turns 11460 into 11461 using two copies and the single 1103, so 3 −
				// 2 = 1 copy remains.
				Assert.Equal((1, 0), (role.Emblems.Get(11460).Amount, role.Bag.GetNum(1103)));
				Assert.Equal(11461L, role.GetUnit(1).GetEmblem(0));
				// The new emblem takes the old one's place on unit 1 and inherits its wearer.
				Assert.Equal(new List<long> { 1 }, role.Emblems.Get(11461).Equipers);
				Assert.Equal(20, role.GetUnit(1).BattleData.Attrs.GetGroup(EmblemEnsExtension.EmblemAttrType, false).Get("Atk").int_value);
				// One remaining copy is too few, 11463 is already at the top star, and id 1 does
				// not exist.
				Assert.Equal("NotEnough_Material", Error(client, 4241, new DData("id", 11460)));
				Assert.Equal("Emblem_Star_Max", Error(client, 4241, new DData("id", 11463)));
				Assert.Equal("Data_Error", Error(client, 4241, new DData("id", 1)));
			}
		}

		[Fact]
		public void LockAndBack_RefuseALockedEmblem_RefundEveryTierBelow_SkipWhatIsUnaffordable()
		{
			Role seed = new Role(905, "returner", new DData());
			Emblem(seed, 11462, 11462, 2);
			Emblem(seed, 1461, 1461, 1);
			seed.Bag.Add(1002, 60);
			(TestClient client, Role role) = Enter(seed);
			using (client)
			{
				Assert.Equal("Emblem_NotSelected", Error(client, 4240, new DData()));
				Assert.Null(Error(client, 4239, new DData("id", 11462)));
				// Command 4239 toggles the lock. The first call locks 11462 so a return is
				// refused, and the second call unlocks it.
				Assert.Equal("Emblem_Locked", Error(client, 4240, new DData("11462", 1)));
				Assert.Null(Error(client, 4239, new DData("id", 11462)));
				Assert.Equal("Data_Error", Error(client, 4239, new DData("id", 3)));

				// Returns name emblems by their id as a string key with a count. Asking for 5 of
				// 11462 when only 2 exist is still accepted.
				Assert.Null(Error(client, 4240, new DData("11462", 5, "1461", 1)));
				// Both copies (40 diamonds each) cost more than 60; the blue one is returned.
				Assert.Equal((2, 40, 200), (role.Emblems.Get(11462).Amount, role.Bag.GetNum(1002), role.Bag.GetNum(1001)));
				// Returning 1461 gives back two 1460 and one 1103, and removes the 1461 entry.
				Assert.Equal((2, 1), (role.Emblems.Get(1460).Amount, role.Bag.GetNum(1103)));
				Assert.Null(role.Emblems.Get(1461));

				Assert.Null(Error(client, 4240, new DData("11462", 1)));
				// One copy of 11462 now costs the last 40 diamonds and refunds every lower tier:
				// gold goes from 200 to 600, with one 11461, two 11460, and 1103 from 1 to 4.
				Assert.Equal((1, 0, 600), (role.Emblems.Get(11462).Amount, role.Bag.GetNum(1002), role.Bag.GetNum(1001)));
				Assert.Equal((1, 2, 4), (role.Emblems.Get(11461).Amount, role.Emblems.Get(11460).Amount, role.Bag.GetNum(1103)));
				Assert.Equal(11460, role.Emblems.Get(11460).ClassId);
			}
		}

		[Fact]
		public void AllCompose_MergesFivesUpward_CarriesThem_AndLeavesLockedAndWornOnes()
		{
			Role seed = new Role(906, "composer", new DData());
			for (long i = 1; i <= 14; i++)
			{
				Emblem(seed, 100 + i, 1460, 1);
			}
			for (long i = 1; i <= 4; i++)
			{
				Emblem(seed, 200 + i, 1461, 1);
			}
			// Locked 113 and worn 114 are greens the compose must skip, leaving 12 free. The 399
			// gold is one short.
			seed.Emblems.Get(113).Lock = true;
			seed.Emblems.Get(114).Equipers = new List<long> { 1 };
			seed.Bag.Add(1001, 399);
			(TestClient client, Role role) = Enter(seed);
			using (client)
			{
				Assert.Equal("Emblem_Cant_Compose", Error(client, 4244, new DData("item", 1460)));
				Assert.Equal("NotEnough_Gold", Error(client, 4244, new DData("item", 1462)));
				Assert.Equal(18, role.Emblems.Values.Count());
				TestServer.Run(async () =>
				{
					await ETTask.CompletedTask;
					role.Bag.Add(1001, 1);
					return 0;
				});

				// 12 greens make 2 blues; with 4 blues, 5 of the 6 make a purple.
				Assert.Null(Error(client, 4244, new DData("item", 1462)));
				Dictionary<int, int> counts = role.Emblems.Values.GroupBy(e => e.ClassId).ToDictionary(g => g.Key, g => g.Count());
				// 14 greens − 12 merged leaves 2 free plus the locked and worn ones, 4 in all. Of
				// 6 blues, 5 merged, leaving 1, and one purple results. All 400 gold is spent.
				Assert.Equal((4, 1, 1), (counts[1460], counts[1461], counts[1462]));
				Assert.Equal((0, 1), (role.Bag.GetNum(1001), role.TaskRecord.Get((int)TASKTYPE.TASK_1110)));
				Assert.NotNull(role.Emblems.Get(113));
				Assert.NotNull(role.Emblems.Get(114));
			}
		}

		[Fact]
		public void AllCompose_TakesOnlyTheCopiesUsedOfAStack_AndRefusesWhenNoneOfTheTargetResults()
		{
			Role seed = new Role(2601, "m26stacker", new DData());
			Emblem(seed, 1460, 1460, 7);
			seed.Bag.Add(1001, 200);
			(TestClient client, Role role) = Enter(seed);
			using (client)
			{
				Assert.Null(Error(client, 4244, new DData("item", 1461)));
				// Only the 5 copies used leave the stack of 7, so it stays one entry of 2, and 100
				// of the 200 gold is paid.
				Assert.Equal((2, 100), (role.Emblems.Get(1460).Amount, role.Bag.GetNum(1001)));
				Assert.Single(role.Emblems.Values, e => e.ClassId == 1461);
				// Two copies cannot make a 1461, so the same request is now refused.
				Assert.Equal("Emblem_Cant_Compose", Error(client, 4244, new DData("item", 1461)));
			}
		}
	}
}
