/*
 * Serves inner commands from other servers by running the handler that InnerCommand registered
 * here for the command number.
 */
using System;

namespace ETModel
{
	[MessageHandler(AppType.All)]
	public class InnerCommandRequestHandler : AMRpcHandler<InnerCommandRequest, InnerCommandResponse>
	{
		protected override async ETTask Run(Session session, InnerCommandRequest request, InnerCommandResponse response, Action reply)
		{
			ETTask<DData> task = InnerCommand.Handle(request.Cmd, DData.FromProtoBytes(request.Args));
			if (task == null)
			{
				response.Error = 2;
				response.Message = $"unknown inner command {request.Cmd}";
			}
			else
			{
				response.Data = (await task).ToProtoBytes();
			}
			// Reply runs after either branch; if the awaited handler throws, this is skipped and
			// the base class answers error 1.
			reply();
		}
	}
}
