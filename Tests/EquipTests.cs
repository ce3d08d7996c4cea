using System.Collections.Generic;
using System.Linq;
using ETHotfix;
using ETModel;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Drives the equip commands through a client that has entered the game, and reads the results
	/// straight off the live role.
	/// </summary>
	public class EquipTests
	{
		public EquipTests()
		{
			TestServer.Start();
		}

		/// <summary>
		/// Wearer 0 leaves the piece unworn. A nonzero wearer is the unit it sits on.
		/// </summary>
		private static void Equip(Role role, long iid, int classId, long wearer = 0, int level = 0, int star = 0)
		{
			role.Equips.New(iid.UID(), new DData("ClassId", classId, "er", wearer, "lv", level, "st", star));
		}

		/// <summary>
		/// Units 1 and 2 are always present. The bag array is read as pairs of item id and count,
		/// so an odd length runs past its end.
		/// </summary>
		private static Role Smith(long guid, params int[] bag)
		{
			Role role = new Role(guid, "smith" + guid, new DData());
			role.UnitContainer.New(1L.UID(), new DData("ClassId", 1, "q", 3));
			role.UnitContainer.New(2L.UID(), new DData("ClassId", 2, "q", 3));
			for (int i = 0; i < bag.Length; i += 2)
			{
				role.Bag.Add(bag[i], bag[i + 1]);
			}
			return role;
		}

		/// <summary>
		/// Reads 0 when the unit has no equip attribute group at all.
		/// </summary>
		private static int Hp(Role role, long unit)
		{
			return role.GetUnit(unit).BattleData.Attrs.GetGroup(EquipEnsExtension.EquipAttrType, false)?.Get("Hp").int_value ?? 0;
		}

		[Fact]
		public void Wearing_OneSlotAPiece_OneKeyOnAndOff_AndSwapping_SetTheUnitsAttributes()
		{
			Role seed = Smith(970);
			Equip(seed, 11, 2001);
			Equip(seed, 12, 2003);
			Equip(seed, 13, 2011);
			(TestClient client, Role role) = EmblemTests.Enter(seed);
			using (client)
			{
				// An unknown unit and an unknown equip are told apart by their errors.
				Assert.Equal("Unit_NoFound", EmblemTests.Error(client, 4202, new DData("iid", 11, "uid", 9)));
				Assert.Equal("Data_Error", EmblemTests.Error(client, 4202, new DData("iid", 99, "uid", 1)));
				Assert.Null(EmblemTests.Error(client, 4202, new DData("iid", 11, "uid", 1)));
				Assert.Equal(100, Hp(role, 1));
				// 2001 and 2003 share a slot, so wearing 12 pushes 11 off: its wearer goes back to
				// 0 and Hp moves from 100 to 300.
				Assert.Null(EmblemTests.Error(client, 4202, new DData("iid", 12, "uid", 1)));
				Assert.Equal((300, 0L), (Hp(role, 1), role.Equips.Get(11).Wearer));
				Assert.Null(EmblemTests.Error(client, 4203, new DData("iid", 12)));
				Assert.Equal(0, Hp(role, 1));
				// Taking off a piece that is no longer worn is refused.
				Assert.Equal("Data_Error", EmblemTests.Error(client, 4203, new DData("iid", 12)));

				// One-key wearing picks 12 over 11 for the shared slot. That gives 400 Hp: 300
				// from 12 plus 100 from 13.
				Assert.Null(EmblemTests.Error(client, 4205, new DData("uid", 1)));
				Assert.Equal((1L, 1L, 0L), (role.Equips.Get(12).Wearer, role.Equips.Get(13).Wearer, role.Equips.Get(11).Wearer));
				Assert.Equal(400, Hp(role, 1));
				Assert.Null(EmblemTests.Error(client, 4207, new DData("uid", 1, "tuid", 2)));
				Assert.Equal((0, 400), (Hp(role, 1), Hp(role, 2)));
				// With unit 1 already emptied, a transfer from 1 to 1 is refused.
				Assert.Equal("Unit_NoFound", EmblemTests.Error(client, 4207, new DData("uid", 1, "tuid", 1)));
				Assert.Null(EmblemTests.Error(client, 4206, new DData("uid", 2)));
				Assert.Equal(0, Hp(role, 2));
				Assert.All(role.Equips.Values, e => Assert.Equal(0L, e.Wearer));
			}
		}

		[Fact]
		public void StrengthRefineStarAndAwakening_CostTheirShare_RaiseTheWearer_AndStopAtTheirLimits()
		{
			// 300 of item 1001 pays for exactly two strengthenings, and the third fails on gold.
			// Item 1211 likewise runs out after two refinings.
			Role seed = Smith(971, 1001, 300, 1211, 3);
			Equip(seed, 21, 2001, 1);
			for (long iid = 22; iid <= 29; iid++)
			{
				Equip(seed, iid, 2001);
			}
			Equip(seed, 30, 2011);
			Equip(seed, 31, 2001, 2);
			// These values sit at the caps, so every upgrade on 31 answers its Max error.
			seed.Equips.Get(31).SLevel = 5;
			seed.Equips.Get(31).Star = 5;
			seed.Equips.Get(31).Level = 5;
			seed.Equips.Get(31).Awake = 3;
			(TestClient client, Role role) = EmblemTests.Enter(seed);
			using (client)
			{
				EquipEns equip = role.Equips.Get(21);
				Assert.Null(EmblemTests.Error(client, 4204, new DData("iid", 21)));
				Assert.Null(EmblemTests.Error(client, 4204, new DData("iid", 21)));
				Assert.Equal("NotEnough_Gold", EmblemTests.Error(client, 4204, new DData("iid", 21)));
				// Two levels take Hp from 100 to 120.
				Assert.Equal((2, 0, 120), (equip.Level, role.Bag.GetNum(1001), Hp(role, 1)));

				Assert.Null(EmblemTests.Error(client, 4213, new DData("iid", 21)));
				Assert.Null(EmblemTests.Error(client, 4213, new DData("iid", 21)));
				Assert.Equal("NotEnough_Material", EmblemTests.Error(client, 4213, new DData("iid", 21)));
				Assert.Equal((2, 130), (equip.SLevel, Hp(role, 1)));

				// Star 1 needs one fodder piece, so two are refused. Fodder of another class (30)
				// or a worn piece (31) is Data_Error.
				Assert.Equal("NotEnough_Material", EmblemTests.Error(client, 4212, new DData("iid", 21, "list", new List<long> { 22, 23 })));
				Assert.Equal("Data_Error", EmblemTests.Error(client, 4212, new DData("iid", 21, "list", new List<long> { 30 })));
				Assert.Equal("Data_Error", EmblemTests.Error(client, 4212, new DData("iid", 21, "list", new List<long> { 31 })));
				Assert.Null(EmblemTests.Error(client, 4212, new DData("iid", 21, "list", new List<long> { 22 })));
				Assert.Null(EmblemTests.Error(client, 4212, new DData("iid", 21, "list", new List<long> { 23, 24 })));
				// Awakening is refused below star 3, even with fodder.
				Assert.Equal("Equip_Star_NotEnough", EmblemTests.Error(client, 4214, new DData("iid", 21, "list", new List<long> { 25 })));
				Assert.Null(EmblemTests.Error(client, 4212, new DData("iid", 21, "list", new List<long> { 25, 26, 27 })));
				// Stars cost 1, 2 and 3 pieces and take Hp from 130 to 190.
				Assert.Equal((3, 190), (equip.Star, Hp(role, 1)));

				// Awakening without fodder fails on material.
				Assert.Equal("NotEnough_Material", EmblemTests.Error(client, 4214, new DData("iid", 21)));
				Assert.Null(EmblemTests.Error(client, 4214, new DData("iid", 21, "list", new List<long> { 28 })));
				Assert.Null(EmblemTests.Error(client, 4214, new DData("iid", 21, "list", new List<long> { 29 })));
				Assert.Equal((2, 200), (equip.Awake, Hp(role, 1)));
				// All eight fodder pieces, 22 to 29, are used up. Only 21 and the worn 31 remain.
				Assert.Equal(2, role.Equips.Values.Count(e => e.ClassId == 2001));

				foreach ((int msgId, string error) in new[] { (4204, "Equip_Strength_Max"), (4212, "Equip_Star_Max"), (4213, "Equip_Refine_Max"), (4214, "Equip_Awake_Max") })
				{
					// No list is sent, so the cap is checked before the material.
					Assert.Equal(error, EmblemTests.Error(client, msgId, new DData("iid", 31)));
				}
			}
		}

		[Fact]
		public void ComposeAndDecompose_MergeThreeIntoTheNext_CarryUpward_AndGoldKeepsTheUpgrades()
		{
			Role seed = Smith(972, 1001, 5500);
			for (long iid = 41; iid <= 49; iid++)
			{
				Equip(seed, iid, 2001);
			}
			Equip(seed, 50, 2001, 2);
			Equip(seed, 51, 2004, 1, 1, 2);
			Equip(seed, 52, 2004);
			Equip(seed, 53, 2004);
			(TestClient client, Role role) = EmblemTests.Enter(seed);
			using (client)
			{
				// 4210 merges three of the given class. 2004 cannot be merged, and owning no 2002
				// is a lack of material.
				Assert.Equal("Data_Error", EmblemTests.Error(client, 4210, new DData("id", 2004)));
				Assert.Equal("NotEnough_Material", EmblemTests.Error(client, 4210, new DData("id", 2002)));
				Assert.Null(EmblemTests.Error(client, 4210, new DData("id", 2001)));
				// The worn 50 is not used, so 9 - 3 = 6 unworn greens are left.
				Assert.Equal((6, 1), (role.Equips.Values.Count(e => e.ClassId == 2001 && e.Wearer == 0), role.Equips.Values.Count(e => e.ClassId == 2002)));

				// Six greens make two blues, which with the first make a purple.
				Assert.Null(EmblemTests.Error(client, 4211, new DData()));
				Assert.Equal(new[] { 2001, 2003, 2004, 2004, 2004 }, role.Equips.Values.Select(e => e.ClassId).OrderBy(c => c));
				// The whole run of merges spent 5000 gold, and the worn 50 was left out.
				Assert.Equal((500, 50L), (role.Bag.GetNum(1001), role.Equips.Values.Single(e => e.ClassId == 2001).IID));
				Assert.Equal("NotEnough_Material", EmblemTests.Error(client, 4211, new DData()));

				// The 500 left is too little. Adding 4500 lets the same call pass.
				Assert.Equal("NotEnough_Gold", EmblemTests.Error(client, 4215, new DData("iid", 51)));
				TestServer.Run(async () =>
				{
					await ETTask.CompletedTask;
					role.Bag.Add(1001, 4500);
					return 0;
				});
				// A 2001 cannot take the gold upgrade.
				Assert.Equal("Data_Error", EmblemTests.Error(client, 4215, new DData("iid", 50)));
				Assert.Null(EmblemTests.Error(client, 4215, new DData("iid", 51)));
				EquipEns gold = role.Equips.Get(51);
				// The gold piece keeps its star, level and wearer.
				Assert.Equal((2005, 2, 1, 1L), (gold.ClassId, gold.Star, gold.Level, gold.Wearer));
				Assert.Equal(1500, Hp(role, 1));

				// A list holding the worn 50 is refused.
				Assert.Equal("Data_Error", EmblemTests.Error(client, 4208, new DData("list", new List<long> { 50 })));
				long purple = role.Equips.Values.Single(e => e.ClassId == 2003).IID;
				Assert.Equal(3, LoginTests.Command(client, 4208, new DData("iid", purple)).QueryData("bonus").QueryDataList("items").Single().QueryInt("Num"));
				// Refused while 50 is worn. Once it is taken off, the batch goes through and a
				// single equip remains.
				Assert.Equal("Data_Error", EmblemTests.Error(client, 4209, new DData("q", 0)));
				Assert.Null(EmblemTests.Error(client, 4203, new DData("iid", 50)));
				Assert.Null(EmblemTests.Error(client, 4209, new DData("q", 0)));
				Assert.Equal((1, 4), (role.Equips.Values.Count(), role.Bag.GetNum(1212)));
			}
		}

		[Fact]
		public void Exercise_GivesAWinsBonusOnce_TheRewardWhenItsWinsAreIn_OnlyWhileItsThemeIsOpen()
		{
			Role seed = new Role(973, "cadet", new DData());
			seed.Profile.Level = 10;
			(TestClient client, Role role) = EmblemTests.Enter(seed);
			using (client)
			{
				// A start hands back a nonzero seed. An unknown config is Data_Error.
				Assert.NotEqual(0L, LoginTests.Command(client, 6600, new DData("configId", 1)).QueryLong("seed"));
				Assert.Equal("Data_Error", EmblemTests.Error(client, 6600, new DData("configId", 9)));
				Assert.Null(EmblemTests.Error(client, 6601, new DData("configId", 1, "isWin", true)));
				Assert.Null(EmblemTests.Error(client, 6601, new DData("configId", 1, "isWin", true)));
				Assert.Null(EmblemTests.Error(client, 6601, new DData("configId", 3, "isWin", true)));
				Assert.Null(EmblemTests.Error(client, 6601, new DData("configId", 2, "isWin", false)));
				Assert.Equal((1000, 1), (role.Bag.GetNum(1001), role.TaskRecord.Get((int)TaskType.ExerciseBattle)));
				// Claiming before the wins are in succeeds but gives nothing.
				Assert.Null(EmblemTests.Error(client, 6602, new DData("configId", 1)));
				Assert.Equal(0, role.Bag.GetNum(1002));
				Assert.Null(EmblemTests.Error(client, 6601, new DData("configId", 2, "isWin", true)));
				Assert.Null(EmblemTests.Error(client, 6602, new DData("configId", 1)));
				Assert.Null(EmblemTests.Error(client, 6602, new DData("configId", 1)));
				Assert.Equal((3000, 100, 3), (role.Bag.GetNum(1001), role.Bag.GetNum(1002), role.TaskRecord.Get((int)TaskType.ExerciseBattle)));

				// An end time of 1 lies in the past, so all three exercise commands answer
				// Activity_Expired.
				role.Themes.Get(6001).EndTime = 1;
				foreach (int msgId in new[] { 6600, 6601, 6602 })
				{
					Assert.Equal("Activity_Expired", EmblemTests.Error(client, msgId, new DData("configId", 1)));
				}
			}
		}
	}
}
