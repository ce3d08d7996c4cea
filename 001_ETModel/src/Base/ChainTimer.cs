using System;
using System.Linq;

namespace ETModel
{
	/// <summary>
	/// A chain of states, each from its time on (unix seconds, ascending): its state is the one
	/// whose time has passed last, 0 before the first. States are numbered 1, 2, ... unless given.
	/// Started, it calls its handler at each time it reaches, on the main loop (TimerComponent).
	/// </summary>
	public class ChainTimer : IDisposable
	{
		private readonly int[] m_States;
		private readonly long[] m_Times;
		private Action<ChainTimer> m_Handler;
		private bool m_Disposed;
		private int m_Passed;

		public ChainTimer(params long[] times) : this(Enumerable.Range(1, times.Length).ToArray(), times)
		{
		}

		public ChainTimer(int[] states, long[] times)
		{
			m_States = states;
			m_Times = times;
		}

		public int State => m_Passed > 0 ? m_States[m_Passed - 1] : 0;

		public int LastState => m_States[m_States.Length - 1];

		public ChainTimer SetHandler(Action<ChainTimer> handler)
		{
			m_Handler = handler;
			return this;
		}

		/// <summary>The time the state begins at; 0 for a state the chain has not.</summary>
		public long GetStateTime(int state)
		{
			int index = Array.IndexOf(m_States, state);
			return index < 0 ? 0 : m_Times[index];
		}

		/// <summary>The time the current state began at; 0 before the first.</summary>
		public long GetNodeTime()
		{
			return m_Passed > 0 ? m_Times[m_Passed - 1] : 0;
		}

		/// <summary>The state at a time; -1 before the first.</summary>
		public int GetTimeState(long time)
		{
			int passed = m_Times.Count(t => t <= time);
			return passed > 0 ? m_States[passed - 1] : -1;
		}

		/// <summary>The state so many seconds after the first state's time.</summary>
		public int FindState(int offsetSec)
		{
			return GetTimeState(m_Times[0] + offsetSec);
		}

		/// <summary>Takes the state of now, then waits for each later time; the handler is not called for the state it starts in.</summary>
		public ChainTimer Start()
		{
			m_Passed = m_Times.Count(t => t <= DateMgr.Game.Now);
			Wait().Coroutine();
			return this;
		}

		private async ETVoid Wait()
		{
			while (!m_Disposed && m_Passed < m_Times.Length)
			{
				await TimerComponent.Instance.WaitAsync(Math.Max(0, m_Times[m_Passed] - DateMgr.Game.Now) * 1000);
				if (m_Disposed)
				{
					return;
				}
				m_Passed = Math.Max(m_Passed + 1, m_Times.Count(t => t <= DateMgr.Game.Now));
				m_Handler?.Invoke(this);
			}
		}

		public void Dispose()
		{
			m_Disposed = true;
		}
	}
}
