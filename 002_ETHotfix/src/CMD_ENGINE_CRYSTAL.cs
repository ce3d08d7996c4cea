/*
 * Claims the crystal reward for engine level `lv` once. It rejects a level already claimed, a
 * level above the current engine level, and a level with no reward entry. The claim is marked
 * before item 1013 is granted in the configured amount.
 */
namespace ETHotfix;

using ETModel;

public class CMD_ENGINE_CRYSTAL : RoleCommand
{
    public override ushort GetMsgID() => 6801;

    public override async ETTask<ETModel.DData> ProcessCommand(Player player, DData args)
    {
        var level = args.QueryInt("lv");
        if (player.Profile.IsGotEngineCrystal(level))
            return ResponseUtil.CommonError("Data_Error");
        if (player.Profile.EngineLevel < level)
            return ResponseUtil.CommonError("Data_Error");
        if (!EngineLevelConfigCategory.Instance.CrystalReward.TryGetValue(level, out var amount))
            return ResponseUtil.CommonError("Data_Error");
        player.Profile.SetGotEngineCrystal(level);
        player.GiveBonus(1013, amount, "堡垒引擎");
        return ResponseUtil.Success;
    }

    public CMD_ENGINE_CRYSTAL() { }
}
