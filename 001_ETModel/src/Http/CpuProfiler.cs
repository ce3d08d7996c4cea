using System.Diagnostics;

namespace ETModel
{
	/// <summary>
	/// Times one HTTP request; the router logs a slow one.
	/// </summary>
	public class CpuProfiler
	{
		public Stopwatch Watch { get; } = Stopwatch.StartNew();
	}
}
