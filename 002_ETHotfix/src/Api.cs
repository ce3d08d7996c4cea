using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The services of the other servers as a game server calls them.
	/// </summary>
	public static partial class Api
	{
		public static class Zone
		{
			/// <summary>
			/// Sends an inner command to the server whose IdGenerater made the id.
			/// </summary>
			public static ETTask<DData> SendDist(string id, int cmd, DData args)
			{
				AServerConfig server = App.Config.ManagerServer.Get(RadixHelper.AppId(id));
				if (server == null)
				{
					ETTask<DData> task = ETTask<DData>.Create(true);
					task.SetResult(ResponseUtil.CommonError("Data_Error"));
					return task;
				}
				return InnerCommand.Send(server.InnerIPPort, cmd, args);
			}
		}

		/// <summary>How roles look (FigureComponent).</summary>
		public static class Figure
		{
			public static async ETTask<string> GetNameAsync(string guid)
			{
				return (await SingleComponent<FigureComponent>.Instance.LoadAsync(guid)).QueryString("name");
			}

			public static async ETTask<int> GetIconAsync(string guid)
			{
				return (await SingleComponent<FigureComponent>.Instance.LoadAsync(guid)).QueryInt("icon");
			}

			public static async ETTask<int> GetFrameAsync(string guid)
			{
				return (await SingleComponent<FigureComponent>.Instance.LoadAsync(guid)).QueryInt("frame");
			}
		}
	}
}
