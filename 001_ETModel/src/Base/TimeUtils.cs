namespace ETModel
{
	/// <summary>
	/// Spans of time in seconds.
	/// </summary>
	public static class TimeUtils
	{
		public const int OneDaySecond = 86400;
	}
}
