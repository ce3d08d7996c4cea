namespace ETModel
{
	public static class LogUtil
	{
		/// <summary>
		/// Logs an item's movement: dir 1 in, 0 or -1 out; restored when it comes back from a
		/// snapshot.
		/// </summary>
		public static void LogItem(Role role, int classId, int dir, int amount, string from, bool restored = false)
		{
			Log.Info($"role {role.Guid} item {classId} {(dir > 0 ? "+" : "-")}{amount} ({from}{(restored ? ", restored" : "")})");
		}
	}
}
