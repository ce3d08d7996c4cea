/*
 * Equips or unequips an item in a numbered slot for the team type read from args, then refreshes
 * item stats. Unequipping just clears the slot. Equipping rejects an item whose class is already
 * equipped or occupied elsewhere. It then takes the item out of any child position and moves it
 * out of its old slot, carrying that slot's child along, into the target slot.
 */
using ETModel;

namespace ETHotfix
{
	public class CMD_ENGRAMFORGE_EQUIP : RoleCommand
	{
		public override ushort GetMsgID() => 9707;

		public override async ETTask<DData> ProcessCommand(Player player, DData args)
		{
			if (!player.IsUnlock(UnlockType.Sys164)) return ResponseUtil.CommonError("Unlock_Function");

			int slot = args.QueryInt("no", 0);
			if (!EngramForgeEquipHelper.IsValidSlot(slot)) return ResponseUtil.CommonError("Data_Error");

			TeamType mode = EngramForgeEquipHelper.GetEquipTeamType(args);
			EngramForgeInfo info = player.Role.EngramForgeInfo;
			if (!EngramForgeEquipHelper.IsSlotUnlocked(info, slot)) return ResponseUtil.CommonError("Data_Error");

			bool equip = args.QueryBoolean("equip", false);
			if (!equip)
			{
				info.ClearEquipSlot(mode, slot);
				player.Role.CultivateData.RefreshEngramForgeItemAttr();
				player.AddExtraMessage(MessageType.CalBasePropMessage, (long)MessageCalBaseProp.ENGRAM_FORGE_ITEM_BASIC);
				return ResponseUtil.Success;
			}

			long iid = args.QueryLong("iid", 0L);
			if (iid <= 0) return ResponseUtil.CommonError("Data_Error");
			EngramForgeItemEns item = player.Role.EngramForgeItems.Get(iid);
			if (item == null) return ResponseUtil.CommonError("Data_Error");
			if (EngramForgeEquipHelper.HasSameClassEquipped(player.Role, mode, iid, item.ClassId, slot))
				return ResponseUtil.CommonError("Data_Error");
			if (EngramForgeEquipHelper.HasSameClassOccupied(player.Role, mode, iid, item.ClassId, slot))
				return ResponseUtil.CommonError("Data_Error");

			// An item held as a child somewhere is taken out of that child position first.
			int currentChildEquipSlot = info.GetEquipChildSlot(mode, iid);
			if (currentChildEquipSlot > 0) info.ClearEquipChildSlot(mode, currentChildEquipSlot);

			long childIid = 0L;
			int currentEquipSlot = info.GetEquipSlot(mode, iid);
			// Re-equipping into the same slot returns early, after the child clear above has
			// already run.
			if (currentEquipSlot == slot) return ResponseUtil.Success;
			if (currentEquipSlot > 0)
			{
				// The old slot's child follows the item to its new slot.
				childIid = info.GetEquipChildIid(mode, currentEquipSlot);
				info.ClearEquipSlot(mode, currentEquipSlot);
			}

			// Any child already at the target slot is cleared before the item takes the slot.
			info.ClearEquipChildSlot(mode, slot);
			info.SetEquipIid(mode, slot, iid);
			if (childIid > 0L) info.SetEquipChildIid(mode, slot, childIid);

			player.Role.CultivateData.RefreshEngramForgeItemAttr();
			player.AddExtraMessage(MessageType.CalBasePropMessage, (long)MessageCalBaseProp.ENGRAM_FORGE_ITEM_BASIC);
			return ResponseUtil.Success;
		}
	}
}
