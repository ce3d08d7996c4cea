/*
 * Rerolls a forge item's attributes in two steps. A preview command charges a currency cost,
 * builds new attributes with the chosen slots locked and stores them as pending on the item. A
 * second command either applies or discards that pending result. Both require the item config to
 * pass IsRebuildQuality, and the second one also requires a pending result.
 */
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
    /// <summary>
    /// 英刻炉重构预览
    /// </summary>
    public class CMD_ENGRAMFORGE_REBUILD : RoleCommand
    {
        private const string LogFrom = "EngramForgeRebuild";
        private const int RebuildBaseCost = 1000;
        private const int RebuildLockCost = 1000;
        private const int RebuildCostItemId = 1468;

        public override ushort GetMsgID()
        {
            return 9709;
        }

        public override async ETTask<DData> ProcessCommand(Player player, DData args)
        {
            if (!player.IsUnlock(UnlockConstants.UnlockType.EngramForgeEquip))
            {
                return ResponseUtil.CommonError("Unlock_Function");
            }

            long iid = args.QueryLong("iid", 0);
            EngramForgeItemEns item = player.Role.EngramForgeItems.Get(iid);
            if (item == null)
            {
                return ResponseUtil.CommonError("Data_Error");
            }

            EngramForgeItemConfig config = EngramForgeItemConfigCategory.Instance.Get(item.ClassId);
            if (!EngramForgeRebuildHelper.IsRebuildQuality(config))
            {
                return ResponseUtil.CommonError("Data_Error");
            }

            List<int> lockSlots = EngramForgeRebuildHelper.ParseLockSlots(args, config.EntryNum);
            // At least one slot must stay unlocked; with EntryNum 4, up to 3 locks are accepted.
            if (lockSlots == null || lockSlots.Count >= config.EntryNum)
            {
                return ResponseUtil.CommonError("Data_Error");
            }

            // For example, 2 locked slots cost 1000 + 2 × 1000 = 3000 of item 1468.
            int cost = RebuildBaseCost + lockSlots.Count * RebuildLockCost;
            if (!player.Role.CheckCost(RebuildCostItemId, cost))
            {
                return ResponseUtil.CommonError("NotEnough_Item");
            }

            DData rebuildAttrs = EngramForgeRebuildHelper.BuildRebuildAttrs(config, item.Attrs, new HashSet<int>(lockSlots));
            if (rebuildAttrs == null)
            {
                return ResponseUtil.CommonError("Data_Error");
            }

            // The cost is taken only after the new attributes are built, so a failed build charges
            // nothing. A new preview replaces any earlier pending result.
            player.CostItem(RebuildCostItemId, cost, LogFrom);
            item.RebuildAttrs = EngramForgeItemEns.Clone(rebuildAttrs);

            return new DData("iid", iid, "attrs", EngramForgeItemEns.Clone(rebuildAttrs));
        }
    }

    /// <summary>
    /// 英刻炉重构选择保存或放弃
    /// </summary>
    public class CMD_ENGRAMFORGE_REBUILD_SET : RoleCommand
    {
        public override ushort GetMsgID()
        {
            return 9710;
        }

        public override async ETTask<DData> ProcessCommand(Player player, DData args)
        {
            if (!player.IsUnlock(UnlockConstants.UnlockType.EngramForgeEquip))
            {
                return ResponseUtil.CommonError("Unlock_Function");
            }

            long iid = args.QueryLong("iid", 0);
            EngramForgeItemEns item = player.Role.EngramForgeItems.Get(iid);
            if (item == null)
            {
                return ResponseUtil.CommonError("Data_Error");
            }

            EngramForgeItemConfig config = EngramForgeItemConfigCategory.Instance.Get(item.ClassId);
            if (!EngramForgeRebuildHelper.IsRebuildQuality(config) || item.RebuildAttrs == null)
            {
                return ResponseUtil.CommonError("Data_Error");
            }
            // Discarding clears the pending result and returns the item's current attrs unchanged.
            if (!EngramForgeRebuildHelper.ShouldApplyRebuildResult(args))
            {
                item.ClearRebuildAttrs();
                return new DData("iid", iid, "attrs", EngramForgeItemEns.Clone(item.Attrs));
            }
            if (!item.ApplyRebuildAttrs())
            {
                return ResponseUtil.CommonError("Data_Error");
            }
            // The item attribute refresh and client notice are sent only when the applied item is
            // equipped.
            if (player.Role.EngramForgeInfo.IsEquipped(iid))
            {
                player.Role.CultivateData.RefreshEngramForgeItemAttr();
                player.AddExtraMessage(Extra2Client.AttrCultivate, (long)AttrCultivate.EngramForgeItemAttr);
            }

            return ResponseUtil.Success;
        }
    }
}
