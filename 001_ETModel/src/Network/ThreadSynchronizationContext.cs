using System;
using System.Collections.Concurrent;
using System.Threading;

namespace ETModel
{
	/// <summary>
	/// Runs what other threads post (network reads, continuations) on the main loop's thread, so
	/// the game state is only touched there.
	/// </summary>
	public class ThreadSynchronizationContext : SynchronizationContext
	{
		public static ThreadSynchronizationContext Instance { get; } = new ThreadSynchronizationContext();

		private readonly ConcurrentQueue<Action> m_Queue = new ConcurrentQueue<Action>();

		public override void Post(SendOrPostCallback callback, object state)
		{
			Post(() => callback(state));
		}

		public void Post(Action action)
		{
			m_Queue.Enqueue(action);
		}

		/// <summary>
		/// Runs what was posted; the main loop calls it each frame.
		/// </summary>
		public void Update()
		{
			while (m_Queue.TryDequeue(out Action action))
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					Log.Error(e);
				}
			}
		}
	}
}
