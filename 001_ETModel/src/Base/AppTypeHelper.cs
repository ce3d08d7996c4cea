namespace ETModel
{
	public static class AppTypeHelper
	{
		/// <summary>
		/// Whether a process of the given roles plays one of the wanted roles.
		/// </summary>
		public static bool Is(AppType appType, AppType wanted)
		{
			return (appType & wanted) != 0;
		}
	}
}
