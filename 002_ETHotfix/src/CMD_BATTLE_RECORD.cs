using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A battle kind's record list of a group (`type`, `group`).
	/// </summary>
	public class CMD_BATTLE_RECORD_LOAD : RoleCommand
	{
		public override ushort GetMsgID() => 7101;

		public override ETTask<DData> ProcessCommand(Player player, DData args)
		{
			return SingleComponent<BattleRecordComponent>.Instance.CMD_LOAD_BATTLE_RECORD(args);
		}
	}

	/// <summary>
	/// A record's replay (`type`, `id`, `group`, `power`), from the server that recorded it.
	/// </summary>
	public class CMD_BATTLE_RECORD_QUERY : RoleCommand
	{
		public override ushort GetMsgID() => 7102;

		public override ETTask<DData> ProcessCommand(Player player, DData args)
		{
			return SingleComponent<BattleRecordComponent>.Instance.CMD_QUERY_BATTLE_RECORD(player, args);
		}
	}

	/// <summary>
	/// The role's combat-log mailbox of a kind (`type`: "p1" to "p24").
	/// </summary>
	public class CMD_BATTLE_LOG_READ : RoleCommand
	{
		public override ushort GetMsgID() => 7103;

		public override async ETTask<DData> ProcessCommand(Player player, DData args)
		{
			ALogRecordHandler handler = SingleComponent<LogRecordComponent>.Instance.Get(args.QueryString("type"));
			if (handler == null)
			{
				return ResponseUtil.CommonError("Data_Error");
			}
			return await handler.ReadAsync(player.Guid);
		}
	}
}
