/*
 * Raises engine talent `id` by one level, paying item 1052 from the talent's cost list. CheckUp
 * reports why the talent cannot level. Three of its messages are returned to the client with the
 * required front level or total level attached. The total `Level` is incremented together with the
 * talent's own level.
 */
namespace ETHotfix;

using ETModel;

public class CMD_ENGINETALENT_UP : RoleCommand
{
    public override ushort GetMsgID() => 8980;

    public override async ETTask<DData> ProcessCommand(Player player, DData args)
    {
        var id = args.QueryInt("id");
        var config = EngineTalentConfigCategory.Instance.Get(id);
        if (config is null)
            return ResponseUtil.CommonError("Data_Error");
        var unlockMessage = config.CheckUp(player);
        // Any other result, including null, falls through and the upgrade proceeds.
        switch (unlockMessage)
        {
            case "EngineTalent_NoFrontLevel":
                return ResponseUtil.CommonError(unlockMessage, config.FrontLevel.ToString());
            case "EngineTalent_NoAllLevel":
                return ResponseUtil.CommonError(unlockMessage, config.AllLevel.ToString());
            case "EngineTalent_MaxLevel":
                return ResponseUtil.CommonError(unlockMessage);
        }
        var currLevel = player.EngineTalentInfo.GetLevel(id);
        var num = player.GetItemNum(1052);
        // The cost is indexed by the current level, so going from level 0 to 1 costs `Cost[0]`.
        var cost = config.Cost[currLevel];
        if (num < cost)
            return ResponseUtil.CommonError("NotEnough_Item");
        player.CostItem(1052, cost, "堡垒引擎");
        player.EngineTalentInfo.AddLevel(id);
        // The total is kept in step with the talent levels; CMD_ENGINETALENT_RESET refuses to run
        // while it is 0.
        player.EngineTalentInfo.Level += 1;
        player.Role.CultivateData.RefreshEngineTalent();
        player.AddExtraMessage(MessageType.CalBasePropMessage, 40L);
        return ResponseUtil.Success;
    }

    public CMD_ENGINETALENT_UP() { }
}
