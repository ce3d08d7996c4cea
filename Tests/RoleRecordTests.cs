using System.Collections.Generic;
using ETModel;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The role records (IRoleObject) and the packers that keep their numbered slots.
	/// </summary>
	public class RoleRecordTests
	{
		private static Role NewRole()
		{
			return new Role(1, "acc", new DData());
		}

		[Fact]
		public void Slots_KeepTheirWidth_StopAtTheirLargestValue_AndLeaveNeighboursAlone()
		{
			Role role = NewRole();
			EngramForgeInfo forge = role.EngramForgeInfo;
			// Slot 21 is given 9 but stores 7, its largest value. Slots 20 and 22 keep theirs.
			forge.SetCustomLevel(20, 7);
			forge.SetCustomLevel(21, 9);
			forge.SetCustomLevel(22, 5);
			Assert.Equal(7, forge.GetCustomLevel(20));
			Assert.Equal(7, forge.GetCustomLevel(21));
			Assert.Equal(5, forge.GetCustomLevel(22));
			Assert.Equal(0, forge.GetCustomLevel(23));

			DiceMapInfo dice = role.DiceMapInfo;
			dice.SetAchieveRecord(4, 255);
			// 256 + 17 stops at 255 instead of wrapping round to 17.
			dice.SetAchieveRecord(3, 256 + 17);
			dice.SetAchieveRecord(5, 1);
			Assert.Equal(255, dice.GetAchieveRecord(4));
			Assert.Equal(255, dice.GetAchieveRecord(3));
			Assert.Equal(1, dice.GetAchieveRecord(5));
		}

		[Fact]
		public void SlotsBelowOne_ReadZero_AndIgnoreWrites()
		{
			DiceMapInfo dice = NewRole().DiceMapInfo;
			// Ids 700 and 699 fall below the first slot. Writes to them are dropped and nothing is
			// stored under "0a".
			dice.AddBuffTimes(700, 3, false);
			dice.AddBuffTimes(699, 3, false);
			Assert.Equal(0, dice.GetBuffTimes(700, false));
			Assert.Equal(0, dice.GetBuffTimes(701, false));
			Assert.Null(dice.DB.QueryData("0a"));
		}

		[Fact]
		public void BitFlagValue32_SetsChecksAndResetsWholeWordsUpToTheGivenFlag()
		{
			DrawInfo draw = NewRole().DrawInfo;
			draw.SetShapeBoxFlag(1);
			draw.SetShapeBoxFlag(32);
			draw.SetShapeBoxFlag(33);
			draw.SetRemnantBoxFlag(1);
			Assert.True(draw.CheckShapeBoxFlag(32));
			Assert.False(draw.CheckShapeBoxFlag(2));

			// Clearing resets only the first 32-flag word, so flag 33 and the remnant flags stay
			// set.
			draw.ClearShapeBoxFlag();
			Assert.False(draw.CheckShapeBoxFlag(1));
			Assert.False(draw.CheckShapeBoxFlag(32));
			Assert.True(draw.CheckShapeBoxFlag(33));
			Assert.True(draw.CheckRemnantBoxFlag(1));

			EngineTalentInfo talent = NewRole().EngineTalentInfo;
			talent.SetEngineTalentBonus(2);
			talent.SetEngineTalentBonus(64);
			talent.SetEngineTalentBonus(65);
			talent.SetEngineTalentBonus(65, false);
			talent.SetEngineTalentBonus(66);
			// Words 1 to 32 and 33 to 64 hold flags up to 40, so 2 and 64 clear. 66 lies in the
			// third word and stays.
			talent.ResetEngineTalentBonus(40);
			Assert.False(talent.CheckEngineTalentBonus(2));
			Assert.False(talent.CheckEngineTalentBonus(64));
			Assert.False(talent.CheckEngineTalentBonus(65));
			Assert.True(talent.CheckEngineTalentBonus(66));
		}

		[Fact]
		public void BitFlagValue_SetsAndChecks_64FlagsAWord()
		{
			DailyRecordData record = NewRole().DailyRecord;
			record.SetStatus(3);
			record.SetStatus(64);
			record.SetStatus(65);
			record.SetStatus(3, false);
			Assert.False(record.CheckStatus(3));
			Assert.True(record.CheckStatus(64));
			Assert.True(record.CheckStatus(65));
			Assert.False(record.CheckStatus(66));
			// Flags 3 and 64 share the first 64-flag word and 65 starts a second, so "0f" holds 2
			// entries.
			Assert.Equal(2, record.DB.QueryData("0f").Count);
		}

		[Fact]
		public void FragmentValue_GetSetAddSubClear()
		{
			Role role = NewRole();
			DailyData daily = role.Daily;
			daily.AddEmall(3);
			daily.AddEmall(3);
			Assert.Equal(2, daily.GetEmall(3));
			// Subtracting 5 from 2 stops at 0.
			daily.SubEmall(3, 5);
			Assert.Equal(0, daily.GetEmall(3));
			daily.SetEmall(4, 30);
			// 30 + 2 stops at 31.
			daily.AddEmall(4, 2);
			Assert.Equal(31, daily.GetEmall(4));

			EngramForgeInfo forge = role.EngramForgeInfo;
			// AddCustomLevel returns the new value.
			Assert.Equal(2, forge.AddCustomLevel(1, 2));
			forge.SetCustomLevel(2, 3);
			forge.SetCustomLevel(3, 4);
			// Levels 1 and 2 are cleared, and level 3 keeps its value.
			forge.ResetCustomLevels(2);
			Assert.Equal(0, forge.GetCustomLevel(1));
			Assert.Equal(0, forge.GetCustomLevel(2));
			Assert.Equal(4, forge.GetCustomLevel(3));
		}

		[Fact]
		public void FragmentValue32_GetSetAddSubClear()
		{
			DiceMapInfo dice = NewRole().DiceMapInfo;
			dice.AddBuffTimes(701, 2, true);
			// Match and non-match buff times are counted apart. Each Sub removes one and stops at
			// 0.
			dice.AddBuffTimes(701, 5, false);
			dice.SubBuffTimes(701, true);
			Assert.Equal(1, dice.GetBuffTimes(701, true));
			dice.SubBuffTimes(701, true);
			dice.SubBuffTimes(701, true);
			Assert.Equal(0, dice.GetBuffTimes(701, true));

			dice.AddBuffTimes(702, 4, true);
			// Only the match counts are cleared.
			dice.ClearMatchBuffTimes();
			Assert.Equal(0, dice.GetBuffTimes(702, true));
			Assert.Equal(5, dice.GetBuffTimes(701, false));
		}

		[Fact]
		public void BoundRecord_LivesInTheDomainAndMarksItDirty_DetachedOneStandsAlone()
		{
			Role role = NewRole();
			EngineTalentInfo talent = role.EngineTalentInfo;
			// A bound record works on the role's own data node, so its writes mark the role dirty.
			Assert.Same(talent.DB, role.DB.QueryData("enginetalent"));
			Assert.Same(role, talent.Domain);

			role.ClearDirty();
			Assert.Equal(0, talent.GetLevel(1));
			Assert.False(role.IsDirty);
			talent.AddLevel(1);
			Assert.True(role.IsDirty);

			role.ClearDirty();
			// A record built on the same node writes into it (talent reads 4) but has no domain,
			// so the role stays clean.
			EngineTalentInfo detached = new EngineTalentInfo(talent.DB);
			detached.SetLevel(2, 4);
			Assert.Null(detached.Domain);
			Assert.False(role.IsDirty);
			Assert.Equal(1, detached.GetLevel(1));
			Assert.Equal(4, talent.GetLevel(2));
		}

		[Fact]
		public void RecordValues_SurviveTheJsonRoundTrip()
		{
			Role role = NewRole();
			EngramForgeInfo forge = role.EngramForgeInfo;
			forge.SetCustomLevel(21, 6);
			forge.SetEquipIid(TeamType.None, 2, 1L << 40);
			forge.AddRedDrawTimes(5, 3);
			DailyData daily = role.Daily;
			daily.ShareDrawRecords = new List<string> { "a", "b" };
			daily.SetRankWorship(2);
			DiceMapInfo dice = role.DiceMapInfo;
			dice.SetAchieveRecord(4, 200);
			dice.ShopList = new List<int> { 7, 8 };
			DrawInfo draw = role.DrawInfo;
			draw.DrawWishs = new DData("3", new[] { 11, 12 });
			ExploreInfo explore = role.ExploreInfo;
			explore.BalanceTime = 1L << 41;

			// The reload goes through the JSON text of the role data, so 64-bit values such as 1
			// << 40 must survive it.
			Role loaded = new Role(1, "acc", new DData(role.DB.ToString()));
			forge = loaded.EngramForgeInfo;
			daily = loaded.Daily;
			dice = loaded.DiceMapInfo;
			draw = loaded.DrawInfo;
			explore = loaded.ExploreInfo;

			Assert.Equal(6, forge.GetCustomLevel(21));
			Assert.Equal(2, forge.GetEquipSlot(1L << 40));
			Assert.Equal(3, forge.GetRedDrawTimes(5));
			Assert.Equal(new List<string> { "a", "b" }, daily.ShareDrawRecords);
			Assert.True(daily.IsRankWorshiped(2));
			Assert.Equal(200, dice.GetAchieveRecord(4));
			Assert.Equal(new List<int> { 7, 8 }, dice.ShopList);
			Assert.Equal(new[] { 11, 12 }, draw.GetRaceWishs(3));
			// A race with no wishes reads null.
			Assert.Null(draw.GetRaceWishs(4));
			Assert.Equal(1L << 41, explore.BalanceTime);
		}
	}
}
