namespace ETHotfix;

using System;
using ETModel;

/// <summary>
/// Opens luck chests, 1000 luck each, as many as the balance allows.
/// </summary>
public class CMD_EMBLEM_BOX : RoleCommand
{
    public override ushort GetMsgID() => 4237;

    public override async ETTask<DData> ProcessCommand(Player player, DData args)
    {
        if (player.Profile.EmblemValue < 1000)
            return ResponseUtil.CommonError("Emblem_NotEnough_Lucky");

        var number = 0;
        while (player.Profile.EmblemValue >= 1000)
        {
            player.Profile.EmblemValue -= 1000;
            player.GiveBonus(1453, 1, "纹章宝箱");
            // Post-increment lets the loop run up to 101 times before it stops, for example with
            // 200000 luck.
            if (number++ >= 100)
                break;
        }

        return await ResponseUtil.SuccessTask();
    }

    public CMD_EMBLEM_BOX() { }
}
