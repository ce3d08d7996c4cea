/*
 * Checks the config categories. It covers which categories load for an app role, how rows read
 * cells, array and bonus columns, and the lookup tables built by the throne, equip, engram forge
 * and custom node categories. Most asserts read the loaded Instance. Category builds a separate
 * category from given rows for edge cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ETHotfix;
using ETModel;
using Xunit;

namespace Tests
{
	public class ConfigTests
	{
		public ConfigTests()
		{
			TestServer.Start();
		}

		/// <summary>
		/// A category of these rows; the loaded one stays the Instance the server uses.
		/// </summary>
		private static T Category<T>(params DData[] rows) where T : ACategory, new()
		{
			// The Instance is read before init and written back in finally, so the server's loaded
			// category stays in place even when init throws, as it does for duplicate rows.
			System.Reflection.FieldInfo instance = typeof(T).GetField("Instance");
			object loaded = instance?.GetValue(null);
			T category = new T();
			try
			{
				category.BeginInit(rows);
				category.EndInit();
			}
			finally
			{
				instance?.SetValue(null, loaded);
			}
			return category;
		}

		[Fact]
		public void Loader_LoadsOnlyCategoriesWhoseFlagsFitTheRole()
		{
			Assert.True(ConfigComponent.Fits(typeof(ThroneLevelConfigCategory), AppType.GameServer));
			Assert.True(ConfigComponent.Fits(typeof(ThroneLevelConfigCategory), AppType.Battle));
			Assert.False(ConfigComponent.Fits(typeof(ThroneLevelConfigCategory), AppType.Login));
			Assert.False(ConfigComponent.Fits(typeof(PlayShopConfigCategory), AppType.All));
			// A path with no file gives an empty row list instead of an error.
			Assert.Empty(ConfigComponent.ReadRows("Nowhere/NoSuchConfig"));
			Assert.Equal(6, ThroneLevelConfigCategory.Instance.Count);
		}

		[Fact]
		public void Rows_ReadTheirCellsOnFirstUseOnly()
		{
			DData cells = new DData("Id", 1, "Piston", 4);
			// The row reads its cells on first use. The change made before the first read shows
			// (5), and the later change does not (still 5).
			EnginePistonConfig row = Category<EnginePistonConfigCategory>(cells).Get(1);
			cells.SetInt("Piston", 5);
			Assert.Equal(5, row.Piston);
			cells.SetInt("Piston", 6);
			Assert.Equal(5, row.Piston);
		}

		[Fact]
		public void ArrayCells_SplitOneCellOnCommas()
		{
			Assert.Equal(new[] { 200, 40, 20 }, EngramForgeItemAttrConfigCategory.Instance.GetConfig(3, 2).BaseAttr);
			Assert.Equal(new Fix64[] { 1, 2, 3 }, EngramForgeEntryConfigCategory.Instance.Get(1).Crit);
			// An empty cell yields an empty array, not null.
			EngramForgeItemAttrConfig empty = Category<EngramForgeItemAttrConfigCategory>(new DData("Id", 1, "Quality", 1, "Level", 1, "BaseAttr", "")).Get(1);
			Assert.Empty(empty.BaseAttr);
		}

		[Fact]
		public void BonusColumns_BecomeRewards_OnlyForBonusRows()
		{
			BonusInfo emblem = EmblemShopConfigCategory.Instance.Get(1).GetBonusInfos().Single();
			Assert.Equal((ItemType.Emblem, 4001, 1), (emblem.Type, emblem.ClassId, emblem.Amount));
			List<BonusInfo> gift = EngramForgeGiftConfigCategory.Instance.Get(2).GetBonusInfos();
			Assert.Equal(new[] { 1002, 9701, 9702 }, gift.Select(b => b.ClassId));
			Assert.Equal(new[] { 300, 30, 1 }, gift.Select(b => b.Amount));
			Assert.All(gift, b => Assert.Equal(ItemType.Material, b.Type));
			// Row 301 is not a bonus row, so it yields no rewards.
			Assert.Empty(ThroneLevelConfigCategory.Instance.Get(301).GetBonusInfos());
		}

		[Fact]
		public void ThroneLevel_IndexesLevelsPerQualityByPosition()
		{
			ThroneLevelConfigCategory levels = ThroneLevelConfigCategory.Instance;
			Assert.Equal(402, levels.GetConfig(4, 2).Id);
			Assert.Equal(Fix64.New(1.5f), levels.GetConfig(3, 3).DamageReduce);
			Assert.Null(levels.GetConfig(3, 4));
			Assert.Null(levels.GetConfig(9, 1));
			// Position 0 throws, while a position past the last level or an unknown quality
			// answers null.
			Assert.Throws<ArgumentOutOfRangeException>(() => levels.GetConfig(3, 0));
			Assert.Equal(3, levels.GetMaxLevel(4));
			Assert.Equal(0, levels.GetMaxLevel(9));
			Assert.Equal(401, levels.GetConfigByThrone(5002, 1).Id);
		}

		[Fact]
		public void ThroneStar_GroupsStarsPerQuality()
		{
			ThroneStarConfigCategory stars = ThroneStarConfigCategory.Instance;
			Assert.Equal(302, stars.GetConfig(3, 2).Id);
			Assert.Null(stars.GetConfig(3, -1));
			Assert.Null(stars.GetConfig(3, 4));
			Assert.Equal((3, 3, 4), (stars.GetMaxSlot(3), stars.GetMaxStar(3), stars.GetMaxSkillLv(3)));
			Assert.Equal(20, stars.GetComposeNum(4));
			Assert.Equal(40, stars.GetStarChipNum(4, 3));
			Assert.Equal(2, stars.GetSlotUnlockStar(3, 1));
			Assert.Equal(3, stars.GetSlotUnlockStar(3, 7));
			Assert.Equal(0, stars.GetSlotUnlockStar(9, 0));
			// A single row at star 0 with slot 2 gives a max slot of 3.
			ThroneStarConfigCategory single = Category<ThroneStarConfigCategory>(new DData("Id", 1, "Quality", 1, "Star", 0, "Slot", 2));
			Assert.Equal(3, single.GetMaxSlot(1));
		}

		[Fact]
		public void EquipDrop_PicksAQualityByRateWithinTheChapter()
		{
			EquipDropConfigCategory drops = EquipDropConfigCategory.Instance;
			Assert.Equal(Quality.Purple, drops.GetDropQualityConfig(2));
			// Over 400 draws for chapter 1, green must come up 240 to 320 times (60 to 80
			// percent), and every draw must be green or blue. The range leaves room for chance.
			List<Quality> picks = Enumerable.Range(0, 400).Select(_ => drops.GetDropQualityConfig(1)).ToList();
			Assert.InRange(picks.Count(q => q == Quality.Green), 240, 320);
			Assert.Equal(400, picks.Count(q => q == Quality.Green || q == Quality.Blue));
			// An unknown chapter throws from the pick, while GetDropConfigs answers null for it.
			Assert.Throws<Exception>(() => drops.GetDropQualityConfig(9));
			Assert.Null(drops.GetDropConfigs(9));
			Assert.Equal(2, drops.GetDropConfigs(1).Count);
		}

		[Fact]
		public void EquipAwake_KeepsTheHighestLevelPerStar()
		{
			EquipAwakeConfigCategory awake = EquipAwakeConfigCategory.Instance;
			Assert.Equal(2, awake.m_AwakeLimit[3]);
			Assert.Equal(3, awake.m_AwakeLimit[5]);
			Assert.Equal((3, 3), (awake.MinStar, awake.MaxAwake));
			// With no rows at all, MinStar keeps its starting value of int.MaxValue.
			Assert.Equal(int.MaxValue, Category<EquipAwakeConfigCategory>().MinStar);
		}

		[Fact]
		public void EngramForgeItemAttr_IndexesByQualityThenLevel()
		{
			EngramForgeItemAttrConfigCategory attrs = EngramForgeItemAttrConfigCategory.Instance;
			Assert.Equal(402, attrs.GetConfig(4, 2).Id);
			Assert.Null(attrs.GetConfig(4, 9));
			Assert.Null(attrs.GetConfig(9, 1));
			Assert.Equal(5, attrs.GetMaxLevel(3));
			Assert.Null(attrs.GetConfigs(9));
			// Two rows with the same quality and level make init throw ArgumentException.
			Assert.Throws<ArgumentException>(() => Category<EngramForgeItemAttrConfigCategory>(
				new DData("Id", 1, "Quality", 1, "Level", 1), new DData("Id", 2, "Quality", 1, "Level", 1)));
		}

		[Fact]
		public void Throne_IsDisabledByItsFlagOrTheItemOpenTable()
		{
			Assert.False(ThroneConfigCategory.Instance.Get(5001).IsDisable());
			Assert.True(ThroneConfigCategory.Instance.Get(5003).IsDisable());
			Assert.Equal(UnitJob.Mage, ThroneConfigCategory.Instance.Get(5002).Job);
			Assert.Equal(30, ThroneConfigCategory.Instance.Get(5002).DItemNum);
		}

		[Fact]
		public void EngramForgeCustom_FindsNodesBySlotAndPoint()
		{
			EngramForgeCustomConfigCategory nodes = EngramForgeCustomConfigCategory.Instance;
			Assert.Equal(3, nodes.GetArrange());
			Assert.Equal(new[] { 3, 4 }, nodes.GetNodes(2).Select(n => n.Id));
			Assert.Null(nodes.GetNodes(4));
			Assert.Equal(3, nodes.GetSlotIndex(nodes.Get(4)));
			Assert.Equal(0, nodes.GetSlotIndex(nodes.Get(3)));
			Assert.Null(nodes.GetSlotNode(5));
			Assert.Equal(3, nodes.GetPointNode(3).Id);
			Assert.Null(nodes.GetPointNode(9));
			Assert.Null(nodes.GetPointNode(0));
		}

		[Fact]
		public void EngramForgeCustom_ChecksPointsAgainstTheRolesLevels()
		{
			EngramForgeCustomConfigCategory nodes = EngramForgeCustomConfigCategory.Instance;
			// A fresh role's forge info: point 1 counts as active, point 3 does not.
			EngramForgeInfo info = new Role(1, "acc", new DData()).EngramForgeInfo;
			Assert.True(nodes.IsPointActive(info, 1));
			Assert.False(nodes.CheckPointsActive(info, new[] { 1, 3 }));
			Assert.True(nodes.CheckPointsActive(info, new int[0]));
			Assert.True(nodes.CheckAnyPointMaxLevel(info, null));
			info.SetCustomLevel(3, 5);
			info.SetCustomLevel(4, 1);
			Assert.True(nodes.CheckPointsMaxLevel(info, new[] { 3, 4 }));
			Assert.True(nodes.IsSlotActive(info, 3));
			// The expected count pairs point 3's level 5 with 2 and point 4's level 1 with 1.
			Assert.Equal(5 * 2 + 1 * 1, nodes.GetUsedCoreCount(info));
			Assert.Equal(new[] { 5, 10 }, nodes.Get(3).GetAttrInfos(7).Select(a => a.Value.int_value));
		}
	}
}
