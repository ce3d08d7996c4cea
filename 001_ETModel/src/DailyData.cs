/*
 * Holds a role's per-day counters and flags in a keyed record whose DataKey is "daily". Each
 * property reads or writes one short key through GetInt, GetBoolean, GetData or GetStringList, and
 * an unset int reads as 0 and an unset bool as false. Indexed values (status bits, rank worship
 * bits, unit-up values, emall counts) go through four static packed-value helpers, each bound to
 * its own key. Every call passes this instance to the helper, so the helpers are shared by all
 * DailyData objects while the values stay in each role's own record.
 */
using System.Collections.Generic;

namespace ETModel
{
	public class DailyData : IRoleObject
	{
		/// <summary>
		/// Shared by all instances; each call passes the DailyData it acts on, so CheckStatus(3)
		/// and SetStatus(3) address index 3 of this record's own packed value.
		/// </summary>
		static readonly BitFlagValue32 s_StatusFlag = new BitFlagValue32("0a", 1);
		static readonly BitFlagValue32 s_RankWorship = new BitFlagValue32("0b", 1);
		static readonly FragmentValue s_DailyUnitUpFlag = new FragmentValue("0c", 10);
		static readonly FragmentValue s_EmallValue = new FragmentValue("0m", 5);

		public override string DataKey
		{
			get { return "daily"; }
		}

		public int Day
		{
			get { return GetInt("day", 0); }
			set { SetInt("day", value); }
		}
		public int Charge
		{
			get { return GetInt("cv", 0); }
			set { SetInt("cv", value); }
		}
		public int GameCharge
		{
			get { return GetInt("gct", 0); }
			set { SetInt("gct", value); }
		}
		public int RealCharge
		{
			get { return GetInt("ct", 0); }
			set { SetInt("ct", value); }
		}
		public int FreeNormalDrawTimes
		{
			get { return GetInt("p1", 0); }
			set { SetInt("p1", value); }
		}
		public int FreeDrawTimes
		{
			get { return GetInt("p2", 0); }
			set { SetInt("p2", value); }
		}
		public int FreeShapeDrawTimes
		{
			get { return GetInt("p3", 0); }
			set { SetInt("p3", value); }
		}
		public int ExploreQuickTimes
		{
			get { return GetInt("p4", 0); }
			set { SetInt("p4", value); }
		}
		public int ExploreQuickFreeTimes
		{
			get { return GetInt("p5", 0); }
			set { SetInt("p5", value); }
		}
		public int Active
		{
			get { return GetInt("p6", 0); }
			set { SetInt("p6", value); }
		}
		public bool CheckStatus(int no) { return s_StatusFlag.Check(this, no); }
		public void SetStatus(int no, bool flag = true) { s_StatusFlag.Set(this, no, flag); }

		public int RewardBoardRefreshTimes
		{
			get { return GetInt("p13", 0); }
			set { SetInt("p13", value); }
		}

		public int RemnantFreeDrawTimes
		{
			get { return GetInt("p14", 0); }
			set { SetInt("p14", value); }
		}
		public int ServerDay
		{
			get { return GetInt("svr", 0); }
			set { SetInt("svr", value); }
		}

		public int HomeBubbleTimes
		{
			get { return GetInt("p17", 0); }
			set { SetInt("p17", value); }
		}

		public int HomeBubbleProg
		{
			get { return GetInt("p18", 0); }
			set { SetInt("p18", value); }
		}

		public int HomeBubbleTime
		{
			get { return GetInt("p19", 0); }
			set { SetInt("p19", value); }
		}

		public int TowerRewardCount
		{
			get { return GetInt("p20", 0); }
			set { SetInt("p20", value); }
		}

		public int FriendPointTimes
		{
			get { return GetInt("p21", 0); }
			set { SetInt("p21", value); }
		}

		public DData FriendPointData
		{
			get { return GetData("p22"); }
			set { SetData("p22", value); }
		}

		public bool RefreshLodeBoss
		{
			get { return GetBoolean("p23", false); }
			set { SetBoolean("p23", value); }
		}

		public int TohnoRewardCount
		{
			get { return GetInt("p24", 0); }
			set { SetInt("p24", value); }
		}

		public int TohnoBattleCount
		{
			get { return GetInt("p25", 0); }
			set { SetInt("p25", value); }
		}

		public int RaceRewardCount
		{
			get { return GetInt("p26", 0); }
			set { SetInt("p26", value); }
		}

		/// <summary>
		/// Read with GetStringList but written with the general Set, while the DData properties
		/// here write with SetData.
		/// </summary>
		public List<string> ShareDrawRecords
		{
			get { return GetStringList("p27"); }
			set { Set("p27", value); }
		}

		public int RedPacketDailyTimes
		{
			get { return GetInt("p28", 0); }
			set { SetInt("p28", value); }
		}

		public DData RedPacketDailyHistory
		{
			get { return GetData("p29"); }
			set { SetData("p29", value); }
		}

		public DData ChargeBuff2Data
		{
			get { return GetData("p30"); }
			set { SetData("p30", value); }
		}

		public void SetRankWorship(int type, bool flag = true) { s_RankWorship.Set(this, type, flag); }
		public bool IsRankWorshiped(int type) { return s_RankWorship.Check(this, type); }

		/// <summary>
		/// The helper's Get result is cast to int here, as in GetEmall, and SetDailyUnitUpFlag
		/// stores a number per index rather than a true or false bit.
		/// </summary>
		public int GetDailyUnitUpFlag(int no) { return (int)s_DailyUnitUpFlag.Get(this, no); }
		public void SetDailyUnitUpFlag(int no, int value) { s_DailyUnitUpFlag.Set(this, no, value); }

		public int GetEmall(int id) { return (int)s_EmallValue.Get(this, id); }
		public void SetEmall(int id, int times) { s_EmallValue.Set(this, id, times); }
		/// <summary>
		/// AddEmall and SubEmall both default to a step of 1, so AddEmall(7) followed by
		/// SubEmall(7) moves id 7's count up by one and back.
		/// </summary>
		public void AddEmall(int id, int times = 1) { s_EmallValue.Add(this, id, times); }
		public void SubEmall(int id, int times = 1) { s_EmallValue.Sub(this, id, times); }

		/// <summary>
		/// Hands domain and db to IRoleObject with both flags true, the same arguments the other
		/// role records built from a domain pass.
		/// </summary>
		public DailyData(DDomain domain, DData db) : base(domain, db, true, true) { }
	}
}
