/*
 * Swaps the skill in slot `s` of emblem `id` for skill `item`. The slot's old value is kept and
 * the `Epic` amount of `RareValue` is spent. The command needs a known skill config, an occupied
 * slot (old item above zero) and enough `RareValue`. It also discards any pending reroll in
 * `TempSlots`.
 */
namespace ETHotfix;

using System;
using ETModel;

public class CMD_EMBLEM_SELECT : RoleCommand
{
    public override ushort GetMsgID() => 4238;

    public override async ETTask<DData> ProcessCommand(Player player, DData args)
    {
        var id = args.QueryLong("id");
        var select = args.QueryInt("s");
        var item = args.QueryInt("item");
        var emblem = player.Emblems.Get(id);
        if (emblem is null)
            return ResponseUtil.CommonError("Data_Error");
        var singleSkillConfig = EmblemSkillConfigCategory.Instance.TryGet(item);
        if (singleSkillConfig is null)
            return ResponseUtil.CommonError("Data_Error");
        var (oldItem, oldValue) = emblem.GetSkillInfo(select);
        if (oldItem <= 0)
            return ResponseUtil.CommonError("Data_Error");
        var quality = emblem.GetQuality();
        var resetConfig = EmblemResetConfigCategory.Instance.Get(quality);
        // Example: with `Epic` 3, a `RareValue` of 2 is rejected, while a `RareValue` of 5 is left
        // at 2 after the swap.
        if (emblem.RareValue < resetConfig.Epic)
            return ResponseUtil.CommonError("Emblem_Replace_NotEnough");
        emblem.GetLogSkills();
        emblem.RareValue -= resetConfig.Epic;
        emblem.AddSkill(select, item, oldValue);
        emblem.TempSlots = null;
        return await ResponseUtil.SuccessTask();
    }

    public CMD_EMBLEM_SELECT() { }
}
