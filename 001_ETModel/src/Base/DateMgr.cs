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

		/// <summary>Now as local "yyyy-MM-dd HH:mm:ss".</summary>
		public string NowFormat => ToLocal(Now).ToString("yyyy-MM-dd HH:mm:ss");

		public string NowStdFormat => NowFormat;

		/// <summary>A time in the local format given.</summary>
		public string GetTimeDesc(long time, string format) => ToLocal(time).ToString(format);

		private static DateTime ToLocal(long time) => DateTimeOffset.FromUnixTimeSeconds(time).LocalDateTime;

		/// <summary>The unix time of the local midnight that starts the day of the time.</summary>
		public int GetDayStartTime(long time)
		{
			return (int)new DateTimeOffset(ToLocal(time).Date).ToUnixTimeSeconds();
		}

		public int GetDayStartTime(int time) => GetDayStartTime((long)time);

		public int GetDayStartTime() => GetDayStartTime(Now);

		/// <summary>The local day number of the time: local days since 1970-01-01.</summary>
		public int GetLocalDay(long time)
		{
			return (int)(ToLocal(time).Date - DateTime.UnixEpoch).TotalDays;
		}

		public int GetLocalDay() => GetLocalDay(Now);

		/// <summary>The local days from the day of start to the day of end (0 on the same day).</summary>
		public int GetDaySpan(long start, int end)
		{
			return GetLocalDay(end) - GetLocalDay(start);
		}

		public int GetHourOfDay() => ToLocal(Now).Hour;
	}
}
