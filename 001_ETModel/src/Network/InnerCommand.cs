using System;
using System.Collections.Generic;
using System.Net;

namespace ETModel
{
	/// <summary>
	/// Numbered commands between servers: Send asks the server at an inner address and waits for
	/// its answer; each process registers the commands it serves.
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
			InnerCommandRequest request = new InnerCommandRequest { Cmd = cmd, Args = args.ToProtoBytes() };
			InnerCommandResponse response = await NetInnerComponent.Instance.Get(address).Call<InnerCommandResponse>(request);
			if (response.Error != 0)
			{
				throw new Exception($"inner command {cmd} to {address}: {response.Message}");
			}
			return DData.FromProtoBytes(response.Data);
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
