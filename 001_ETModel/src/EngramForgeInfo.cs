/*
 * Holds a role's engram forge data in the "efinfo" record: forge level and experience, challenge
 * level and stars, a guarantee counter and a daily draw count. It also keeps per-engram activation
 * levels in a packed helper, per-class draw counts, and the equipped engram ids for each team.
 * Equipment sits in a nested container under p6 with one child per team key, and each child holds
 * main slots e1 to e4 and child slots c1 to c4 as longs. Lookups pass create as false and treat a
 * missing container as empty, while writers create containers on demand and store them back under
 * their key.
 */
namespace ETModel
{
	/// <summary>
	/// 阵纹强化角色数据
	/// </summary>
	public class EngramForgeInfo : IRoleObject
	{
		public const int MaxEquipSlot = 4;
		// 激活等级数据，存储单个阵纹的等级
		public static readonly FragmentValue CustomLevelValue = new FragmentValue("0a", 3);
		private const string EquipTeamsKey = "p6";
		private const string RedDrawTimesKey = "p7";

		// 数据结构
		public override string DataKey
		{
			get { return "efinfo"; }
		}
		// 阵纹等阶
		public int ForgeLevel
		{
			get { return GetInt("p1", 0); }
			set { SetInt("p1", value); }
		}
		// 阵纹经验
		public int ForgeExp
		{
			get { return GetInt("p2", 0); }
			set { SetInt("p2", value); }
		}
		// 阵纹挑战等级
		public int BattleLevel
		{
			get { return GetInt("p3", 0); }
			set { SetInt("p3", value); }
		}
		// 阵纹挑战星级
		public int BattleStar
		{
			get { return GetInt("p4", 0); }
			set { SetInt("p4", value); }
		}
		// 阵纹橙色保底计数
		public int Guarantee
		{
			get { return GetInt("p5", 0); }
			set { SetInt("p5", value); }
		}

		// 每日收到的道具数量
		public int DrawNum
		{
			get { return GetInt("p51", 0); }
			set { SetInt("p51", value); }
		}

		private static string GetEquipTeamKey(TeamType teamType)
		{
			return ((int)teamType).ToString();
		}

		/// <summary>
		/// Any team type whose int value is zero or below is folded into TeamType.None, so all such
		/// calls share one equipment bucket.
		/// </summary>
		private static TeamType NormalizeEquipTeamType(TeamType teamType)
		{
			return (int)teamType > 0 ? teamType : TeamType.None;
		}

		/// <summary>
		/// Slot 2 maps to "e2" for the main engram and to "c2" for the child engram in the same
		/// team container.
		/// </summary>
		private static string GetEquipSlotKey(int slot, bool child)
		{
			return child ? $"c{slot}" : $"e{slot}";
		}

		private DData GetEquipTeamsData()
		{
			var equipTeams = GetData(EquipTeamsKey);
			if (equipTeams == null)
			{
				equipTeams = new DData();
				SetData(EquipTeamsKey, equipTeams);
			}
			return equipTeams;
		}

		/// <summary>
		/// With create false, a missing container yields null, which the readers turn into 0; with
		/// create true, an empty container is made and stored first.
		/// </summary>
		private DData GetRedDrawTimesData(bool create)
		{
			var times = GetData(RedDrawTimesKey);
			if (times == null && create)
			{
				times = new DData();
				SetData(RedDrawTimesKey, times);
			}
			return times;
		}

		public int GetRedDrawTimes(int classId)
		{
			if (classId <= 0)
				return 0;

			return GetRedDrawTimesData(false)?.QueryInt(classId.ToString()) ?? 0;
		}

		/// <summary>
		/// Ignores a non-positive class id or count and returns the current total. Otherwise it
		/// adds: class 5 with 3 stored and times 2 stores and returns 5.
		/// </summary>
		public int AddRedDrawTimes(int classId, int times = 1)
		{
			if (classId <= 0 || times <= 0)
				return GetRedDrawTimes(classId);

			var data = GetRedDrawTimesData(true);
			var key = classId.ToString();
			var total = data.QueryInt(key) + times;
			data.SetInt(key, total);
			// Writes the updated container back under p7, as the team equipment writers do after
			// changing a nested DData.
			SetData(RedDrawTimesKey, data);
			return total;
		}

		private DData GetTeamEquipData(TeamType teamType, bool create)
		{
			teamType = NormalizeEquipTeamType(teamType);
			var equipTeams = create ? GetEquipTeamsData() : GetData(EquipTeamsKey);
			if (equipTeams == null)
				return null;

			var key = GetEquipTeamKey(teamType);
			var equipData = equipTeams.QueryData(key);
			if (equipData == null && create)
			{
				equipData = new DData();
				equipTeams.SetData(key, equipData);
				SetData(EquipTeamsKey, equipTeams);
			}
			return equipData;
		}

		/// <summary>
		/// Slots outside 1 to MaxEquipSlot and a null team both read as 0, so 0 means an empty slot
		/// to every caller.
		/// </summary>
		private static long QueryEquipIid(DData teamData, int slot, bool child)
		{
			if (teamData == null || slot < 1 || slot > MaxEquipSlot)
				return 0;
			return teamData.QueryLong(GetEquipSlotKey(slot, child));
		}

		/// <summary>
		/// Out-of-range slots are ignored silently. Otherwise the team container is created if
		/// missing, the slot is written, and both levels of container are stored back.
		/// </summary>
		private void SetEquipIid(TeamType teamType, int slot, bool child, long iid)
		{
			if (slot < 1 || slot > MaxEquipSlot)
				return;

			teamType = NormalizeEquipTeamType(teamType);
			var equipTeams = GetEquipTeamsData();
			var teamKey = GetEquipTeamKey(teamType);
			var equipData = equipTeams.QueryData(teamKey) ?? new DData();
			equipData.SetLong(GetEquipSlotKey(slot, child), iid);
			equipTeams.SetData(teamKey, equipData);
			SetData(EquipTeamsKey, equipTeams);
		}

		// 阵纹激活等级
		public int GetCustomLevel(int id)
		{
			if (id <= 0)
				return 0;
			return (int)CustomLevelValue.Get(this, id);
		}

		public bool IsCustomActive(int id)
		{
			return GetCustomLevel(id) > 0;
		}

		public void SetCustomLevel(int id, int level)
		{
			if (id <= 0)
				return;
			CustomLevelValue.Set(this, id, level);
		}

		/// <summary>
		/// Returns the new level from the helper. A non-positive id or step changes nothing and
		/// returns the current level, which is 0 for a non-positive id.
		/// </summary>
		public int AddCustomLevel(int id, int level = 1)
		{
			if (id <= 0 || level <= 0)
				return GetCustomLevel(id);
			return (int)CustomLevelValue.Add(this, id, level);
		}

		public void ResetCustomLevels(int maxId)
		{
			if (maxId <= 0)
				return;
			CustomLevelValue.Clear(this, maxId);
		}

		public long GetEquipIid(TeamType teamType, int slot)
		{
			return QueryEquipIid(GetTeamEquipData(teamType, false), slot, false);
		}

		public long GetEquipIid(int slot)
		{
			return GetEquipIid(TeamType.None, slot);
		}

		public void SetEquipIid(TeamType teamType, int slot, long iid)
		{
			SetEquipIid(teamType, slot, false, iid);
		}

		public void SetEquipIid(int slot, long iid)
		{
			SetEquipIid(TeamType.None, slot, iid);
		}

		public long GetEquipChildIid(TeamType teamType, int slot)
		{
			return QueryEquipIid(GetTeamEquipData(teamType, false), slot, true);
		}

		public long GetEquipChildIid(int slot)
		{
			return GetEquipChildIid(TeamType.None, slot);
		}

		public void SetEquipChildIid(TeamType teamType, int slot, long iid)
		{
			SetEquipIid(teamType, slot, true, iid);
		}

		public void SetEquipChildIid(int slot, long iid)
		{
			SetEquipChildIid(TeamType.None, slot, iid);
		}

		public int GetEquipSlot(TeamType teamType, long iid)
		{
			if (iid <= 0)
				return 0;

			var teamData = GetTeamEquipData(teamType, false);
			for (var slot = 1; slot <= MaxEquipSlot; slot++)
			{
				if (QueryEquipIid(teamData, slot, false) == iid)
					return slot;
			}
			return 0;
		}

		/// <summary>
		/// Searches every team in the container, not just one, and returns only the slot number,
		/// not the team that held it. Entries that are not DData become null and read as 0, so they
		/// never match a positive iid.
		/// </summary>
		public int GetEquipSlot(long iid)
		{
			if (iid <= 0)
				return 0;
			var equipTeams = GetData(EquipTeamsKey);
			if (equipTeams == null)
				return 0;

			foreach (var child in equipTeams.Values)
			{
				var teamData = child as DData;
				for (var slot = 1; slot <= MaxEquipSlot; slot++)
				{
					if (QueryEquipIid(teamData, slot, false) == iid)
						return slot;
				}
			}
			return 0;
		}

		public int GetEquipChildSlot(TeamType teamType, long iid)
		{
			if (iid <= 0)
				return 0;

			var teamData = GetTeamEquipData(teamType, false);
			for (var slot = 1; slot <= MaxEquipSlot; slot++)
			{
				if (QueryEquipIid(teamData, slot, true) == iid)
					return slot;
			}
			return 0;
		}

		public int GetEquipChildSlot(long iid)
		{
			if (iid <= 0)
				return 0;
			var equipTeams = GetData(EquipTeamsKey);
			if (equipTeams == null)
				return 0;

			foreach (var child in equipTeams.Values)
			{
				var teamData = child as DData;
				for (var slot = 1; slot <= MaxEquipSlot; slot++)
				{
					if (QueryEquipIid(teamData, slot, true) == iid)
						return slot;
				}
			}
			return 0;
		}

		public bool IsEquipped(TeamType teamType, long iid)
		{
			return GetEquipSlot(teamType, iid) > 0 || GetEquipChildSlot(teamType, iid) > 0;
		}

		public bool IsEquipped(long iid)
		{
			return GetEquipSlot(iid) > 0 || GetEquipChildSlot(iid) > 0;
		}

		/// <summary>
		/// Clears both the main and the child engram of the slot, whereas ClearEquipChildSlot
		/// clears only the child.
		/// </summary>
		public void ClearEquipSlot(TeamType teamType, int slot)
		{
			SetEquipIid(teamType, slot, 0);
			SetEquipChildIid(teamType, slot, 0);
		}

		public void ClearEquipSlot(int slot)
		{
			ClearEquipSlot(TeamType.None, slot);
		}

		public void ClearEquipChildSlot(TeamType teamType, int slot)
		{
			SetEquipChildIid(teamType, slot, 0);
		}

		public void ClearEquipChildSlot(int slot)
		{
			ClearEquipChildSlot(TeamType.None, slot);
		}

		public void ClearAllEquipSlots()
		{
			SetData(EquipTeamsKey, new DData());
		}
		public EngramForgeInfo(DDomain domain, DData db) : base(domain, db, true, true) { }
	}
}
