/*
 * Keeps pending waits keyed by their due millisecond on DateMgr.Game. WaitAsync files a task under
 * now plus the delay. Each frame, Update completes every key at or before now, earliest first. For
 * example, WaitAsync(500) at 1000 is filed under 1500.
 */
using System.Collections.Generic;
using System.Linq;

namespace ETModel
{
	/// <summary>
	/// Completes the tasks of WaitAsync when their time has come; the main loop drives it.
	/// </summary>
	public class TimerComponent : SingleComponent<TimerComponent>
	{
		private readonly SortedDictionary<long, List<ETTask>> m_Timers = new SortedDictionary<long, List<ETTask>>();

		public ETTask WaitAsync(long milliseconds)
		{
			ETTask task = ETTask.Create(true);
			long time = DateMgr.Game.GetMillisecond() + milliseconds;
			if (!m_Timers.TryGetValue(time, out List<ETTask> tasks))
			{
				m_Timers.Add(time, tasks = new List<ETTask>());
			}
			tasks.Add(task);
			return task;
		}

		public void Update()
		{
			long now = DateMgr.Game.GetMillisecond();
			while (m_Timers.Count > 0)
			{
				KeyValuePair<long, List<ETTask>> first = m_Timers.First();
				if (first.Key > now)
				{
					return;
				}
				// Removed before results are set, so a wait added for the same time goes into a
				// new list.
				m_Timers.Remove(first.Key);
				foreach (ETTask task in first.Value)
				{
					task.SetResult();
				}
			}
		}
	}
}
