namespace ETModel
{
	/// <summary>
	/// The numbers of the sync events the model raises.
	/// </summary>
	public static class EventIdType
	{
		/// <summary>A player's session closed (argument: the Player).</summary>
		public const int PlayerOffline = 20001;
	}
}
