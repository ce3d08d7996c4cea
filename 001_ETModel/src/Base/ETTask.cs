using System.Runtime.CompilerServices;

namespace ETModel
{
	[AsyncMethodBuilder(typeof(ETAsyncTaskMethodBuilder))]
	public class ETTask : ETTaskCompletion
	{
		public static ETTask CompletedTask { get; } = CreateCompleted();

		private static ETTask CreateCompleted()
		{
			ETTask task = new ETTask();
			task.SetResult();
			return task;
		}

		/// <summary>
		/// A new pending task; tasks are not pooled, so the flag changes nothing.
		/// </summary>
		public static ETTask Create(bool fromPool = false)
		{
			return new ETTask();
		}

		public ETTask GetAwaiter() => this;

		public void GetResult()
		{
			ThrowIfFailed();
		}

		public void SetResult()
		{
			Complete(null);
		}
	}
}
