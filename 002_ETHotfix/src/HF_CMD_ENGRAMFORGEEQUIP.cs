/*
 * Handles two slot edits for forge items within the team type read from the request: setting or
 * clearing a slot's child item, and swapping two slots. Both validate the slot number and its
 * unlock state through EngramForgeEquipHelper before changing EngramForgeInfo. After any change,
 * both refresh the item attributes and flag the item attribute group to the client.
 */
using ETModel;

namespace ETHotfix
{
    /// <summary>
    /// 英刻炉武器配置子词条槽位设置
    /// </summary>
    public class CMD_ENGRAMFORGE_EQUIP_CHILD : RoleCommand
    {
        public override ushort GetMsgID()
        {
            return 9708;
        }

        public override async ETTask<DData> ProcessCommand(Player player, DData args)
        {
            if (!player.IsUnlock(UnlockConstants.UnlockType.EngramForgeEquip))
            {
                return ResponseUtil.CommonError("Unlock_Function");
            }

            int slot = args.QueryInt("no", 0);
            if (!EngramForgeEquipHelper.IsValidSlot(slot))
            {
                return ResponseUtil.CommonError("Data_Error");
            }

            TeamType teamType = EngramForgeEquipHelper.GetEquipTeamType(args);
            EngramForgeInfo info = player.Role.EngramForgeInfo;
            if (!EngramForgeEquipHelper.IsSlotUnlocked(info, slot))
            {
                return ResponseUtil.CommonError("Data_Error");
            }

            // With "equip" false, the slot's child is cleared and attributes refreshed whether or
            // not a child was set.
            if (!args.QueryBoolean("equip", false))
            {
                info.ClearEquipChildSlot(teamType, slot);
                player.Role.CultivateData.RefreshEngramForgeItemAttr();
                player.AddExtraMessage(Extra2Client.AttrCultivate, (long)AttrCultivate.EngramForgeItemAttr);
                return ResponseUtil.Success;
            }

            // Equipping needs a main item in the slot that CanEquipChild accepts. That main item's
            // class is compared below.
            if (!EngramForgeEquipHelper.CanEquipChild(player.Role, teamType, slot, out EngramForgeItemEns mainItem, out EngramForgeItemConfig _))
            {
                return ResponseUtil.CommonError("Data_Error");
            }

            long iid = args.QueryLong("iid", 0);
            if (iid <= 0)
            {
                return ResponseUtil.CommonError("Data_Error");
            }

            EngramForgeItemEns childItem = player.Role.EngramForgeItems.Get(iid);
            // The child must exist and must not be the slot's own main item.
            if (childItem == null || iid == info.GetEquipIid(teamType, slot))
            {
                return ResponseUtil.CommonError("Data_Error");
            }
            if (EngramForgeItemConfigCategory.Instance.Get(childItem.ClassId) == null)
            {
                return ResponseUtil.CommonError("Data_Error");
            }
            // The child may not share the main item's class, nor any class already occupied by
            // another item in this team.
            if (childItem.ClassId == mainItem.ClassId ||
                EngramForgeEquipHelper.HasSameClassOccupied(player.Role, teamType, iid, childItem.ClassId))
            {
                return ResponseUtil.CommonError("Data_Error");
            }
            // An item that is the main item of any slot cannot also be a child.
            if (info.GetEquipSlot(teamType, iid) > 0)
            {
                return ResponseUtil.CommonError("Data_Error");
            }

            // Assigning a child to the slot it already holds returns success without a refresh. A
            // child held in another slot is cleared there first, so it never sits in two slots.
            int oldSlot = info.GetEquipChildSlot(teamType, iid);
            if (oldSlot == slot)
            {
                return ResponseUtil.Success;
            }
            if (oldSlot > 0)
            {
                info.ClearEquipChildSlot(teamType, oldSlot);
            }
            info.SetEquipChildIid(teamType, slot, iid);
            player.Role.CultivateData.RefreshEngramForgeItemAttr();
            player.AddExtraMessage(Extra2Client.AttrCultivate, (long)AttrCultivate.EngramForgeItemAttr);
            return ResponseUtil.Success;
        }
    }

    /// <summary>
    /// 英刻炉武器装备槽位交换
    /// </summary>
    public class CMD_ENGRAMFORGE_EQUIP_CHANGE : RoleCommand
    {
        public override ushort GetMsgID()
        {
            return 9713;
        }

        /// <summary>
        /// Both slots must be distinct and unlocked, and the source must hold an existing item. The
        /// target may be empty, in which case the source slot ends up holding 0.
        /// </summary>
        public override async ETTask<DData> ProcessCommand(Player player, DData args)
        {
            if (!player.IsUnlock(UnlockConstants.UnlockType.EngramForgeEquip))
            {
                return ResponseUtil.CommonError("Unlock_Function");
            }

            int slot = args.QueryInt("slot", 0);
            int toSlot = args.QueryInt("toSlot", 0);
            if (!EngramForgeEquipHelper.IsValidSlot(slot) ||
                !EngramForgeEquipHelper.IsValidSlot(toSlot) ||
                slot == toSlot)
            {
                return ResponseUtil.CommonError("Data_Error");
            }

            TeamType teamType = EngramForgeEquipHelper.GetEquipTeamType(args);
            EngramForgeInfo info = player.Role.EngramForgeInfo;
            if (!EngramForgeEquipHelper.IsSlotUnlocked(info, slot) ||
                !EngramForgeEquipHelper.IsSlotUnlocked(info, toSlot))
            {
                return ResponseUtil.CommonError("Data_Error");
            }

            long srcIid = info.GetEquipIid(teamType, slot);
            if (srcIid <= 0 || player.Role.EngramForgeItems.Get(srcIid) == null)
            {
                return ResponseUtil.CommonError("Data_Error");
            }
            long dstIid = info.GetEquipIid(teamType, toSlot);
            if (dstIid > 0 && player.Role.EngramForgeItems.Get(dstIid) == null)
            {
                return ResponseUtil.CommonError("Data_Error");
            }

            // Both children are read before any write, so each set uses the value from before the
            // swap.
            long srcChild = info.GetEquipChildIid(teamType, slot);
            long dstChild = info.GetEquipChildIid(teamType, toSlot);
            info.SetEquipIid(teamType, slot, dstIid);
            info.SetEquipIid(teamType, toSlot, srcIid);
            info.SetEquipChildIid(teamType, slot, dstChild);
            info.SetEquipChildIid(teamType, toSlot, srcChild);
            player.Role.CultivateData.RefreshEngramForgeItemAttr();
            player.AddExtraMessage(Extra2Client.AttrCultivate, (long)AttrCultivate.EngramForgeItemAttr);
            return ResponseUtil.Success;
        }
    }
}
