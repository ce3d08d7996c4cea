/*
 * Raises the awake level of a quality-5 item that has at least 5 stars, up to a cap of 5, by
 * consuming red and orange items in equal counts. The count of each colour grows with every awake
 * step. ProcessCommand validates the target and then runs CheckEngramForgeAwakeMaterials on the
 * red list and then on the orange list, with one shared id set. It removes every material only
 * after both lists pass. Stats are recalculated only when the awakened item is equipped.
 */
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	public class CMD_ENGRAMFORGE_BATTLE_AWAKEN : RoleCommand
	{
		private const string LogFrom = "EngramForgeBattleAwaken";
		/// <summary>
		/// Minimum star for the target item and for each orange material.
		/// </summary>
		private const int EngramForgeAwakeNeedStar = 5;
		/// <summary>
		/// Awake stops here: going from Awake 4 to 5, the last step takes 5 red and 5 orange items.
		/// </summary>
		private const int EngramForgeAwakeMaxLevel = 5;

		public override ushort GetMsgID() => 9706;

		public override async ETTask<DData> ProcessCommand(Player player, DData args)
		{
			if (!player.IsUnlock(UnlockType.Sys164)) return ResponseUtil.CommonError("Unlock_Function");

			long iid = args.QueryLong("iid", 0L);
			EngramForgeItemEns target = player.Role.EngramForgeItems.Get(iid);
			if (target == null) return ResponseUtil.CommonError("Data_Error");

			EngramForgeItemConfig config = EngramForgeItemConfigCategory.Instance.Get(target.ClassId);
			if (config == null) return ResponseUtil.CommonError("Data_Error");
			if (config.Quality != 5 || target.Star < EngramForgeAwakeNeedStar || target.Awake >= EngramForgeAwakeMaxLevel)
				return ResponseUtil.CommonError("Data_Error");

			// Each list must hold exactly Awake+1 ids. From Awake 0 the step takes 1 red and 1
			// orange; from Awake 3 it takes 4 of each.
			int need = target.Awake + 1;
			List<long> redList = args.QueryLongList("redList", false);
			List<long> orangeList = args.QueryLongList("orangeList", false);
			if (redList == null || orangeList == null || redList.Count != need || orangeList.Count != need)
				return ResponseUtil.CommonError("NotEnough_Material");

			// Shared by both checks, so one id cannot count as both a red and an orange material.
			HashSet<long> chosen = new HashSet<long>();
			if (!CheckEngramForgeAwakeMaterials(player, iid, redList, chosen, true)) return ResponseUtil.CommonError("Data_Error");
			if (!CheckEngramForgeAwakeMaterials(player, iid, orangeList, chosen, false)) return ResponseUtil.CommonError("Data_Error");

			// Removal starts only after both lists pass, so a rejected request consumes nothing.
			foreach (long redIid in redList) RemoveEngramForgeAwakeMaterial(player, redIid);
			foreach (long orangeIid in orangeList) RemoveEngramForgeAwakeMaterial(player, orangeIid);

			target.Awake++;
			// Attributes are refreshed only when the awakened item sits in an equip slot.
			if (player.Role.EngramForgeInfo.IsEquipped(iid))
			{
				player.Role.CultivateData.RefreshEngramForgeItemAttr();
				player.AddExtraMessage(MessageType.CalBasePropMessage, (long)MessageCalBaseProp.ENGRAM_FORGE_ITEM_BASIC);
			}
			return ResponseUtil.Success;
		}

		/// <summary>
		/// Walks the list in order and fails on the first material that is the target itself,
		/// repeats an id already in hashSet, is missing, is awakened, is equipped or has no config.
		/// Red materials need only red quality; orange materials also need at least
		/// EngramForgeAwakeNeedStar stars. Ids accepted before a failure stay in hashSet.
		/// </summary>
		private static bool CheckEngramForgeAwakeMaterials(Player player, long targetIid, List<long> list, HashSet<long> hashSet, bool isRed)
		{
			if (player == null || list == null || hashSet == null) return false;

			foreach (long materialIid in list)
			{
				if (materialIid == targetIid || !hashSet.Add(materialIid)) return false;

				EngramForgeItemEns material = player.Role.EngramForgeItems.Get(materialIid);
				if (material == null || material.Awake > 0 || player.Role.EngramForgeInfo.IsEquipped(materialIid)) return false;

				EngramForgeItemConfig materialConfig = EngramForgeItemConfigCategory.Instance.Get(material.ClassId);
				if (materialConfig == null) return false;

				if (isRed)
				{
					if (materialConfig.Quality != (int)Quality.Red) return false;
					continue;
				}

				if (materialConfig.Quality != (int)Quality.Orange || material.Star < EngramForgeAwakeNeedStar) return false;
			}
			return true;
		}

		/// <summary>
		/// Returns silently if the id is already gone. Otherwise it logs one unit leaving and
		/// removes the item under iid.UID().
		/// </summary>
		private static void RemoveEngramForgeAwakeMaterial(Player player, long iid)
		{
			EngramForgeItemEns material = player.Role.EngramForgeItems.Get(iid);
			if (material == null) return;

			LogUtil.LogItem(player.Role, material.ClassId, 0, 1, LogFrom, false);
			player.Role.EngramForgeItems.Remove(iid.UID());
		}
	}
}
