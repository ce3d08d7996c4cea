/*
 * Rerolls the entries of emblem `id` after CheckEmblemReset passes. Gold and an item are charged
 * from the reset row for the emblem's quality. Each reset adds one to `RareValue`, which
 * CMD_EMBLEM_SELECT later spends in blocks of that row's `Epic`.
 */
namespace ETHotfix;

using System;
using ETModel;

public class CMD_EMBLEM_RESET : RoleCommand
{
    public override ushort GetMsgID() => 4234;

    public override async ETTask<DData> ProcessCommand(Player player, DData args)
    {
        var id = args.QueryLong("id");
        var emblem = player.Emblems.Get(id);
        if (emblem is null)
            return ResponseUtil.CommonError("Data_Error");
        var error = emblem.CheckEmblemReset(player);
        if (error != null)
            return ResponseUtil.CommonError(error);
        var quality = emblem.GetQuality();

        // 消耗
        var resetConfig = EmblemResetConfigCategory.Instance.Get(quality);
        player.CostItem(Player.Gold, resetConfig.Gold, "纹章重置");
        player.CostItem(resetConfig.Item, resetConfig.Amount, "纹章重置");

        emblem.RareValue += 1;

        // 重置词条
        emblem.Generate();
        return await ResponseUtil.SuccessTask();
    }

    public CMD_EMBLEM_RESET() { }
}
