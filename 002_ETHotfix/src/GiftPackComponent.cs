using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The gift packs a role is offered. Created on the game server at its start.
	/// </summary>
	public class GiftPackComponent : SingleComponent<GiftPackComponent>
	{
		/// <summary>The push that tells a client the dates of a theme's gift packs.</summary>
		public const int ActiveDateMessage = 530;

		/// <summary>
		/// Tells the role, when it is online, the dates of the theme's gift packs: the theme id,
		/// its start and end (unix seconds) and the packs' duration (ThemesConfig Duration).
		/// </summary>
		public void TryPushActiveDate(Role role, Theme theme, int id, long start, long end, int duration)
		{
			role.SendMessage(ActiveDateMessage, new DData("id", id, "start", start, "end", end, "duration", duration));
		}
	}
}
