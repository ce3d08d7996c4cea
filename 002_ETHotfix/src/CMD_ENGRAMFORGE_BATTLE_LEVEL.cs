/*
 * Advances the battle level by one, paying gold plus one item cost taken from the next level's
 * config, then refreshes battle stats and may grant custom coin.
 */
using ETModel;

namespace ETHotfix
{
	public class CMD_ENGRAMFORGE_BATTLE_LEVEL : RoleCommand
	{
		private const string LogFrom = "EngramForgeBattleLevel";

		public override ushort GetMsgID() => 9703;

		public override async ETTask<DData> ProcessCommand(Player player, DData args)
		{
			if (!player.IsUnlock(UnlockType.Sys164)) return ResponseUtil.CommonError("Unlock_Function");

			EngramForgeInfo info = player.Role.EngramForgeInfo;
			int nextLevel = info.BattleLevel + 1;
			// If the next level has no config, the request ends with Data_Error, which stops
			// advancement past the last configured level.
			EngramForgeBattleLevelConfig config = EngramForgeBattleLevelConfigCategory.Instance.Get(nextLevel);
			if (config == null) return ResponseUtil.CommonError("Data_Error");

			// Both costs are checked before either is charged, so a shortage leaves nothing spent.
			if (config.Gold > 0 && !player.CheckGold(config.Gold)) return ResponseUtil.CommonError("NotEnough_Gold");

			// Star levels pay Item2 of item 1466 and also raise BattleStar; other levels pay Item1
			// forge coins.
			int costItem = config.isStar ? 1466 : ItemId.EngramForgeCoin;
			int costNum = config.isStar ? config.Item2 : config.Item1;
			if (costNum > 0 && !player.CheckCost(costItem, costNum)) return ResponseUtil.CommonError("NotEnough_Item");

			if (config.Gold > 0) player.CostItem(Player.Gold, config.Gold, LogFrom, true);
			if (costNum > 0) player.CostItem(costItem, costNum, LogFrom, true);
			info.BattleLevel = nextLevel;
			if (config.isStar) info.BattleStar++;

			// AddItem grants the custom coin that CMD_ENGRAMFORGE_CUSTOM spends on nodes.
			if (config.AddItem > 0) player.GiveBonus(ItemId.EngramForgeCustomCoin, config.AddItem, LogFrom, 1, 0L);
			player.Role.CultivateData.RefreshEngramForgeAttr();
			player.AddExtraMessage(MessageType.CalBasePropMessage, (long)MessageCalBaseProp.ENGRAM_FORGE_BATTLE);
			return ResponseUtil.Success;
		}
	}
}
