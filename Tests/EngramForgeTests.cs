/*
 * Drives the engram forge commands through the server: manual draws and draws with an automatic
 * keep filter, starring up, decomposing, battle levels, the custom node tree, awakening, wearing
 * and swapping, and rebuilding attribute entries. Forger builds a role past the level gate, Item
 * adds items whose three attribute entries have predictable values, and Group reads a cultivate
 * attribute group by type. Assertions read the live role, command replies and, in two tests, the
 * pushes the client recorded.
 */
using System.Collections.Generic;
using System.Linq;
using ETHotfix;
using ETModel;
using Xunit;

namespace Tests
{
	public class EngramForgeTests
	{
		public EngramForgeTests()
		{
			TestServer.Start();
		}

		/// <summary>
		/// A role with the engram forge open (level 40), its forge at level 1 (whose draws give only
		/// quality 2 items) and the bag given.
		/// </summary>
		private static Role Forger(long guid, params int[] bag)
		{
			Role role = new Role(guid, "forger" + guid, new DData());
			role.Profile.Level = 40;
			role.EngramForgeInfo.ForgeLevel = 1;
			// The bag is read as (class id, count) pairs, so it needs an even length. Forger(953)
			// passes none and starts with an empty bag.
			for (int i = 0; i < bag.Length; i += 2)
			{
				role.Bag.Add(bag[i], bag[i + 1]);
			}
			return role;
		}

		private static void Item(Role role, long iid, int classId, int star = 1, int awake = 0)
		{
			// Entry i gets attribute index i at level i (a0 0 and l0 0 up to a2 2 and l2 2), which
			// the filter and rebuild tests assert against.
			role.EngramForgeItems.New(iid.UID(), new DData("ClassId", classId, "lv", 1, "st", star, "ak", awake, "attrs", new DData("a0", 0, "l0", 0, "a1", 1, "l1", 1, "a2", 2, "l2", 2)));
		}

		private static AttrGroup Group(Role role, long type)
		{
			return role.CultivateData.Groups.GetGroup(type, false);
		}

		[Fact]
		public void Draw_SpendsTickets_GivesItems_AndALockedRoleIsRefusedByBothFamilies()
		{
			(TestClient locked, Role _) = EmblemTests.Enter(new Role(950, "apprentice", new DData()));
			using (locked)
			{
				// A role below the forge level gets Unlock_Function from both 9700 and the
				// automatic 9711.
				Assert.Equal("Unlock_Function", EmblemTests.Error(locked, 9700, new DData("n", 1)));
				Assert.Equal("Unlock_Function", EmblemTests.Error(locked, 9711, new DData("n", 1)));
			}

			(TestClient client, Role role) = EmblemTests.Enter(Forger(951, 1464, 11));
			using (client)
			{
				Assert.Equal("Data_Error", EmblemTests.Error(client, 9700, new DData("n", 3)));
				DData one = LoginTests.Command(client, 9700, new DData("n", 1));
				Assert.Equal(9802, one.QueryData("draw").QueryInt("id"));
				Assert.NotNull(role.EngramForgeItems.Get(one.QueryData("draw").QueryLong("iid")));
				// A single draw gives item 9802, which the role then holds under the reply's iid,
				// and the bonus lists item 1464 with Num −1.
				Assert.Contains(one.QueryData("bonus").QueryDataList("items"), b => b.QueryInt("ID") == 1464 && b.QueryInt("Num") == -1);
				Assert.Equal(10, LoginTests.Command(client, 9700, new DData("n", 10)).QueryDataList("draws").Count);
				// 11 − 1 − 10 = 0 of item 1464 remain, and 11 items are held. A batch of 3 was
				// refused, while 1 and 10 are accepted.
				Assert.Equal((11, 0), (role.EngramForgeItems.Values.Count(), role.Bag.GetNum(1464)));
				Assert.Equal("NotEnough_Item", EmblemTests.Error(client, 9700, new DData("n", 1)));
			}
		}

		[Fact]
		public void DrawAuto_DecomposesWhatTheFilterDoesNotKeep()
		{
			(TestClient client, Role role) = EmblemTests.Enter(Forger(952, 1464, 30));
			using (client)
			{
				// Quality 2 is under the minimum: each is decomposed into its 10 coins.
				DData round = LoginTests.Command(client, 9711, new DData("n", 10, "q", 3)).QueryData("round");
				Assert.All(round.QueryDataList("es"), e => Assert.True(e.QueryBoolean("dec")));
				// No item is kept, and 10 × 10 = 100 coins of 1465 come in. The 30 of 1464 pay for
				// exactly three ten-draws.
				Assert.Equal((0, 100), (role.EngramForgeItems.Values.Count(), role.Bag.GetNum(1465)));

				// Kept: the items with Hp (pool index 0), or with Hp or an entry of level 1 or more.
				foreach (DData args in new[] { new DData("n", 10, "fa", true, "a1", "Hp"), new DData("n", 10, "fa", true, "a1", "Hp", "fv", true, "v", 1, "rel", false) })
				{
					foreach (DData entry in LoginTests.Command(client, 9711, args).QueryData("round").QueryDataList("es"))
					{
						DData attrs = entry.QueryData("it").QueryData("db").QueryData("attrs");
						// The expected outcome is worked out per entry. Attribute 0 in entry 0
						// keeps the item under both filters, and only the second filter, the one
						// carrying "fv", also keeps an entry 0 at level 1 or more.
						bool keep = attrs.QueryInt("a0") == 0 || (args.ContainsKey("fv") && attrs.QueryInt("l0") >= 1);
						Assert.Equal(!keep, entry.QueryBoolean("dec"));
						// A kept item stays in the role under its iid, while a decomposed one is
						// gone.
						Assert.Equal(keep, role.EngramForgeItems.Get(entry.QueryData("it").QueryLong("iid")) != null);
					}
				}
			}
		}

		[Fact]
		public void UpStarAndDecompose_MergeCopies_AndGiveThemBack()
		{
			Role seed = Forger(953);
			for (long iid = 1; iid <= 4; iid++)
			{
				Item(seed, iid, 9802);
			}
			Item(seed, 5, 9803);
			Item(seed, 6, 9802);
			// Four copies of 9802, one 9803, and a sixth 9802 worn in slot 1.
			seed.EngramForgeInfo.SetEquipIid(1, 6);
			(TestClient client, Role role) = EmblemTests.Enter(seed);
			using (client)
			{
				Assert.Equal("NotEnough_Material", EmblemTests.Error(client, 9701, new DData("iid", 1, "list", new List<long> { 2 })));
				Assert.Equal("Data_Error", EmblemTests.Error(client, 9701, new DData("iid", 1, "list", new List<long> { 2, 5 })));
				Assert.Equal("Data_Error", EmblemTests.Error(client, 9701, new DData("iid", 1, "list", new List<long> { 2, 1 })));
				// One copy is too few, and a copy of another class, the target itself or a worn
				// item is each refused as material.
				Assert.Equal("Data_Error", EmblemTests.Error(client, 9701, new DData("iid", 1, "list", new List<long> { 2, 6 })));
				Assert.Null(EmblemTests.Error(client, 9701, new DData("iid", 1, "list", new List<long> { 2, 3 })));
				// Item 1 reaches star 2 and records its two consumed copies, so 6 − 2 = 4 items
				// remain. Copies 2 and 3 are then gone, so the next list is refused.
				Assert.Equal((2, 2, 4), (role.EngramForgeItems.Get(1).Star, role.EngramForgeItems.Get(1).ConsumeList.Length, role.EngramForgeItems.Values.Count()));
				Assert.Equal("Data_Error", EmblemTests.Error(client, 9701, new DData("iid", 1, "list", new List<long> { 4, 2, 3 })));

				// A starred item gives its first form and both copies back; a batch with an orange
				// star-1 item or a worn one changes nothing.
				Assert.Equal("Data_Error", EmblemTests.Error(client, 9702, new DData("list", new List<long> { 4, 5 })));
				Assert.Equal("Data_Error", EmblemTests.Error(client, 9702, new DData("iid", 6)));
				List<DData> back = LoginTests.Command(client, 9702, new DData("ids", new List<long> { 1, 4 })).QueryData("bonus").QueryDataList("items");
				// Three 9802 and 10 coins of 1465 come back for items 1 and 4, leaving 4 − 2 + 3 =
				// 5 items, all at star 1.
				Assert.Equal((3, 10), (back.Count(b => b.QueryInt("ID") == 9802), role.Bag.GetNum(1465)));
				Assert.Equal(5, role.EngramForgeItems.Values.Count());
				Assert.All(role.EngramForgeItems.Values, i => Assert.Equal(1, i.Star));
			}
		}

		[Fact]
		public void BattleLevel_PaysGoldAndCoinsOrStarMaterial()
		{
			(TestClient client, Role role) = EmblemTests.Enter(Forger(954, 1001, 1500, 1465, 10, 1466, 5));
			using (client)
			{
				Assert.Null(EmblemTests.Error(client, 9703, new DData()));
				// The first level pushes message 11 with value 50, the group type that Group(role,
				// 50) reads below.
				Assert.Contains(client.Pushes, p => p.MsgId == 11 && DData.FromProtoBytes(p.Data).QueryLong("value") == 50);
				Assert.Null(EmblemTests.Error(client, 9703, new DData()));
				EngramForgeInfo info = role.EngramForgeInfo;
				// Two levels reach level 2, star 1, use up all 10 coins and 5 of item 1466, and
				// give 3 of item 1467. The remaining gold cannot pay for a third level.
				Assert.Equal((2, 1, 0, 0, 3), (info.BattleLevel, info.BattleStar, role.Bag.GetNum(1465), role.Bag.GetNum(1466), role.Bag.GetNum(1467)));
				Assert.Equal(20, Group(role, 50).Get("HeroAtk").int_value);
				Assert.Equal("NotEnough_Gold", EmblemTests.Error(client, 9703, new DData()));
			}
		}

		[Fact]
		public void CustomTree_OpensNodesByTheirUnlockType_FillsUp_AndResetsForDiamonds()
		{
			(TestClient client, Role role) = EmblemTests.Enter(Forger(955, 1467, 14, 1002, 500));
			using (client)
			{
				EngramForgeInfo info = role.EngramForgeInfo;
				Assert.Equal("Data_Error", EmblemTests.Error(client, 9704, new DData("id", 1)));
				// Node 3 needs node 2 at its top level (type 1), node 4 a top node 3 and 4 cores spent (type 2).
				Assert.Equal("Data_Error", EmblemTests.Error(client, 9704, new DData("id", 3)));
				// The request with "cfg" 2 succeeds, after which the same node through "id" is
				// refused.
				Assert.Null(EmblemTests.Error(client, 9704, new DData("cfg", 2)));
				Assert.Equal("Data_Error", EmblemTests.Error(client, 9704, new DData("id", 2)));
				Assert.Null(EmblemTests.Error(client, 9704, new DData("no", 3)));
				Assert.Equal("Data_Error", EmblemTests.Error(client, 9704, new DData("id", 4)));
				// At this point group 52 shows HeroHp 1 and HeroAtk 2.
				Assert.Equal((1, 2), (Group(role, 52).Get("HeroHp").int_value, Group(role, 52).Get("HeroAtk").int_value));

				// The rest: node 3 to 5 (8 cores), node 4 (1), then node 5 gets the last 2.
				Assert.Null(EmblemTests.Error(client, 9712, new DData()));
				// The fill leaves nodes 3, 4 and 5 at levels 5, 1 and 2 and no cores, so a second
				// fill is refused.
				Assert.Equal((5, 1, 2, 0), (info.GetCustomLevel(3), info.GetCustomLevel(4), info.GetCustomLevel(5), role.Bag.GetNum(1467)));
				Assert.Equal("NotEnough_Item", EmblemTests.Error(client, 9712, new DData()));

				info.SetEquipIid(1, 77);
				// The reset refunds one entry of 14 cores, all that went into the tree. It also
				// clears the item set in slot 1 just before.
				Assert.Equal(14, LoginTests.Command(client, 9705, new DData()).QueryData("bonus").QueryDataList("items").Single().QueryInt("Num"));
				// The reset empties the node levels and spends all 500 diamonds. With nothing
				// invested it is refused, and after a new node it lacks diamonds.
				Assert.Equal((0, 0L, 0, 14), (info.GetCustomLevel(3), info.GetEquipIid(1), role.Bag.GetNum(1002), role.Bag.GetNum(1467)));
				Assert.Equal("Data_Error", EmblemTests.Error(client, 9705, new DData()));
				Assert.Null(EmblemTests.Error(client, 9704, new DData("id", 2)));
				Assert.Equal("NotEnough_Diamond", EmblemTests.Error(client, 9705, new DData()));
			}
		}

		[Fact]
		public void Awaken_TakesRedAndFiveStarOrangeItems_OneMoreEachTime()
		{
			Role seed = Forger(956);
			Item(seed, 1, 9805, 5);
			Item(seed, 2, 9804);
			Item(seed, 3, 9803, 5);
			Item(seed, 4, 9803, 4);
			Item(seed, 5, 9804);
			Item(seed, 6, 9807, 5);
			// Items 1 and 7 are 9805 at star 5 and 4, items 2 and 5 are 9804 at star 1, items 3
			// and 6 are at star 5, and item 4 is 9803 at star 4.
			Item(seed, 7, 9805, 4);
			(TestClient client, Role role) = EmblemTests.Enter(seed);
			using (client)
			{
				// A star-4 target is refused. Two reds where one is asked give NotEnough_Material,
				// and a star-4 orange or a 9803 in the red list is refused.
				Assert.Equal("Data_Error", EmblemTests.Error(client, 9706, new DData("iid", 7, "redList", new List<long> { 2 }, "orangeList", new List<long> { 3 })));
				Assert.Equal("NotEnough_Material", EmblemTests.Error(client, 9706, new DData("iid", 1, "redList", new List<long> { 2, 5 }, "orangeList", new List<long> { 3 })));
				Assert.Equal("Data_Error", EmblemTests.Error(client, 9706, new DData("iid", 1, "redList", new List<long> { 2 }, "orangeList", new List<long> { 4 })));
				Assert.Equal("Data_Error", EmblemTests.Error(client, 9706, new DData("iid", 1, "redList", new List<long> { 3 }, "orangeList", new List<long> { 3 })));
				Assert.Null(EmblemTests.Error(client, 9706, new DData("iid", 1, "redList", new List<long> { 2 }, "orangeList", new List<long> { 3 })));
				// The first awaken uses one of each kind, so 7 − 2 = 5 items remain.
				Assert.Equal((1, 5), (role.EngramForgeItems.Get(1).Awake, role.EngramForgeItems.Values.Count()));
				// One of each no longer suffices for the second awaken.
				Assert.Equal("NotEnough_Material", EmblemTests.Error(client, 9706, new DData("iid", 1, "redList", new List<long> { 5 }, "orangeList", new List<long> { 6 })));
			}
		}

		[Fact]
		public void Equip_WearsInOpenSlots_OneOfAClass_ChildOnAFiveQualityMain_AndSwaps()
		{
			Role seed = Forger(957);
			Item(seed, 1, 9805, 5);
			Item(seed, 2, 9803);
			Item(seed, 3, 9807);
			Item(seed, 4, 9803);
			seed.EngramForgeInfo.SetCustomLevel(2, 1);
			(TestClient client, Role role) = EmblemTests.Enter(seed);
			using (client)
			{
				EngramForgeInfo info = role.EngramForgeInfo;
				// Slot 3 is refused while slots 1 and 2 accept items. Item 1 in slot 1 sets HeroHp
				// 500 in group 51.
				Assert.Equal("Data_Error", EmblemTests.Error(client, 9707, new DData("no", 3, "equip", true, "iid", 1)));
				Assert.Null(EmblemTests.Error(client, 9707, new DData("no", 1, "equip", true, "iid", 1)));
				Assert.Equal(500, Group(role, 51).Get("HeroHp").int_value);
				Assert.Null(EmblemTests.Error(client, 9707, new DData("no", 2, "equip", true, "iid", 2)));
				// Item 4 shares item 2's class and item 2 is already worn, so item 4 is refused.
				Assert.Equal("Data_Error", EmblemTests.Error(client, 9707, new DData("no", 1, "equip", true, "iid", 4)));

				// Slot 2's main and item 4 cannot take a child, but item 3 becomes the child on
				// slot 1.
				Assert.Equal("Data_Error", EmblemTests.Error(client, 9708, new DData("no", 2, "equip", true, "iid", 3)));
				Assert.Equal("Data_Error", EmblemTests.Error(client, 9708, new DData("no", 1, "equip", true, "iid", 4)));
				// Clearing the pushes lets the check below see only what the next command sent.
				client.Pushes.Clear();
				Assert.Null(EmblemTests.Error(client, 9708, new DData("no", 1, "equip", true, "iid", 3)));
				Assert.Equal(3L, info.GetEquipChildIid(1));
				Assert.Contains(client.Pushes, p => p.MsgId == Extra2Client.AttrCultivate && DData.FromProtoBytes(p.Data).QueryLong("value") == (long)AttrCultivate.EngramForgeItemAttr);

				Assert.Equal("Data_Error", EmblemTests.Error(client, 9713, new DData("slot", 3, "toSlot", 1)));
				Assert.Null(EmblemTests.Error(client, 9713, new DData("slot", 1, "toSlot", 2)));
				// Swapping carries the child with its main: slot 2 holds item 1 with child 3, and
				// slot 1 holds item 2 with none.
				Assert.Equal((2L, 1L, 3L, 0L), (info.GetEquipIid(1), info.GetEquipIid(2), info.GetEquipChildIid(2), info.GetEquipChildIid(1)));

				Assert.Null(EmblemTests.Error(client, 9707, new DData("no", 2, "equip", false)));
				// With item 1 off slot 2, only item 2 counts, so HeroHp drops to 100.
				Assert.Equal(100, Group(role, 51).Get("HeroHp").int_value);
				// A team without EngramMutex (2, PVP) wears the common set, which group 51 reads.
				Assert.Null(EmblemTests.Error(client, 9707, new DData("no", 2, "equip", true, "iid", 1, "teamNo", 2)));
				Assert.Equal(600, Group(role, 51).Get("HeroHp").int_value);
			}
		}

		[Fact]
		public void Rebuild_KeepsTheLockedEntries_CostsMoreForEach_AndIsSavedOrDropped()
		{
			Role seed = Forger(958, 1468, 4000);
			Item(seed, 1, 9805, 5);
			Item(seed, 2, 9804);
			(TestClient client, Role role) = EmblemTests.Enter(seed);
			using (client)
			{
				EngramForgeItemEns item = role.EngramForgeItems.Get(1);
				Assert.Equal("Data_Error", EmblemTests.Error(client, 9709, new DData("iid", 2)));
				Assert.Equal("Data_Error", EmblemTests.Error(client, 9709, new DData("iid", 1, "locks", new List<int> { 0, 1, 2 })));
				Assert.Equal("Data_Error", EmblemTests.Error(client, 9709, new DData("iid", 1, "locks", new List<int> { 1, 1 })));
				// Item 2 cannot be rebuilt, all three entries cannot be locked, a lock cannot
				// repeat, and there is nothing to save yet.
				Assert.Equal("Data_Error", EmblemTests.Error(client, 9710, new DData("iid", 1, "save", true)));

				DData preview = LoginTests.Command(client, 9709, new DData("iid", 1, "locks", new List<int> { 0, 2 })).QueryData("attrs");
				Assert.Equal(item.RebuildAttrs.ToString(), preview.ToString());
				// The rebuild with two locks costs 4000 − 1000 = 3000 of item 1468.
				Assert.Equal(1000, role.Bag.GetNum(1468));
				// Locked entries 0 and 2 keep their values, k0 is set and k1 is not.
				Assert.Equal((0, 0, 2, 2, true, false), (item.RebuildAttrs.QueryInt("a0"), item.RebuildAttrs.QueryInt("l0"), item.RebuildAttrs.QueryInt("a2"), item.RebuildAttrs.QueryInt("l2"), item.RebuildAttrs.QueryBoolean("k0"), item.RebuildAttrs.QueryBoolean("k1")));
				// Dropping answers the unchanged attrs, with a1 still 1, and clears the pending
				// rebuild.
				Assert.Equal(1, LoginTests.Command(client, 9710, new DData("iid", 1, "save", false)).QueryData("attrs").QueryInt("a1"));
				Assert.Null(item.RebuildAttrs);

				Assert.Null(EmblemTests.Error(client, 9709, new DData("iid", 1)));
				DData rebuilt = item.RebuildAttrs;
				// An unlocked rebuild goes through on the last 1000, leaving too little for
				// another.
				Assert.Equal("NotEnough_Item", EmblemTests.Error(client, 9709, new DData("iid", 1)));
				Assert.Null(EmblemTests.Error(client, 9710, new DData("iid", 1, "save", true)));
				Assert.Equal(rebuilt.QueryInt("a1"), item.Attrs.QueryInt("a1"));
				// Saving copies the rebuilt values into Attrs without the lock markers.
				Assert.False(item.Attrs.ContainsKey("k0"));
			}
		}
	}
}
