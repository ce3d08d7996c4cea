/*
 * Raises emblem `id` by one refine level after CheckEmblemRefine passes. It charges the cost row
 * for the level being reached and upgrades the emblem. If the emblem has an attribute and is
 * equipped, its unit's stats are refreshed. When the level reaches the table's MaxId, a reward of
 * class id plus one is added.
 */
namespace ETHotfix;

using System;
using ETModel;

public class CMD_EMBLEM_REFINE : RoleCommand
{
    public override ushort GetMsgID() => 4236;

    public override async ETTask<DData> ProcessCommand(Player player, DData args)
    {
        var id = args.QueryLong("id");
        var emblem = player.Emblems.Get(id);
        if (emblem is null)
            return ResponseUtil.CommonError("Data_Error");
        var error = emblem.CheckEmblemRefine(player);
        if (error != null)
            return ResponseUtil.CommonError(error);

        var currentLevel = emblem.Level;

        // 消耗
        var refineConfig = EmblemRefineConfigCategory.Instance.Get(emblem.Level + 1);
        // The row is keyed by the level being reached, so an emblem at level 3 pays the cost in
        // row 4, read before UpgradeEmblem changes the level.
        player.CostItem(refineConfig.Item, refineConfig.Amount, "纹章精炼");

        // 提升精炼值
        emblem.UpgradeEmblem();

        // 刷新属性
        if (emblem.Attr > 0 && emblem.IsEquip)
        {
            // Only the single unit in `Equiper` is refreshed here.
            player.GetUnit(emblem.Equiper).RefreshEmblem();
        }

        // 满级奖励
        if (emblem.Level >= EmblemRefineConfigCategory.Instance.MaxId)
            player.Role.AddReward(emblem.IID, emblem.ClassId + 1, 1);

        return await ResponseUtil.SuccessTask();
    }

    public CMD_EMBLEM_REFINE() { }
}
