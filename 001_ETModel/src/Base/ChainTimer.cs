using System;
using System.Linq;

namespace ETModel
{
	/// <summary>
	/// A chain of times (unix seconds, ascending): its state is how many of them have passed, 0
	/// before the first. Started, it calls its handler at each time it reaches, on the main loop
	/// (TimerComponent).
	/// </summary>
	public class ChainTimer : IDisposable
	{
		private readonly long[] m_Nodes;
		private Action<ChainTimer> m_Handler;
		private bool m_Disposed;

		public ChainTimer(params long[] nodes)
		{
			m_Nodes = nodes;
		}

		public int State { get; private set; }

		public int LastState => m_Nodes.Length;

		public ChainTimer SetHandler(Action<ChainTimer> handler)
		{
			m_Handler = handler;
			return this;
		}

		/// <summary>The time the state begins at; 0 for state 0 and past the last.</summary>
		public long GetStateTime(int state)
		{
			return state > 0 && state <= LastState ? m_Nodes[state - 1] : 0;
		}

		/// <summary>The state at a time.</summary>
		public int GetTimeState(long time)
		{
			return m_Nodes.Count(node => node <= time);
		}

		/// <summary>Takes the state of now, then waits for each later time; the handler is not called for the state it starts in.</summary>
		public ChainTimer Start()
		{
			State = GetTimeState(DateMgr.Game.Now);
			Wait().Coroutine();
			return this;
		}

		private async ETVoid Wait()
		{
			while (!m_Disposed && State < LastState)
			{
				await TimerComponent.Instance.WaitAsync(Math.Max(0, m_Nodes[State] - DateMgr.Game.Now) * 1000);
				if (m_Disposed)
				{
					return;
				}
				State = Math.Max(State + 1, GetTimeState(DateMgr.Game.Now));
				m_Handler?.Invoke(this);
			}
		}

		public void Dispose()
		{
			m_Disposed = true;
		}
	}
}
