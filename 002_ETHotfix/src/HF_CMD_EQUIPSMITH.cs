/*
 * Binds equipment actions to message IDs 4202 through 4215. Each class is a RoleCommand that
 * passes the player and raw args to the matching EquipEnsExtension method and returns that
 * method's task. All parsing, validation, costs and responses happen in those extension methods.
 * These methods are not async and do not await, so the caller receives the extension's task
 * itself.
 */
using ETModel;
namespace ETHotfix
{
    // 装备装载
    public class CMD_EQUIP_TAKEON : RoleCommand
    {

        public override ushort GetMsgID()
        {
            return 4202;
        }

        public override ETTask<ETModel.DData> ProcessCommand(Player player, ETModel.DData args)
        {
            // Args are passed through unread here and in every handler below, so each extension
            // method reads whatever fields it needs.
            return EquipEnsExtension.CMD_EQUIP_TAKEON(player, args);
        }

    }
    // 装备卸载
    public class CMD_EQUIP_TAKEOFF : RoleCommand
    {

        public override ushort GetMsgID()
        {
            return 4203;
        }

        public override ETTask<ETModel.DData> ProcessCommand(Player player, ETModel.DData args)
        {

            return EquipEnsExtension.CMD_EQUIP_TAKEOFF(player, args);
        }
    }
    //装备强化
    public class CMD_EQUIP_STRENGTH : RoleCommand
    {

        public override ushort GetMsgID()
        {
            return 4204;
        }

        public override ETTask<ETModel.DData> ProcessCommand(Player player, ETModel.DData args)
        {
            return EquipEnsExtension.CMD_EQUIP_STRENGTH(player, args);
        }
    }
    // 一键装备
    public class CMD_EQUIP_ONEEQUIP : RoleCommand
    {

        public override ushort GetMsgID()
        {
            return 4205;
        }

        public override ETTask<ETModel.DData> ProcessCommand(Player player, ETModel.DData args)
        {
            return EquipEnsExtension.CMD_EQUIP_ONEEQUIP(player, args);
        }
    }

    // 一键装卸
    public class CMD_EQUIP_ONEDISEQUIP : RoleCommand
    {

        public override ushort GetMsgID()
        {
            return 4206;
        }

        public override ETTask<ETModel.DData> ProcessCommand(Player player, ETModel.DData args)
        {
            return EquipEnsExtension.CMD_EQUIP_ONEDISEQUIP(player, args);
        }
    }
    // 换装
    public class CMD_EQUIP_EQUIPCHANGE : RoleCommand
    {

        public override ushort GetMsgID()
        {
            return 4207;
        }

        public override ETTask<ETModel.DData> ProcessCommand(Player player, ETModel.DData args)
        {
            return EquipEnsExtension.CMD_EQUIP_EQUIPCHANGE(player, args);
        }
    }
    // 装备分解
    public class CMD_EQUIP_DECOMPOSE : RoleCommand
    {

        public override ushort GetMsgID()
        {
            return 4208;
        }

        public override ETTask<ETModel.DData> ProcessCommand(Player player, ETModel.DData args)
        {
            return EquipEnsExtension.CMD_EQUIP_DECOMPOSE(player, args);
        }
    }
    // 装备一键分解
    public class CMD_EQUIP_ALLDECOMPOSE : RoleCommand
    {

        public override ushort GetMsgID()
        {
            return 4209;
        }

        public override ETTask<ETModel.DData> ProcessCommand(Player player, ETModel.DData args)
        {
            return EquipEnsExtension.CMD_EQUIP_ALLDECOMPOSE(player, args);
        }

    }
    // 装备合成
    public class CMD_EQUIP_COMPOSE : RoleCommand
    {

        public override ushort GetMsgID()
        {
            return 4210;
        }

        public override ETTask<ETModel.DData> ProcessCommand(Player player, ETModel.DData args)
        {
            return EquipEnsExtension.CMD_EQUIP_COMPOSE(player, args);
        }
    }
    // 装备一键合成
    public class CMD_EQUIP_ALLCOMPOSE : RoleCommand
    {

        public override ushort GetMsgID()
        {
            return 4211;
        }

        public override ETTask<ETModel.DData> ProcessCommand(Player player, ETModel.DData args)
        {
            return EquipEnsExtension.CMD_EQUIP_ALLCOMPOSE(player, args);
        }
    }
    // 装备升星
    public class CMD_EQUIP_STARUP : RoleCommand
    {
        public override ushort GetMsgID()
        {
            return 4212;
        }

        public override ETTask<ETModel.DData> ProcessCommand(Player player, ETModel.DData args)
        {
            return EquipEnsExtension.CMD_EQUIP_STARUP(player, args);
        }
    }
    // 装备洗炼
    public class CMD_EQUIP_REFINE : RoleCommand
    {
        public override ushort GetMsgID()
        {
            return 4213;
        }

        public override ETTask<ETModel.DData> ProcessCommand(Player player, ETModel.DData args)
        {
            return EquipEnsExtension.CMD_EQUIP_REFINE(player, args);
        }
    }
    // 装备觉醒
    public class CMD_EQUIP_AWAKE : RoleCommand
    {
        public override ushort GetMsgID()
        {
            return 4214;
        }

        public override ETTask<ETModel.DData> ProcessCommand(Player player, ETModel.DData args)
        {
            return EquipEnsExtension.CMD_EQUIP_AWAKE(player, args);
        }
    }
    // 金装合成
    public class CMD_EQUIP_GOLDCOMPOSE : RoleCommand
    {
        public override ushort GetMsgID()
        {
            return 4215;
        }

        public override ETTask<ETModel.DData> ProcessCommand(Player player, ETModel.DData args)
        {
            return EquipEnsExtension.CMD_EQUIP_GOLDCOMPOSE(player, args);
        }
    }
}
