/*
 * Puts emblem `id` into slot `s` of unit `uid` once the unit exists and the slot is unlocked for
 * the player's level. When the emblem has no free copy, it is taken from unit `eid`. That unit
 * receives whatever was in the target slot, and both emblems' `Equipers` lists are updated to
 * match. With a free copy, the slot's previous emblem simply loses this unit from its `Equipers`.
 * In both cases the slot is set, stats are refreshed, the unit is recorded as an equipper, and
 * task 1109 advances by one.
 */
namespace ETHotfix;

using System;
using System.Collections.Generic;
using ETModel;

public class CMD_EMBLEM_HOLYTAKEON : RoleCommand
{
    public override ushort GetMsgID() => 4242;

    public override async ETTask<DData> ProcessCommand(Player player, DData args)
    {
        var id = args.QueryLong("id");
        var eid = args.QueryLong("eid");
        var uid = args.QueryLong("uid");
        var slot = args.QueryInt("s");
        var emblem = player.Emblems.Get(id);
        if (emblem is null)
            return ResponseUtil.CommonError("Data_Error");
        var unit = player.GetUnit(uid);
        if (unit is null)
            return ResponseUtil.CommonError("Unit_NoFound");
        if (!unit.Quality.CheckEmblemSlot(slot, player.Level))
            return ResponseUtil.CommonError("Emblem_Locked");
        var config = emblem.GetConfig();
        var value = new DData(config.Attr1, config.AttrValue1, config.Attr2, config.AttrValue2, config.Attr3, config.AttrValue3);
        DData add;
        var oldEmblem = player.Emblems.Get(unit.GetEmblem(slot));
        // Zero or fewer copies left means every copy is already worn, so the emblem must be moved
        // from another unit instead of taken from stock.
        if (emblem.GetAmount() <= 0)
        {
            var oldUnit = player.Role.GetUnit(eid);
            if (oldUnit is null)
                return ResponseUtil.CommonError("Unit_NoFound");
            // An empty target slot gives 0, so the other unit is left with no emblem in place of
            // the moved one.
            var embId = oldEmblem?.IID ?? 0;
            oldUnit.ReplaceEmblem(emblem.IID, embId);
            oldUnit.RefreshEmblem();
            _ = emblem.Equipers.Remove(oldUnit.IID);
            emblem.Equipers = emblem.Equipers;
            if (embId > 0)
            {
                // The list is created on demand before the other unit is added as an equipper of
                // the swapped emblem.
                oldEmblem.Equipers ??= new List<long>();
                oldEmblem.Equipers.Add(oldUnit.IID);
                _ = oldEmblem.Equipers.Remove(unit.IID);
                oldEmblem.Equipers = oldEmblem.Equipers;
            }

            // 卸下旧圣痕的属性
            var currConfig = oldEmblem?.GetConfig();
            // When the slot was empty, the attribute names fall back to empty strings and the
            // values to zero.
            add = new DData(currConfig?.Attr1 ?? string.Empty, currConfig?.AttrValue1 ?? (Fix64)0,
                currConfig?.Attr2 ?? string.Empty, currConfig?.AttrValue2 ?? (Fix64)0,
                currConfig?.Attr3 ?? string.Empty, currConfig?.AttrValue3 ?? (Fix64)0);
        }
        else if (oldEmblem != null)
        {
            oldEmblem.Equipers ??= new List<long>();
            _ = oldEmblem.Equipers.Remove(unit.IID);
            oldEmblem.Equipers = oldEmblem.Equipers;
        }

        unit.SetEmblem(slot, emblem.IID);
        unit.RefreshEmblem();
        // Emblems that have never been equipped may have a null list, so it is created before the
        // add.
        emblem.Equipers ??= new List<long>();
        emblem.Equipers.Add(unit.IID);
        emblem.Equipers = emblem.Equipers;
        player.Role.AddTaskRecord(TASKTYPE.TASK_1109, 1);
        return await ResponseUtil.SuccessTask();
    }

    public CMD_EMBLEM_HOLYTAKEON() { }
}
