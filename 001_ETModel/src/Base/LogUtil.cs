namespace ETModel
{
	public static class LogUtil
	{
		/// <summary>
		/// Logs an item's movement: dir 1 in, -1 out.
		/// </summary>
		public static void LogItem(Role role, int classId, int dir, int amount, string from)
		{
			Log.Info($"role {role.Guid} item {classId} {(dir > 0 ? "+" : "-")}{amount} ({from})");
		}
	}
}
