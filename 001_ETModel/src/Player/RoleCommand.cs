namespace ETModel
{
	/// <summary>
	/// A client's command on its role, found by its msg id; it answers a DData made by
	/// ResponseUtil.
	/// </summary>
	public abstract class RoleCommand
	{
		public abstract ushort GetMsgID();

		public abstract ETTask<DData> ProcessCommand(Player player, DData args);
	}
}
