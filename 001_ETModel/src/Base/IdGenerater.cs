using System;
using System.Threading;

namespace ETModel
{
	/// <summary>
	/// Unique ids: the app id in bits 47 to 62, then seconds since 2020 and a per-second counter.
	/// </summary>
	public static class IdGenerater
	{
		private static readonly long s_Epoch = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks / TimeSpan.TicksPerSecond;
		private static long s_Last;

		public static long GenerateId()
		{
			long seconds = DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond - s_Epoch;
			long candidate = ((long)(App.AppId & 0xFFFF) << 47) | (seconds << 16);
			while (true)
			{
				long last = Interlocked.Read(ref s_Last);
				long next = Math.Max(candidate, last + 1);
				if (Interlocked.CompareExchange(ref s_Last, next, last) == last)
				{
					return next;
				}
			}
		}
	}
}
