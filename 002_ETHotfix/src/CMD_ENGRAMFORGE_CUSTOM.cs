/*
 * Upgrades one non-free custom node by one level, paying its NeedNum in custom coin. The node id
 * is the first positive value of id, cfg or no, and otherwise index. The node must be below its
 * max level (1 for slot nodes, 5 for all others), and its unlock rule must pass. Unlock rules test
 * prerequisite points, each resolved first as a config id and then through a slot node lookup.
 * GetCustomMaxLevel and CheckCustomUnlock are internal, and the unlock check accepts a precomputed
 * spent-core total.
 */
using ETModel;

namespace ETHotfix
{
	public class CMD_ENGRAMFORGE_CUSTOM : RoleCommand
	{
		private const string LogFrom = "EngramForgeCustom";

		public override ushort GetMsgID() => 9704;

		public override async ETTask<DData> ProcessCommand(Player player, DData args)
		{
			if (!player.IsUnlock(UnlockType.Sys164)) return ResponseUtil.CommonError("Unlock_Function");

			int configId = GetCustomConfigId(args);
			EngramForgeCustomConfig config = EngramForgeCustomConfigCategory.Instance.Get(configId);
			if (config == null || config.isFree) return ResponseUtil.CommonError("Data_Error");

			EngramForgeInfo info = player.Role.EngramForgeInfo;
			int currentLevel = info.GetCustomLevel(config.Id);
			int maxLevel = GetCustomMaxLevel(config);
			// Only a null config gives maxLevel 0, and that case is already rejected above;
			// reaching the cap rejects the upgrade.
			if (maxLevel <= 0 || currentLevel >= maxLevel) return ResponseUtil.CommonError("Data_Error");
			// Cost is checked only after the level and unlock checks, so a locked node never
			// charges coin.
			if (!CheckCustomUnlock(config, info)) return ResponseUtil.CommonError("Data_Error");

			if (config.NeedNum > 0 && !player.CheckCost(ItemId.EngramForgeCustomCoin, config.NeedNum)) return ResponseUtil.CommonError("NotEnough_Item");

			if (config.NeedNum > 0) player.CostItem(ItemId.EngramForgeCustomCoin, config.NeedNum, LogFrom, true);
			info.SetCustomLevel(config.Id, currentLevel + 1);
			player.Role.CultivateData.RefreshEngramForgeCustomAttr();
			player.AddExtraMessage(MessageType.CalBasePropMessage, (long)MessageCalBaseProp.ENGRAM_FORGE_CUSTOM);
			return ResponseUtil.Success;
		}

		/// <summary>
		/// Slot nodes hold a single level; every other node tops out at 5.
		/// </summary>
		internal static int GetCustomMaxLevel(EngramForgeCustomConfig config)
		{
			if (config == null) return 0;
			if (config.isSlot) return 1;
			return 5;
		}

		/// <summary>
		/// Tries each key in order and takes the first positive value. The index value is returned
		/// even when it is not positive.
		/// </summary>
		private static int GetCustomConfigId(DData args)
		{
			int id = args.QueryInt("id", 0);
			if (id > 0) return id;

			id = args.QueryInt("cfg", 0);
			if (id > 0) return id;

			id = args.QueryInt("no", 0);
			if (id > 0) return id;

			return args.QueryInt("index", 0);
		}

		/// <summary>
		/// UnlcokType 0 needs every point active, 1 needs every point at max level, and 2 needs at
		/// least one point at max level plus total spent core of at least UnlockValue. Any other
		/// type never unlocks. Passing customSpentCore &gt;= 0 skips the scan over all configs.
		/// </summary>
		internal static bool CheckCustomUnlock(EngramForgeCustomConfig config, EngramForgeInfo info, int customSpentCore = -1)
		{
			if (config == null || info == null) return false;
			if (config.isFree) return true;

			switch (config.UnlcokType)
			{
				case 0:
					return CheckCustomPointsActive(info, config.Points);
				case 1:
					return CheckCustomPointsMaxLevel(info, config.Points);
				case 2:
					if (!CheckAnyCustomPointMaxLevel(info, config.Points)) return false;
					return (customSpentCore >= 0 ? customSpentCore : GetCustomSpentCore(info)) >= config.UnlockValue;
				default:
					return false;
			}
		}

		private static bool CheckCustomPointsActive(EngramForgeInfo info, int[] points)
		{
			// An empty or missing point list imposes no requirement.
			if (info == null || points == null || points.Length == 0) return true;

			foreach (int pointId in points)
			{
				if (!IsCustomPointActive(info, pointId)) return false;
			}
			return true;
		}

		private static bool CheckCustomPointsMaxLevel(EngramForgeInfo info, int[] points)
		{
			if (info == null || points == null || points.Length == 0) return true;

			foreach (int pointId in points)
			{
				if (!IsCustomPointMaxLevel(info, pointId)) return false;
			}
			return true;
		}

		private static bool CheckAnyCustomPointMaxLevel(EngramForgeInfo info, int[] points)
		{
			// An empty list also counts as satisfied here, although a non-empty list with no maxed
			// point fails.
			if (info == null || points == null || points.Length == 0) return true;

			foreach (int pointId in points)
			{
				if (IsCustomPointMaxLevel(info, pointId)) return true;
			}
			return false;
		}

		private static bool IsCustomPointActive(EngramForgeInfo info, int pointId)
		{
			int configId = ResolveCustomPointConfigId(pointId);
			// Points that resolve to no config are ignored rather than blocking the unlock.
			if (configId <= 0) return true;

			EngramForgeCustomConfig config = EngramForgeCustomConfigCategory.Instance.Get(configId);
			return config == null || config.isFree || info.IsCustomActive(configId);
		}

		private static bool IsCustomPointMaxLevel(EngramForgeInfo info, int pointId)
		{
			int configId = ResolveCustomPointConfigId(pointId);
			if (configId <= 0) return true;

			EngramForgeCustomConfig config = EngramForgeCustomConfigCategory.Instance.Get(configId);
			if (config == null) return false;

			if (config.isFree) return true;
			return info.GetCustomLevel(configId) >= GetCustomMaxLevel(config);
		}

		/// <summary>
		/// A point is read as a config id first; failing that, GetSlotNode maps it. 0 means
		/// unresolved.
		/// </summary>
		private static int ResolveCustomPointConfigId(int pointId)
		{
			if (pointId <= 0) return 0;

			EngramForgeCustomConfig exactConfig = EngramForgeCustomConfigCategory.Instance.Get(pointId);
			if (exactConfig != null) return exactConfig.Id;

			EngramForgeCustomConfig slotConfig = EngramForgeCustomConfigCategory.Instance.GetSlotNode(pointId);
			return slotConfig != null ? slotConfig.Id : 0;
		}

		/// <summary>
		/// Sums level × NeedNum over non-free nodes. For example, level 3 at NeedNum 20 plus level
		/// 1 at NeedNum 50 gives 110, which matches ProcessCommand charging NeedNum per level.
		/// </summary>
		private static int GetCustomSpentCore(EngramForgeInfo info)
		{
			if (info == null) return 0;

			int spentCore = 0;
			foreach (EngramForgeCustomConfig config in EngramForgeCustomConfigCategory.Instance.Values)
			{
				if (config == null || config.isFree || config.NeedNum <= 0) continue;

				int level = info.GetCustomLevel(config.Id);
				if (level > 0) spentCore += level * config.NeedNum;
			}
			return spentCore;
		}
	}
}
