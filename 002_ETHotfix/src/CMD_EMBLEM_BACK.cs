/*
 * Reverts emblems in bulk. `args` maps each emblem id, as a string key, to the number of copies to
 * revert. For each entry the count is clamped to the copies owned, and diamonds are charged per
 * copy. The back item is then granted, and the material refunds are walked down main key by main
 * key to 1460 before the stack is reduced. An error returns at once, but entries handled before it
 * stay applied. An entry that lacks diamonds is skipped without an error.
 */
namespace ETHotfix;

using System;
using ETModel;

public class CMD_EMBLEM_BACK : RoleCommand
{
    public override ushort GetMsgID() => 4240;

    public override async ETTask<DData> ProcessCommand(Player player, DData args)
    {
        if ((args?.Count ?? 0) <= 0)
            return ResponseUtil.CommonError("Emblem_NotSelected");
        foreach (var pair in args)
        {
            // Keys must be numeric strings, since Convert.ToInt64 throws on anything else.
            var id = Convert.ToInt64(pair.Key);
            var amount = args.QueryInt(pair.Key);
            var emblem = player.Emblems.Get(id);
            if (emblem is null)
                return ResponseUtil.CommonError("Data_Error");
            var error = emblem.CheckEmblemBack();
            if (error != null)
                return ResponseUtil.CommonError(error);
            amount = Math.Min(amount, emblem.GetAmount());
            if (amount > 0)
            {
                var backConfig = emblem.GetBackConfig();
                if (player.Role.CheckCost(Player.Diamond, backConfig.Diamond * amount))
                {
                    player.CostItem(Player.Diamond, backConfig.Diamond * amount, "圣痕回退");
                    if (backConfig.Item > 0)
                        player.GiveBonus(backConfig.Item, backConfig.ItemNum * amount, "圣痕回退");

                    /// 重置材料
                    var mainKey = emblem.ClassId.GetMainKey();
                    // Example: main key 1462 refunds the cost rows of 1461 and then 1460, each
                    // multiplied by `amount`. When the step reaches 1460, another `amount` copies
                    // of the base emblem are also given.
                    while (mainKey > 1460)
                    {
                        mainKey--;
                        var itemSingle = EmblemCostConfigCategory.Instance.GetCostConfig(mainKey);
                        player.GiveBonus(itemSingle.ItemId2, itemSingle.ItemNum2 * amount, "圣痕回退");
                        // The refunded emblem is keyed by the cost row's item and the original sub
                        // key, so it keeps the same sub key as the reverted emblem.
                        var itemMultiKey = EmblemEnsExtension.BuildKey(itemSingle.ItemId1, emblem.ClassId.GetSubKey());
                        player.GiveBonus(itemSingle.ItemId1, itemSingle.ItemNum1 * amount, "圣痕回退", 0, itemMultiKey);
                        if (mainKey == 1460)
                            player.GiveBonus(itemSingle.ItemId1, amount, "圣痕回退", 0, itemMultiKey);
                    }
                    emblem.Amount -= amount;
                }
            }
        }
        return await ResponseUtil.SuccessTask();
    }

    public CMD_EMBLEM_BACK() { }
}
