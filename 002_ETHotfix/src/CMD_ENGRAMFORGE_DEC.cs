/*
 * Breaks down 1 to 50 unequipped, unawakened items in one request. A first pass validates every id
 * and gathers the rewards; any failure returns before anything is removed. Star-1 items below
 * quality 3 give DecNum forge coins each. Higher-star items yield snapshots of their base form and
 * every consumed copy, and these are added back after all removals. Ids come from list, then ids,
 * then a single iid.
 */
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	public class CMD_ENGRAMFORGE_DEC : RoleCommand
	{
		public override ushort GetMsgID() => 9702;

		public override async ETTask<DData> ProcessCommand(Player player, DData args)
		{
			if (!player.IsUnlock(UnlockType.Sys164)) return ResponseUtil.CommonError("Unlock_Function");

			List<long> iids = GetDecomposeList(args);
			if (iids == null || iids.Count <= 0 || iids.Count > 50) return ResponseUtil.CommonError("Data_Error");

			HashSet<long> chosen = new HashSet<long>();
			int coinNum = 0;
			List<DData> snapshots = new List<DData>();
			List<long> removeIids = new List<long>(iids.Count);
			foreach (long iid in iids)
			{
				// A repeated id fails the whole request instead of being counted twice.
				if (!chosen.Add(iid)) return ResponseUtil.CommonError("Data_Error");

				EngramForgeItemEns item = player.Role.EngramForgeItems.Get(iid);
				if (item == null) return ResponseUtil.CommonError("Data_Error");
				if (player.Role.EngramForgeInfo.IsEquipped(iid)) return ResponseUtil.CommonError("Data_Error");

				EngramForgeItemConfig config = EngramForgeItemConfigCategory.Instance.Get(item.ClassId);
				if (config == null) return ResponseUtil.CommonError("Data_Error");
				if (item.Awake > 0) return ResponseUtil.CommonError("Data_Error");

				// Star-1 items pay out forge coins; only qualities below 3 may be broken down at star 1.
				if (item.Star <= 1)
				{
					if (config.Quality >= 3) return ResponseUtil.CommonError("Data_Error");
					coinNum += config.DecNum;
				}
				else
				{
					// Starred items refund their base form plus each consumed copy, so a star-3
					// item built from 2+3 copies gives back 6 items.
					snapshots.Add(item.ExportBaseSnapshot());
					if (item.ConsumeList != null)
					{
						snapshots.AddRange(item.ConsumeList.Where(snapshot => snapshot != null).Select(EngramForgeItemEns.Clone));
					}
				}
				removeIids.Add(iid);
			}

			foreach (long iid in removeIids)
			{
				EngramForgeItemEns item = player.Role.EngramForgeItems.Get(iid);
				if (item == null) continue;
				LogUtil.LogItem(player.Role, item.ClassId, 0, 1, "EngramForgeDecompose", false);
				player.Role.EngramForgeItems.Remove(iid.UID());
			}

			// Snapshots are added only after all removals, and each is logged as one unit gained.
			foreach (DData snapshot in snapshots)
			{
				player.Role.AddEngramForgeSnapshot(snapshot, "EngramForgeDecompose", 0, 0L);
				LogUtil.LogItem(player.Role, snapshot.QueryInt("ClassId", 0), 1, 1, "EngramForgeDecompose", true);
			}

			// Coins from all star-1 items are granted in a single bonus.
			if (coinNum > 0) player.GiveBonus(ItemId.EngramForgeCoin, coinNum, "EngramForgeDecompose", 0, 0L);
			return new DData("bonus", player.Role.ExportBonus());
		}

		/// <summary>
		/// A present but empty list falls through to the next key. An iid of 0 or less yields null,
		/// which ProcessCommand rejects.
		/// </summary>
		private static List<long> GetDecomposeList(DData args)
		{
			List<long> list = args.QueryLongList("list", false);
			if (list?.Count > 0) return list;

			list = args.QueryLongList("ids", false);
			if (list?.Count > 0) return list;

			long iid = args.QueryLong("iid", 0L);
			return iid > 0L ? new List<long> { iid } : null;
		}
	}
}
