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
		/// Runs the action on the role of every player online; one that fails is logged with the
		/// tag and the others go on.
		/// </summary>
		public void BroadcastAction(System.Action<Role> action, string tag)
		{
			foreach (Player player in Players.Values.ToList())
			{
				try
				{
					action(player.Role);
				}
				catch (System.Exception e)
				{
					Log.Error($"{tag}: {e}");
				}
			}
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
