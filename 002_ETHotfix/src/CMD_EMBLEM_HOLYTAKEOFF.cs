/*
 * Removes emblem `id` from unit `uid`. If the unit no longer exists, `uid` is still dropped from
 * the emblem's `Equipers` before the error is returned. Otherwise TakeOffEmblem runs. When GetUsed
 * is zero or less, the command returns right after it. In every other case the unit's emblem stats
 * are refreshed and the unit is removed from `Equipers`.
 */
namespace ETHotfix;

using System;
using ETModel;

public class CMD_EMBLEM_HOLYTAKEOFF : RoleCommand
{
    public override ushort GetMsgID() => 4243;

    public override async ETTask<DData> ProcessCommand(Player player, DData args)
    {
        var id = args.QueryLong("id");
        var uid = args.QueryLong("uid");
        var emblem = player.Emblems.Get(id);
        if (emblem is null)
            return ResponseUtil.CommonError("Data_Error");
        var unit = player.GetUnit(uid);
        if (unit is null)
        {
            // The null-conditional allows for an emblem whose `Equipers` list was never created.
            _ = emblem.Equipers?.Remove(uid);
            emblem.Equipers = emblem.Equipers;
            return ResponseUtil.CommonError("Unit_NoFound");
        }
        if (emblem.GetUsed() <= 0)
        {
            player.TakeOffEmblem(id, uid);
            return await ResponseUtil.SuccessTask();
        }
        player.TakeOffEmblem(id, uid);
        unit.RefreshEmblem();
        _ = emblem.Equipers.Remove(unit.IID);
        emblem.Equipers = emblem.Equipers;
        var config = emblem.GetConfig();
        var value = new DData(config.Attr1, config.AttrValue1, config.Attr2, config.AttrValue2, config.Attr3, config.AttrValue3);
        return await ResponseUtil.SuccessTask();
    }

    public CMD_EMBLEM_HOLYTAKEOFF() { }
}
