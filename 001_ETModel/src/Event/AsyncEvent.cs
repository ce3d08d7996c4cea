namespace ETModel
{
	/// <summary>
	/// The arguments of the async events.
	/// </summary>
	public static class AsyncEvent
	{
		/// <summary>A role has entered the game server.</summary>
		public struct EnterWorld
		{
			public Role Role;
		}
	}
}
