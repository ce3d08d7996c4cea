/*
 * Activates the one-time engine talent bonus `id`. It rejects a bonus that is already active,
 * missing from config, or above the player's level condition. It then marks the bonus, refreshes
 * the engine talent data and queues a base property recalculation.
 */
namespace ETHotfix;

using ETModel;

public class CMD_ENGINETALENT_OTHERATTR : RoleCommand
{
    public override ushort GetMsgID() => 8981;

    public override async ETTask<DData> ProcessCommand(Player player, DData args)
    {
        var id = args.QueryInt("id");
        if (player.EngineTalentInfo.CheckEngineTalentBonus(id))
            return ResponseUtil.CommonError("Collection_Attr_Actived");
        // The `as` cast turns an entry of another type into null, which the next check rejects
        // like a missing one.
        var config = EngineTalentAttrConfigCategory.Instance.Get(id) as EngineTalentAttrConfig;
        if (config == null)
            return ResponseUtil.CommonError("Data_Error");
        if (player.Level < config.Cond)
            return ResponseUtil.CommonError("Unlock_NotEnough_Level");
        player.EngineTalentInfo.SetEngineTalentBonus(id);
        player.Role.CultivateData.RefreshEngineTalent();
        player.AddExtraMessage(MessageType.CalBasePropMessage, 40L);
        return ResponseUtil.Success;
    }

    public CMD_ENGINETALENT_OTHERATTR() { }
}
