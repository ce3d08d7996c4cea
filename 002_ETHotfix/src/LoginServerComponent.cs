using System;
using System.Linq;
using System.Net;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The Login role's last step: asks the game server of the zone for a key (inner command
	/// 1001) and answers the client with that server's outer address and the key.
	/// </summary>
	public class LoginServerComponent : SingleComponent<LoginServerComponent>
	{
		public const int L2G_LOGIN_KEY = 1001;

		public ETTask Login(string account, int distId, DData data, L2C_Login response, Action reply, Func<bool> isSessionAlive)
		{
			return GetKey(account, distId, data, response, reply, isSessionAlive);
		}

		/// <summary>
		/// A client that lost its game server comes back the same way; the game server gives it
		/// the player that is still online.
		/// </summary>
		public ETTask Reconnect(string account, int distId, DData data, L2C_Login response, Action reply, Func<bool> isSessionAlive)
		{
			return GetKey(account, distId, data, response, reply, isSessionAlive);
		}

		private async ETTask GetKey(string account, int distId, DData data, L2C_Login response, Action reply, Func<bool> isSessionAlive)
		{
			StartConfig game = App.StartConfigs.FirstOrDefault(c => AppTypeHelper.Is(c.AppType, AppType.GameServer) && c.DistId == distId);
			if (game == null)
			{
				response.Message = "Dist_Not_Exist";
				reply();
				return;
			}
			DData back = await InnerCommand.Send(IPEndPoint.Parse(game.InnerAddress), L2G_LOGIN_KEY, new DData("account", account, "channel", data?.QueryString("channel")));
			if (!isSessionAlive())
			{
				return;
			}
			response.Address = game.OuterAddress;
			response.Key = back.QueryLong("key");
			reply();
		}
	}
}
