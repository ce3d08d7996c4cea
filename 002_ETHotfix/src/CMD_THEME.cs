using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// Claims a finished entry (`no`) of the role's run of a theme (`id`) through the theme's
	/// handler; answers the items.
	/// </summary>
	public class CMD_THEME_BONUS : RoleCommand
	{
		public override ushort GetMsgID() => 1401;

		public override async ETTask<DData> ProcessCommand(Player player, DData args)
		{
			await ETTask.CompletedTask;
			string error = SingleComponent<ThemeComponent>.Instance.DoBonus(player.Role, args.QueryInt("id"), args.QueryInt("no"));
			return error != null ? ResponseUtil.CommonError(error) : player.Role.ExportBonus();
		}
	}

	/// <summary>
	/// Claims a finished task (`task`) of the role's run of a theme (`id`); answers the items.
	/// </summary>
	public class CMD_THEME_TASK_BONUS : RoleCommand
	{
		public override ushort GetMsgID() => 1402;

		public override async ETTask<DData> ProcessCommand(Player player, DData args)
		{
			await ETTask.CompletedTask;
			Role role = player.Role;
			int id = args.QueryInt("id");
			int task = args.QueryInt("task");
			string error = SingleComponent<ThemeComponent>.Instance.CheckBonusTask(role, id, task)
				?? SingleComponent<ThemeComponent>.Instance.GetHandler(id).DoBonusTask(role, task);
			return error != null ? ResponseUtil.CommonError(error) : role.ExportBonus();
		}
	}

	/// <summary>A role command that a ThemeComponent command answers.</summary>
	public abstract class ThemeCommand : RoleCommand
	{
		protected abstract Func<ThemeComponent, Role, DData, ETTask<DData>> Command { get; }

		public override ETTask<DData> ProcessCommand(Player player, DData args)
		{
			return Command(SingleComponent<ThemeComponent>.Instance, player.Role, args);
		}
	}

	/// <summary>Draws the wheel of a theme `num` (1 or 10) times.</summary>
	public class CMD_THEME_WHEEL_DRAW : ThemeCommand
	{
		public override ushort GetMsgID() => 1410;

		protected override Func<ThemeComponent, Role, DData, ETTask<DData>> Command => ThemeComponentSystem.CMD_THEME_WHEEL_DRAW;
	}

	/// <summary>Starts a quiz round.</summary>
	public class CMD_VALENTINE_QUESTION_START : ThemeCommand
	{
		public override ushort GetMsgID() => 1411;

		protected override Func<ThemeComponent, Role, DData, ETTask<DData>> Command => ThemeComponentSystem.CMD_VALENTINE_QUESTION_START;
	}

	/// <summary>Answers the quiz's question.</summary>
	public class CMD_VALENTINE_QUESTION_VERIFY : ThemeCommand
	{
		public override ushort GetMsgID() => 1412;

		protected override Func<ThemeComponent, Role, DData, ETTask<DData>> Command => ThemeComponentSystem.CMD_VALENTINE_QUESTION_VERIFY;
	}

	/// <summary>Settles a quiz round.</summary>
	public class CMD_VALENTINE_QUESTION_BALANCE : ThemeCommand
	{
		public override ushort GetMsgID() => 1413;

		protected override Func<ThemeComponent, Role, DData, ETTask<DData>> Command => ThemeComponentSystem.CMD_VALENTINE_QUESTION_BALANCE;
	}

	/// <summary>Buys quiz plays.</summary>
	public class CMD_VALENTINE_QUESTION_BUY_TIMES : ThemeCommand
	{
		public override ushort GetMsgID() => 1414;

		protected override Func<ThemeComponent, Role, DData, ETTask<DData>> Command => ThemeComponentSystem.CMD_VALENTINE_QUESTION_BUY_TIMES;
	}

	/// <summary>Starts a void clash battle.</summary>
	public class CMD_VOIDCLASH_START_BATTLE : ThemeCommand
	{
		public override ushort GetMsgID() => 1420;

		protected override Func<ThemeComponent, Role, DData, ETTask<DData>> Command => ThemeComponentSystem.CMD_VOIDCLASH_START_BATTLE;
	}

	/// <summary>Skips a void clash battle to its result.</summary>
	public class CMD_VOIDCLASH_BATTLE_JUMP : ThemeCommand
	{
		public override ushort GetMsgID() => 1421;

		protected override Func<ThemeComponent, Role, DData, ETTask<DData>> Command => ThemeComponentSystem.CMD_VOIDCLASH_BATTLE_JUMP;
	}

	/// <summary>Settles a void clash battle.</summary>
	public class CMD_VOIDCLASH_BATTLE_OVER : ThemeCommand
	{
		public override ushort GetMsgID() => 1422;

		protected override Func<ThemeComponent, Role, DData, ETTask<DData>> Command => ThemeComponentSystem.CMD_VOIDCLASH_BATTLE_OVER;
	}

	/// <summary>Fights and settles a void clash battle at once.</summary>
	public class CMD_VOIDCLASH_LOOK_AUTO : ThemeCommand
	{
		public override ushort GetMsgID() => 1423;

		protected override Func<ThemeComponent, Role, DData, ETTask<DData>> Command => ThemeComponentSystem.CMD_VOIDCLASH_LOOK_AUTO;
	}

	/// <summary>Resets a void clash lane.</summary>
	public class CMD_VOIDCLASH_LOOK_RESET : ThemeCommand
	{
		public override ushort GetMsgID() => 1424;

		protected override Func<ThemeComponent, Role, DData, ETTask<DData>> Command => ThemeComponentSystem.CMD_VOIDCLASH_LOOK_RESET;
	}

	/// <summary>Asks the zone for the void clash show score.</summary>
	public class CMD_VOIDCLASH_LOOK_SCORE : ThemeCommand
	{
		public override ushort GetMsgID() => 1425;

		protected override Func<ThemeComponent, Role, DData, ETTask<DData>> Command => ThemeComponentSystem.CMD_VOIDCLASH_LOOK_SCORE;
	}

	/// <summary>Buys in the void clash shop.</summary>
	public class CMD_VOIDCLASH_SHOP : ThemeCommand
	{
		public override ushort GetMsgID() => 1426;

		protected override Func<ThemeComponent, Role, DData, ETTask<DData>> Command => ThemeComponentSystem.CMD_VOIDCLASH_SHOP;
	}

	/// <summary>Claims the void clash tasks of a group.</summary>
	public class CMD_VOIDCLASH_REWORE : ThemeCommand
	{
		public override ushort GetMsgID() => 1427;

		protected override Func<ThemeComponent, Role, DData, ETTask<DData>> Command => ThemeComponentSystem.CMD_VOIDCLASH_REWORE;
	}

	/// <summary>Claims the welcome-back first reward.</summary>
	public class CMD_WELCOMEBACK_FIRST_REWARD : ThemeCommand
	{
		public override ushort GetMsgID() => 1430;

		protected override Func<ThemeComponent, Role, DData, ETTask<DData>> Command => ThemeComponentSystem.CMD_WELCOMEBACK_FIRST_REWARD;
	}

	/// <summary>Claims a welcome-back sign-in day.</summary>
	public class CMD_WELCOMEBACK_SIGN_REWARD : ThemeCommand
	{
		public override ushort GetMsgID() => 1431;

		protected override Func<ThemeComponent, Role, DData, ETTask<DData>> Command => ThemeComponentSystem.CMD_WELCOMEBACK_SIGN_REWARD;
	}

	/// <summary>Claims the welcome-back daily rewards.</summary>
	public class CMD_WELCOMEBACK_DAILY_REWARD : ThemeCommand
	{
		public override ushort GetMsgID() => 1432;

		protected override Func<ThemeComponent, Role, DData, ETTask<DData>> Command => ThemeComponentSystem.CMD_WELCOMEBACK_DAILY_REWARD;
	}

	/// <summary>Places the rally rush bets.</summary>
	public class CMD_RALLY_RUSH_BET : ThemeCommand
	{
		public override ushort GetMsgID() => 1440;

		protected override Func<ThemeComponent, Role, DData, ETTask<DData>> Command => ThemeComponentSystem.ReceiveRallyRush;
	}

	/// <summary>Settles a Tohno tower battle.</summary>
	public class CMD_TOHNO_TOWER_OVER : ThemeCommand
	{
		public override ushort GetMsgID() => 1441;

		protected override Func<ThemeComponent, Role, DData, ETTask<DData>> Command => ThemeComponentSystem.ReceiveTohnoTower;
	}

	/// <summary>Fights the shared boss.</summary>
	public class CMD_THEME_BOSS_BATTLE : ThemeCommand
	{
		public override ushort GetMsgID() => 1442;

		protected override Func<ThemeComponent, Role, DData, ETTask<DData>> Command => ThemeComponentSystem.CMD_THEME_BOSS_BATTLE;
	}

	/// <summary>Claims the shared boss's share tiers.</summary>
	public class CMD_THEME_BOSS_RECEIVE : ThemeCommand
	{
		public override ushort GetMsgID() => 1443;

		protected override Func<ThemeComponent, Role, DData, ETTask<DData>> Command => ThemeComponentSystem.CMD_THEME_BOSS_RECEIVE;
	}

	/// <summary>Pages the zone's void clash points.</summary>
	public class CMD_VOIDCLASH_RANK : ThemeCommand
	{
		public override ushort GetMsgID() => 1444;

		protected override Func<ThemeComponent, Role, DData, ETTask<DData>> Command => ThemeComponentSystem.CMD_VOIDCLASH_RANK;
	}

	/// <summary>Buys `num` of an entry (`no`) of a theme's shop (`id`); answers the items.</summary>
	public class CMD_THEME_SHOP : RoleCommand
	{
		public override ushort GetMsgID() => 1403;

		public override async ETTask<DData> ProcessCommand(Player player, DData args)
		{
			await ETTask.CompletedTask;
			int id = args.QueryInt("id");
			Theme_HomoTask handler = SingleComponent<ThemeComponent>.Instance.GetHandler<Theme_HomoTask>(id);
			string error = handler == null ? "Data_Error" : handler.DoShop(player.Role, args.QueryInt("no"), args.QueryInt("num"));
			return error != null ? ResponseUtil.CommonError(error) : player.Role.ExportBonus();
		}
	}
}
