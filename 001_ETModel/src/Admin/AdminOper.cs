namespace ETModel
{
	/// <summary>
	/// The operations the monitor sends to the servers (inner command 1005).
	/// </summary>
	public enum AdminOper
	{
		Reload = 1,
		SetState = 2,
		Shutdown = 3,
		AddDistAlias = 4,
		DelDistAlias = 5,
		ClearDistAlias = 6,
	}
}
