/*
 * Raises an item's star by one by consuming Star+1 star-1 copies of the same class that are
 * unawakened and unequipped. Max star is the highest Level among attr configs for the item's
 * quality. All materials are validated before any is removed. Each removed material's snapshot is
 * appended to the item's consume list after a base snapshot is stored once. CMD_ENGRAMFORGE_DEC
 * reads both to refund on breakdown.
 */
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	public class CMD_ENGRAMFORGE_UPSTAR : RoleCommand
	{
		public override ushort GetMsgID() => 9701;

		public override async ETTask<DData> ProcessCommand(Player player, DData args)
		{
			long iid = args.QueryLong("iid", 0L);
			List<long> list = args.QueryLongList("list", false);

			if (!player.IsUnlock(UnlockType.Sys164)) return ResponseUtil.CommonError("Unlock_Function");

			EngramForgeItemEns item = player.Role.EngramForgeItems.Get(iid);
			if (item == null) return ResponseUtil.CommonError("Data_Error");

			EngramForgeItemConfig config = EngramForgeItemConfigCategory.Instance.Get(item.ClassId);
			if (config == null) return ResponseUtil.CommonError("Data_Error");

			int maxStar = GetEngramForgeMaxStar(config.Quality);
			// maxStar is 0 when no attr config exists for this quality.
			if (maxStar <= 0 || item.Star >= maxStar) return ResponseUtil.CommonError("Data_Error");

			// At star 2 the next step takes 3 copies, so going from star 1 to star 3 costs 2 + 3
			// copies.
			int need = item.Star + 1;
			if (list == null || list.Count != need) return ResponseUtil.CommonError("NotEnough_Material");

			HashSet<long> chosen = new HashSet<long>();
			foreach (long materialIid in list)
			{
				if (materialIid == iid || !chosen.Add(materialIid)) return ResponseUtil.CommonError("Data_Error");

				EngramForgeItemEns material = player.Role.EngramForgeItems.Get(materialIid);
				if (material == null
					|| material.ClassId != item.ClassId
					|| material.Star != 1
					|| material.Awake > 0
					|| player.Role.EngramForgeInfo.IsEquipped(materialIid))
					return ResponseUtil.CommonError("Data_Error");
			}

			List<DData> materialSnapshots = new List<DData>(list.Count);
			foreach (long materialIid in list)
			{
				EngramForgeItemEns material = player.Role.EngramForgeItems.Get(materialIid);
				materialSnapshots.Add(material.ExportSnapshot());
				LogUtil.LogItem(player.Role, material.ClassId, 0, 1, "EngramForgeUpStar", false);
				player.Role.EngramForgeItems.Remove(materialIid.UID());
			}

			// The base snapshot is built only once, before the first Star++ changes the item.
			if (item.BaseItemData == null) item.BaseItemData = item.BuildBaseSnapshot();
			item.AppendConsumeSnapshots(materialSnapshots);
			item.Star++;

			if (player.Role.EngramForgeInfo.IsEquipped(iid))
			{
				player.Role.CultivateData.RefreshEngramForgeItemAttr();
				player.AddExtraMessage(MessageType.CalBasePropMessage, (long)MessageCalBaseProp.ENGRAM_FORGE_ITEM_BASIC);
			}

			return await ResponseUtil.SuccessTask();
		}
		
		/// <summary>
		/// Returns 0 when no attr config matches the quality.
		/// </summary>
		private static int GetEngramForgeMaxStar(int quality)
		{
			int maxStar = 0;
			foreach (EngramForgeItemAttrConfig attrConfig in EngramForgeItemAttrConfigCategory.Instance.Values)
			{
				if (attrConfig.Quality != quality) continue;
				maxStar = System.Math.Max(maxStar, attrConfig.Level);
			}
			return System.Math.Max(0, maxStar);
		}
	}
}
