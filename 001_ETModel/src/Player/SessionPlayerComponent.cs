namespace ETModel
{
	/// <summary>
	/// Binds a client's session to its player; when the session closes, the player leaves.
	/// </summary>
	public class SessionPlayerComponent : Component
	{
		public Player Player { get; set; }

		protected override void OnDisposed()
		{
			if (Player != null && Player.Session == Parent)
			{
				Game.EventSystem.Run(EventIdType.PlayerOffline, Player);
			}
			base.OnDisposed();
		}
	}
}
