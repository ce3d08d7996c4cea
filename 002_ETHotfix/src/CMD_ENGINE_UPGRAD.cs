/*
 * Raises the engine level by one, paying item 1052 per the up config for the current level. A null
 * config, which stops further upgrades, returns Data_Error. After the upgrade, engine attributes
 * are refreshed, a base property recalculation is queued and task 1100 advances by one.
 */
namespace ETHotfix;

using ETModel;

public class CMD_ENGINE_UPGRAD : RoleCommand
{
    public override ushort GetMsgID() => 6800;

    public override async ETTask<ETModel.DData> ProcessCommand(Player player, DData args)
    {
        var currLevel = player.Profile.EngineLevel;
        var upConfig = EngineLevelConfigCategory.Instance.GetUpConfig(currLevel);
        if (upConfig is null)
            return ResponseUtil.CommonError("Data_Error");
        if (player.GetItemNum(1052) < upConfig.Cost)
            return ResponseUtil.CommonError("NotEnough_Material");
        player.CostItem(1052, upConfig.Cost, "堡垒引擎");
        player.Profile.EngineLevel = currLevel + 1;
        player.Role.CultivateData.RefreshEngineAttr();
        player.AddExtraMessage(MessageType.CalBasePropMessage, 27L);
        player.Role.AddTaskRecord(TASKTYPE.TASK_1100, 1);
        return ResponseUtil.Success;
    }

    public CMD_ENGINE_UPGRAD() { }
}
