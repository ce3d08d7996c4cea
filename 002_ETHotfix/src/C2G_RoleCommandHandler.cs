using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// Runs the role command of the msg id on the session's player and answers its DData; the
	/// role is saved when the command changed it.
	/// </summary>
	[MessageHandler(AppType.GameServer)]
	public class C2G_RoleCommandHandler : AMRpcHandler<C2G_RoleCommand, G2C_RoleCommand>
	{
		protected override async ETTask Run(Session session, C2G_RoleCommand request, G2C_RoleCommand response, Action reply)
		{
			response.MsgId = request.MsgId;
			Player player = session.GetComponent<SessionPlayerComponent>()?.Player;
			if (player == null)
			{
				response.Error = 2;
				response.Message = "Not_Entered";
				reply();
				return;
			}
			player.Role.Rewards.Items.Clear();
			RoleCommand command = SingleComponent<RoleCommandComponent>.Instance.Get(request.MsgId);
			DData result = command == null
					? ResponseUtil.CommonError("Unknown_Command", request.MsgId.ToString())
					: await command.ProcessCommand(player, DData.FromProtoBytes(request.Args));
			if (player.Role.IsDirty)
			{
				await SingleComponent<PlayerComponent>.Instance.Save(player);
			}
			response.Data = result.ToProtoBytes();
			reply();
		}
	}
}
