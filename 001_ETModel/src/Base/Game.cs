namespace ETModel
{
	public static class Game
	{
		public static EventSystem EventSystem { get; } = new EventSystem();

		/// <summary>
		/// The root that holds the components of this process's roles.
		/// </summary>
		public static Entity Scene { get; } = new Entity();

		/// <summary>Set when the process is to end; the main loop then stops.</summary>
		public static bool IsStopping { get; private set; }

		public static void Stop()
		{
			IsStopping = true;
		}
	}
}
