using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A client enters with the key the login gave it: its role comes online on this session,
	/// EnterWorld runs, and the answer carries the role's document.
	/// </summary>
	[MessageHandler(AppType.GameServer)]
	public class C2G_EnterGameHandler : AMRpcHandler<C2G_EnterGame, G2C_EnterGame>
	{
		protected override async ETTask Run(Session session, C2G_EnterGame request, G2C_EnterGame response, Action reply)
		{
			if (!SingleComponent<LoginKeyComponent>.Instance.Take(request.Key, request.Account, out GameChannel channel))
			{
				response.Error = 2;
				response.Message = "Login_Key_Error";
				reply();
				return;
			}
			Player player = await SingleComponent<PlayerComponent>.Instance.Enter(request.Account, session);
			player.ChannelType = channel;
			await Game.EventSystem.PublishAsync(new AsyncEvent.EnterWorld { Role = player.Role });
			response.Data = player.Role.DB.ToProtoBytes();
			reply();
		}
	}
}
