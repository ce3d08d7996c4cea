using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace ETModel
{
	/// <summary>
	/// Numbered commands between servers: Send asks the server at an inner address and waits for
	/// its answer, or answers {"code": 1, "msg": why} itself when the server cannot be reached
	/// ({"code": 2} from the server when it serves no such command); each process registers the
	/// commands it serves.
	/// </summary>
	public static class InnerCommand
	{
		private static readonly Dictionary<int, Func<DData, ETTask<DData>>> s_Handlers = new Dictionary<int, Func<DData, ETTask<DData>>>();

		public static void Register(int cmd, Func<DData, ETTask<DData>> handler)
		{
			s_Handlers[cmd] = handler;
		}

		public static async ETTask<DData> Send(IPEndPoint address, int cmd, DData args)
		{
			InnerCommandResponse response;
			try
			{
				InnerCommandRequest request = new InnerCommandRequest { Cmd = cmd, Args = args.ToProtoBytes() };
				response = await NetInnerComponent.Instance.Get(address).Call<InnerCommandResponse>(request);
			}
			catch (Exception e) when (e is SocketException || e is IOException)
			{
				response = new InnerCommandResponse { Error = 1, Message = e.Message };
			}
			if (response.Error != 0)
			{
				Log.Warning($"inner command {cmd} to {address}: {response.Message}");
				return new DData("code", response.Error, "msg", response.Message);
			}
			return DData.FromProtoBytes(response.Data);
		}

		/// <summary>
		/// Sends to the first server of StartConfig that plays the role.
		/// </summary>
		public static ETTask<DData> Send(AppType appType, int cmd, DData args)
		{
			AServerConfig server = App.Config.ManagerServer.GetServers(appType).FirstOrDefault();
			if (server == null)
			{
				ETTask<DData> task = ETTask<DData>.Create(true);
				task.SetResult(new DData("code", 1, "msg", $"no {appType} server"));
				return task;
			}
			return Send(server.InnerIPPort, cmd, args);
		}

		/// <summary>
		/// Sends to the game server of a dist without waiting for the answer.
		/// </summary>
		public static void Post(int distId, int cmd, DData args)
		{
			Send(App.Config.ManagerServer.GetDist(distId).InnerIPPort, cmd, args).Coroutine();
		}

		/// <summary>
		/// Runs a command this process serves; null when it serves none of that number.
		/// </summary>
		public static ETTask<DData> Handle(int cmd, DData args)
		{
			return s_Handlers.TryGetValue(cmd, out Func<DData, ETTask<DData>> handler) ? handler(args) : null;
		}
	}
}
