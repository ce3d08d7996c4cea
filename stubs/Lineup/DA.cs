// Stand-in for the outside lineup service that the game server uploads a role's team to (not
// rebuilt): it takes the lineup, writes it to the log, and answers the service's success code.
namespace ETModel
{
	public static class DA
	{
		/// <summary>Uploads a role's lineup; answers {"code": 200}.</summary>
		public static ETTask<DData> SendLineArray(DData data)
		{
			Log.Info($"lineup upload: {data}");
			ETTask<DData> task = ETTask<DData>.Create(true);
			task.SetResult(new DData("code", 200));
			return task;
		}
	}
}
