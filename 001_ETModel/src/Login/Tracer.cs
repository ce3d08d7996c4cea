using System.Collections.Generic;
using System.Diagnostics;

namespace ETModel
{
	/// <summary>
	/// Traces one flow (the login) per key: lines to the log and the time between
	/// BeginSample and EndSample.
	/// </summary>
	public class Tracer
	{
		public static Tracer Login { get; } = new Tracer("login");

		private readonly string m_Name;
		private readonly Dictionary<string, Stopwatch> m_Samples = new Dictionary<string, Stopwatch>();

		public Tracer(string name)
		{
			m_Name = name;
		}

		public void Trace(string key, string format, params object[] args)
		{
			Log.Info($"[{m_Name}:{key}] {string.Format(format, args)}");
		}

		public void BeginSample(string key)
		{
			m_Samples[key] = Stopwatch.StartNew();
		}

		public void EndSample(string key)
		{
			if (m_Samples.Remove(key, out Stopwatch watch))
			{
				Log.Info($"[{m_Name}:{key}] took {watch.ElapsedMilliseconds} ms");
			}
		}
	}
}
