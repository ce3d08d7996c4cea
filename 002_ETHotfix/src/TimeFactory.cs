using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// Output made by the clock: the value made so far (Value) and the time it is balanced to
	/// (Time, unix seconds). Balance turns the whole intervals passed since Time into output.
	/// </summary>
	public class TimeFactory
	{
		public int Value { get; private set; }

		public int Time { get; private set; }

		/// <summary>startNow: a factory never balanced (time 0) starts at the current time.</summary>
		public TimeFactory(int value, int time, bool startNow)
		{
			Value = value;
			Time = time == 0 && startNow ? DateMgr.Game.Now : time;
		}

		/// <summary>
		/// The output of the whole intervals from Time to now, step each; no more than maxSpan
		/// seconds count, older time is dropped. Time moves past the intervals counted, so a
		/// part of one carries over; Value grows by the output, which is answered.
		/// </summary>
		public int Balance(int interval, int step, int maxSpan, int now)
		{
			if (now - Time > maxSpan)
			{
				Time = now - maxSpan;
			}
			int ticks = (now - Time) / interval;
			Time += ticks * interval;
			Value += ticks * step;
			return ticks * step;
		}
	}
}
