using System;
using System.Threading;
using System.Threading.Tasks;
using ETModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Starts the server in this process once, the way Program does, with its main loop on a
	/// thread of its own; Run executes test code on that loop.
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
				new Thread(ETServer.Program.Loop) { IsBackground = true }.Start();
				s_Started = true;
			}
		}

		public static T Run<T>(Func<ETTask<T>> action)
		{
			Start();
			TaskCompletionSource<T> result = new TaskCompletionSource<T>();
			ThreadSynchronizationContext.Instance.Post(() => Await(action, result).Coroutine());
			Assert.True(result.Task.Wait(10000), "the main loop did not finish in time");
			return result.Task.Result;
		}

		private static async ETVoid Await<T>(Func<ETTask<T>> action, TaskCompletionSource<T> result)
		{
			try
			{
				result.SetResult(await action());
			}
			catch (Exception e)
			{
				result.SetException(e);
			}
		}
	}
}
