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
}
