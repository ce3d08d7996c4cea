using System.Collections.Generic;

namespace ETModel
{
	/// <summary>
	/// The players online on this game server, by account.
	/// </summary>
	public class PlayerComponent : SingleComponent<PlayerComponent>
	{
		public Dictionary<string, Player> Players { get; } = new Dictionary<string, Player>();

		/// <summary>
		/// Pushes a message to every player online.
		/// </summary>
		public void Broadcast(int msgId, DData data)
		{
			foreach (Player player in Players.Values)
			{
				player.Role.SendMessage(msgId, data);
			}
		}
	}
}
