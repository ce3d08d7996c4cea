using ETModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Starts the server in this process once, the way Program does, for the tests that need it.
	/// </summary>
	public static class TestServer
	{
		private static readonly object s_Lock = new object();
		private static bool s_Started;

		public static void Start()
		{
			lock (s_Lock)
			{
				if (s_Started)
				{
					return;
				}
				ETServer.Program.Start(new Options { AppId = 1 });
				s_Started = true;
			}
		}
	}
}
