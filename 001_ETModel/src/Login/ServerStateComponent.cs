namespace ETModel
{
	/// <summary>
	/// Whether this server lets players in: State 1 open, 2 maintenance (white list only),
	/// 0 closed. Read from Config/ServerState.json; the admin operation SetState changes it.
	/// </summary>
	public class ServerStateComponent : SingleComponent<ServerStateComponent>
	{
		public int State { get; set; } = 1;

		/// <summary>What a refused player is told during maintenance.</summary>
		public string MaintainTips { get; set; } = "";

		public bool IsNormal => State != 0;

		public bool CheckState(int state)
		{
			return State == state;
		}
	}
}
