/*
 * For a fixed 500 diamonds, refunds all custom coin spent on non-free nodes, resets the custom
 * levels and clears every equip slot. It then refreshes both item and custom stats and returns the
 * bonus export.
 */
using ETModel;

namespace ETHotfix
{
	public class CMD_ENGRAMFORGE_CUSTOM_RESET : RoleCommand
	{
		private const string LogFrom = "EngramForgeCustomReset";
		private const int ResetDiamondCost = 500;

		public override ushort GetMsgID() => 9705;

		public override async ETTask<DData> ProcessCommand(Player player, DData args)
		{
			if (!player.IsUnlock(UnlockType.Sys164)) return ResponseUtil.CommonError("Unlock_Function");

			EngramForgeInfo info = player.Role.EngramForgeInfo;
			int relicRefund = GetCustomResetRefundCore(info, out int maxConfigId);
			// If nothing has been spent, the reset is refused before diamonds are checked or
			// charged.
			if (relicRefund <= 0 || maxConfigId <= 0) return ResponseUtil.CommonError("Data_Error");
			if (!player.CheckDiamond(ResetDiamondCost)) return ResponseUtil.CommonError("NotEnough_Diamond");

			player.UseDiamond(ResetDiamondCost, LogFrom);
			if (relicRefund > 0) player.GiveBonus(ItemId.EngramForgeCustomCoin, relicRefund, LogFrom, 0, 0L);
			info.ResetCustomLevels(maxConfigId);
			// Slots are emptied as part of the reset, so item attributes are refreshed here along
			// with custom attributes.
			info.ClearAllEquipSlots();
			player.Role.CultivateData.RefreshEngramForgeItemAttr();
			player.AddExtraMessage(MessageType.CalBasePropMessage, (long)MessageCalBaseProp.ENGRAM_FORGE_ITEM_BASIC);
			player.Role.CultivateData.RefreshEngramForgeCustomAttr();
			player.AddExtraMessage(MessageType.CalBasePropMessage, (long)MessageCalBaseProp.ENGRAM_FORGE_CUSTOM);
			return new DData("bonus", player.Role.ExportBonus());
		}

		/// <summary>
		/// The refund matches the spent-core formula used for unlocking. maxConfigId is the largest
		/// node id that is not free, and ResetCustomLevels receives it.
		/// </summary>
		private static int GetCustomResetRefundCore(EngramForgeInfo info, out int maxConfigId)
		{
			int relicCore = 0;
			maxConfigId = 0;
			if (info == null) return relicCore;

			foreach (EngramForgeCustomConfig config in EngramForgeCustomConfigCategory.Instance.Values)
			{
				if (config == null || config.isFree) continue;
				// maxConfigId counts every non-free node, including those still at level 0.
				if (config.Id > maxConfigId) maxConfigId = config.Id;

				int level = info.GetCustomLevel(config.Id);
				if (level <= 0 || config.NeedNum <= 0) continue;

				// For example, a node at level 4 with NeedNum 25 adds 100 to the refund.
				relicCore += level * config.NeedNum;
			}
			return relicCore;
		}
	}
}
