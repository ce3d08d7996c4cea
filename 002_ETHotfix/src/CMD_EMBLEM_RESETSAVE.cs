/*
 * Commits a reroll by moving `TempSlots` into `Slots` and clearing `TempSlots`. The emblem must
 * hold a non-empty `TempSlots`, so saving a second time without another reset fails with
 * Emblem_Reset_Empty.
 */
namespace ETHotfix;

using System;
using ETModel;

public class CMD_EMBLEM_RESETSAVE : RoleCommand
{
    public override ushort GetMsgID() => 4235;

    public override async ETTask<DData> ProcessCommand(Player player, DData args)
    {
        var id = args.QueryLong("id");
        var emblem = player.Emblems.Get(id);
        if (emblem is null)
            return ResponseUtil.CommonError("Data_Error");
        if ((emblem.TempSlots?.Count ?? 0) <= 0)
            return ResponseUtil.CommonError("Emblem_Reset_Empty");
        emblem.GetLogTempSkills();
        emblem.Slots = emblem.TempSlots;
        emblem.TempSlots = null;
        return await ResponseUtil.SuccessTask();
    }

    public CMD_EMBLEM_RESETSAVE() { }
}
