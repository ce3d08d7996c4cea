using System.Collections.Generic;
using System.Linq;

namespace ETModel
{
	/// <summary>
	/// The players online on this game server, by account.
	/// </summary>
	public class PlayerComponent : SingleComponent<PlayerComponent>
	{
		public Dictionary<string, Player> Players { get; } = new Dictionary<string, Player>();

		/// <summary>
		/// The online player of the role, or null.
		/// </summary>
		public Player Get(long guid)
		{
			return Players.Values.FirstOrDefault(player => player.Role.Guid == guid);
		}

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
