/*
 * Holds the shared checks used when equipping engram forge items into slots 1 to MaxEquipSlot for
 * a team type. It resolves the team type from request arguments and tests whether a slot is in
 * range and unlocked. It also scans the other slots for an item of the same class, either among
 * main items only or among main and child items. Finally, it tells whether a slot's main item is
 * of a quality that allows a child item.
 */
namespace ETHotfix;

using ETModel;

internal static class EngramForgeEquipHelper
{
    public static bool IsValidSlot(int slot)
    {
        // Both bounds are inclusive, so slot 0 and any slot above MaxEquipSlot are invalid.
        return slot is >= 1 and <= EngramForgeInfo.MaxEquipSlot;
    }

    /// <summary>
    /// A slot is unlocked when its custom node is free or has been activated. A null info, an
    /// out-of-range slot or a missing node gives false.
    /// </summary>
    public static bool IsSlotUnlocked(EngramForgeInfo info, int slot)
    {
        if (info is null || !IsValidSlot(slot))
            return false;
        var custom = EngramForgeCustomConfigCategory.Instance.GetSlotNode(slot);
        if (custom is null)
            return false;
        return custom.isFree || info.IsCustomActive(custom.Id);
    }

    /// <summary>
    /// `teamNo` wins when it is positive. Otherwise the first positive value among `teamType`,
    /// `team` and `type` is used, and when none is positive the current team is used. Either way
    /// the result is normalized for equipping.
    /// </summary>
    public static TeamType GetEquipTeamType(DData args)
    {
        var teamNo = args.QueryInt("teamNo");
        if (teamNo > 0)
            return TeamConfig.GetTeamType(teamNo).NormalizeEquipTeamType();
        var teamType = args.QueryInt("teamType");
        if (teamType <= 0)
            teamType = args.QueryInt("team");
        if (teamType <= 0)
            teamType = args.QueryInt("type");
        return ConvertToTeamType(teamType).NormalizeEquipTeamType();
    }

    /// <summary>
    /// A value that has a row in the role team config is resolved through TeamConfig; any other
    /// positive value is cast straight to the enum.
    /// </summary>
    private static TeamType ConvertToTeamType(int value)
    {
        if (value <= 0)
            return TeamType.CURRENTTEAM;
        return RoleTeamConfigCategory.Instance.GetConfig(value) == null
            ? (TeamType)value
            : TeamConfig.GetTeamType(value);
    }

    /// <summary>
    /// `ignoreSlot` skips the slot being replaced, and its default of 0 skips nothing because slots
    /// start at 1. The item `iid` itself is skipped so re-equipping it is not counted as a
    /// duplicate.
    /// </summary>
    public static bool HasSameClassEquipped(Role role, TeamType teamType, long iid, int classId, int ignoreSlot = 0)
    {
        if (role?.EngramForgeInfo is null || classId <= 0)
            return false;
        for (var slot = 1; slot <= EngramForgeInfo.MaxEquipSlot; slot++)
        {
            if (slot == ignoreSlot)
                continue;
            var equipIid = role.EngramForgeInfo.GetEquipIid(teamType, slot);
            if (equipIid <= 0 || equipIid == iid)
                continue;
            // An iid with no item gives a null class id, which never matches.
            if (role.EngramForgeItems.Get(equipIid)?.ClassId == classId)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Like HasSameClassEquipped, but a child item in any other slot also counts as occupying the
    /// class.
    /// </summary>
    public static bool HasSameClassOccupied(Role role, TeamType teamType, long iid, int classId, int ignoreSlot = 0)
    {
        if (role?.EngramForgeInfo is null || classId <= 0)
            return false;
        var info = role.EngramForgeInfo;
        for (var slot = 1; slot <= EngramForgeInfo.MaxEquipSlot; slot++)
        {
            if (slot == ignoreSlot)
                continue;
            var equipIid = info.GetEquipIid(teamType, slot);
            if (equipIid > 0 && equipIid != iid)
            {
                if (role.EngramForgeItems.Get(equipIid)?.ClassId == classId)
                    return true;
            }
            var childIid = info.GetEquipChildIid(teamType, slot);
            if (childIid > 0 && childIid != iid)
            {
                if (role.EngramForgeItems.Get(childIid)?.ClassId == classId)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true only when slot `slot` holds a main item whose config has quality 5. `parent`
    /// can be set while the result is false, for example when the quality differs, but
    /// `parentConfig` is then null or of another quality.
    /// </summary>
    public static bool CanEquipChild(Role role, TeamType teamType, int slot, out EngramForgeItemEns parent, out EngramForgeItemConfig parentConfig)
    {
        parent = null;
        parentConfig = null;
        if (role?.EngramForgeInfo is null || !IsValidSlot(slot))
            return false;
        var parentIid = role.EngramForgeInfo.GetEquipIid(teamType, slot);
        if (parentIid <= 0)
            return false;
        parent = role.EngramForgeItems.Get(parentIid);
        if (parent is null)
            return false;
        parentConfig = EngramForgeItemConfigCategory.Instance.Get(parent.ClassId);
        return parentConfig is { Quality: 5 };
    }
}
