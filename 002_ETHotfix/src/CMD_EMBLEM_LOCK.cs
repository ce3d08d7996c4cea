/*
 * Flips the lock flag on emblem `id`; each call toggles it, and the one-tap compose command skips
 * emblems that are locked.
 */
namespace ETHotfix;

using System;
using ETModel;

public class CMD_EMBLEM_LOCK : RoleCommand
{
    public override ushort GetMsgID() => 4239;

    public override async ETTask<DData> ProcessCommand(Player player, DData args)
    {
        var id = args.QueryLong("id");
        var emblem = player.Emblems.Get(id);
        if (emblem is null)
            return ResponseUtil.CommonError("Data_Error");
        emblem.Lock = !emblem.Lock;

        return await ResponseUtil.SuccessTask();
    }

    public CMD_EMBLEM_LOCK() { }
}
