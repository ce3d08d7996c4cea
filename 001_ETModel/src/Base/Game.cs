namespace ETModel
{
	public static class Game
	{
		public static EventSystem EventSystem { get; } = new EventSystem();

		/// <summary>
		/// The root that holds the components of this process's roles.
		/// </summary>
		public static Entity Scene { get; } = new Entity();
	}
}
