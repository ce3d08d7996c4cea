/*
 * Raises emblem `id` by one star. The `uid > 0` flag tells the check whether the emblem is on a
 * unit. The command charges `ItemNum2` of `ItemId2`, takes `ItemNum1` copies from the material
 * stack with the same sub key, and removes one copy of the emblem. It then grants the emblem whose
 * main key is one higher with the same sub key. If the unit exists, the new emblem replaces the
 * old one on it and the unit moves between the two `Equipers` lists. The reply carries the new id.
 */
namespace ETHotfix;

using System.Collections.Generic;
using ETModel;

public class CMD_EMBLEM_STARUP : RoleCommand
{
    public override ushort GetMsgID() => 4241;

    public override async ETTask<DData> ProcessCommand(Player player, DData args)
    {
        var id = args.QueryLong("id");
        var uid = args.QueryLong("uid");
        var emblem = player.Emblems.Get(id);
        if (emblem is null)
            return ResponseUtil.CommonError("Data_Error");
        var error = emblem.CheckEmblemStar(uid > 0, true);
        if (error != null)
            return ResponseUtil.CommonError(error);
        var subKey = emblem.ClassId.GetSubKey();
        var starConfig = emblem.GetCostConfig();

        player.CostItem(starConfig.ItemId2, starConfig.ItemNum2, "圣痕升星");
        // The material stack is found by combining `ItemId1` with the upgraded emblem's sub key.
        player.Emblems.Get(EmblemEnsExtension.BuildKey(starConfig.ItemId1, subKey)).Amount -= starConfig.ItemNum1;
        emblem.Amount -= 1;
        // Example: main key M with sub key K becomes BuildKey(M + 1, K).
        var newId = EmblemEnsExtension.BuildKey(emblem.ClassId.GetMainKey() + 1, subKey);
        // The new key is also passed as the instance id, which is why `player.Emblems.Get(newId)`
        // can read the granted stack on the next line.
        player.GiveBonus(newId, 1, "圣痕升星", 0, newId);
        var newEmblem = player.Emblems.Get(newId);
        if (uid > 0)
        {
            var unit = player.GetUnit(uid);
            if (unit != null)
            {
                unit.ReplaceEmblem(id, newId);

                // 卸下旧圣痕
                _ = emblem.Equipers.Remove(uid);
                emblem.Equipers = emblem.Equipers;

                // 穿上新圣痕
                newEmblem.Equipers ??= new List<long>();
                newEmblem.Equipers.Add(uid);
                newEmblem.Equipers = newEmblem.Equipers;

                // 刷新属性
                unit.RefreshEmblem();
            }
        }
        return new DData("id", newId);
    }

    public CMD_EMBLEM_STARUP() { }
}
