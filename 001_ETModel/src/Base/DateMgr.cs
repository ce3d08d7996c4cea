using System;

namespace ETModel
{
	/// <summary>
	/// The game clock: unix seconds, local days and hours.
	/// </summary>
	public class DateMgr
	{
		public static DateMgr Game { get; } = new DateMgr();

		public int Now => (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

		public long GetMillisecond() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

		private static DateTime ToLocal(int time) => DateTimeOffset.FromUnixTimeSeconds(time).LocalDateTime;

		/// <summary>The unix time of the local midnight that starts the day of the time.</summary>
		public int GetDayStartTime(int time)
		{
			return (int)new DateTimeOffset(ToLocal(time).Date).ToUnixTimeSeconds();
		}

		public int GetDayStartTime() => GetDayStartTime(Now);

		public int GetHourOfDay() => ToLocal(Now).Hour;
	}
}
