/*
 * Holds a role's dice-board state in the "dice" record: level, experience, board position,
 * purchases, shop lists and event data. A second group of fields covers match play, including
 * guid, map, bonuses, position and type. Buff counters, shop sale bits and achievement records
 * live in four static packed helpers, each under its own short key. Match buff counts are kept
 * apart from normal ones, so ClearMatchBuffTimes can wipe them without touching the board buffs.
 */
using System.Collections.Generic;

namespace ETModel
{
	public class DiceMapInfo : IRoleObject
	{
		private static readonly FragmentValue32 s_BuffTimes = new FragmentValue32("0a", 8);
		private static readonly BitFlagValue32 s_ShopSaled = new BitFlagValue32("0b", 1);
		private static readonly FragmentValue32 s_AchieveRecord = new FragmentValue32("0c", 8);
		private static readonly FragmentValue32 s_MatchBuffTimes = new FragmentValue32("0d", 8);

		// 以下属性不再放在DB中，用内存保存即可
		public DData MatchTempData;

		public override string DataKey
		{
			get { return "dice"; }
		}

		public DiceMapInfo(DDomain domain, DData db) : base(domain, db, true, true) { }

		/// <summary>
		/// Level, PosIndex and MatchPosIndex default to 1 rather than 0 when unset, so a fresh
		/// board reads as level 1 at position 1.
		/// </summary>
		public int Level
		{
			get { return GetInt("p1", 1); }
			set { SetInt("p1", value); }
		}
		public int Exp
		{
			get { return GetInt("p2", 0); }
			set { SetInt("p2", value); }
		}
		public int PosIndex
		{
			get { return GetInt("p3", 1); }
			set { SetInt("p3", value); }
		}
		public int DiceBuyTimes
		{
			get { return GetInt("p4", 0); }
			set { SetInt("p4", value); }
		}

		public DData EventLevelData
		{
			get { return GetData("p5"); }
			set { SetData("p5", value); }
		}

		public DData EventStopData
		{
			get { return GetData("p6"); }
			set { SetData("p6", value); }
		}

		public List<int> ShopList
		{
			get { return GetIntList("p7"); }
			set { Set("p7", value); }
		}

		public List<int> ScoreShopList
		{
			get { return GetIntList("p8"); }
			set { Set("p8", value); }
		}

		public int PvpEventTeam1
		{
			get { return GetInt("p9", 0); }
			set { SetInt("p9", value); }
		}

		public int PvpEventTeam2
		{
			get { return GetInt("p10", 0); }
			set { SetInt("p10", value); }
		}

		public int BalanceTime
		{
			get { return GetInt("p11", 0); }
			set { SetInt("p11", value); }
		}

		public bool AutoMove
		{
			get { return GetBoolean("p12", false); }
			set { SetBoolean("p12", value); }
		}

		public DData EventOccupationData
		{
			get { return GetData("p13"); }
			set { SetData("p13", value); }
		}

		public DData MatchTimes
		{
			get { return GetData("p14"); }
			set { SetData("p14", value); }
		}

		public string MatchGuid
		{
			get { return GetString("p15", null); }
			set { SetString("p15", value); }
		}

		public DData MatchMapData
		{
			get { return GetData("p16"); }
			set { SetData("p16", value); }
		}

		public DData MatchMapBonus
		{
			get { return GetData("p17"); }
			set { SetData("p17", value); }
		}

		public int MatchPosIndex
		{
			get { return GetInt("p18", 1); }
			set { SetInt("p18", value); }
		}

		public bool InMatchMap
		{
			get { return GetBoolean("p19", false); }
			set { SetBoolean("p19", value); }
		}

		public bool MatchReturn
		{
			get { return GetBoolean("p20", false); }
			set { SetBoolean("p20", value); }
		}

		public bool Arrested
		{
			get { return GetBoolean("p21", false); }
			set { SetBoolean("p21", value); }
		}

		public DData GuardenBonus
		{
			get { return GetData("p23"); }
			set { SetData("p23", value); }
		}

		public List<string> ArrestedList
		{
			get { return GetStringList("p24"); }
			set { Set("p24", value); }
		}

		public List<string> EnemyList
		{
			get { return GetStringList("p25"); }
			set { Set("p25", value); }
		}

		public int MatchBrokenScore
		{
			get { return GetInt("p26", 0); }
			set { SetInt("p26", value); }
		}

		public int MatchType
		{
			get { return GetInt("p27", 0); }
			set { SetInt("p27", value); }
		}

		public DData MatchCostMapBonus
		{
			get { return GetData("p28"); }
			set { SetData("p28", value); }
		}

		public bool Flawless
		{
			get { return GetBoolean("p29", false); }
			set { SetBoolean("p29", value); }
		}

		/// <summary>
		/// Buff type ids are shifted down by 700 before indexing, so type 703 lands on index 3;
		/// isMatch picks the match table or the normal table, and the two never share counts.
		/// </summary>
		public void AddBuffTimes(int type, int times, bool isMatch)
		{
			type -= 700;
			if (isMatch)
				s_MatchBuffTimes.Add(this, type, times);
			else
				s_BuffTimes.Add(this, type, times);
		}

		/// <summary>
		/// Applies the same 700 shift as AddBuffTimes, so the same type id reads back the counter
		/// that was added to.
		/// </summary>
		public int GetBuffTimes(int type, bool isMatch)
		{
			type -= 700;
			if (isMatch)
				return s_MatchBuffTimes.Get(this, type);
			return s_BuffTimes.Get(this, type);
		}

		/// <summary>
		/// Removes exactly one use from the chosen table, after the same 700 shift.
		/// </summary>
		public void SubBuffTimes(int type, bool isMatch)
		{
			type -= 700;
			if (isMatch)
				s_MatchBuffTimes.Sub(this, type, 1);
			else
				s_BuffTimes.Sub(this, type, 1);
		}

		/// <summary>
		/// Empties only the match buff table; the normal buff counts in s_BuffTimes stay as they
		/// are.
		/// </summary>
		public void ClearMatchBuffTimes()
		{
			s_MatchBuffTimes.Clear(this);
		}

		public void SetShopSaled(int no, bool flag = true) { s_ShopSaled.Set(this, no, flag); }
		public bool CheckShopSaled(int no) { return s_ShopSaled.Check(this, no); }
		/// <summary>
		/// Passes maxNo straight to the helper's Reset; SetShopSaled and CheckShopSaled address the
		/// same bits by index.
		/// </summary>
		public void ResetShopSaled(int maxNo) { s_ShopSaled.Reset(this, maxNo); }

		/// <summary>
		/// Overwrites the stored level for an achievement type with no 700 shift, unlike the buff
		/// methods.
		/// </summary>
		public void SetAchieveRecord(int type, int level)
		{
			s_AchieveRecord.Set(this, type, level);
		}

		public int GetAchieveRecord(int type)
		{
			return s_AchieveRecord.Get(this, type);
		}
	}
}
