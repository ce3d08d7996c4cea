/*
 * Sets every engine talent back to level 0 and returns item 1052 equal to the total cost paid for
 * the levels removed. A total level of 0 is rejected as Data_Error. After the reset, talent data
 * is refreshed and a base property recalculation is queued.
 */
namespace ETHotfix;

using ETModel;

public class CMD_ENGINETALENT_RESET : RoleCommand
{
    public override ushort GetMsgID() => 8982;

    public override async ETTask<DData> ProcessCommand(Player player, DData args)
    {
        var level = player.EngineTalentInfo.Level;
        if (level == 0)
            return ResponseUtil.CommonError("Data_Error");
        player.EngineTalentInfo.Level = 0;
        var cost = 0;
        foreach (EngineTalentConfig config in EngineTalentConfigCategory.Instance.Values)
        {
            var currLevel = player.EngineTalentInfo.GetLevel(config.Id);
            if (currLevel > 0)
            {
                // Level n refunds `Cost[0]` through `Cost[n-1]`; for example, a talent at level 3
                // returns `Cost[0] + Cost[1] + Cost[2]`, the same entries CMD_ENGINETALENT_UP
                // charged to reach level 3.
                for (var i = 0; i < currLevel; i++)
                {
                    cost += config.Cost[i];
                }
                player.EngineTalentInfo.SetLevel(config.Id, 0);
            }
        }
        player.GiveBonus(1052, cost, "堡垒引擎");
        player.Role.CultivateData.RefreshEngineTalent();
        player.AddExtraMessage(MessageType.CalBasePropMessage, 40L);
        return ResponseUtil.Success;
    }

    public CMD_ENGINETALENT_RESET() { }
}
