using System.Collections.Generic;
using System.Linq;

namespace ETModel
{
	/// <summary>
	/// An activity table: its rows by ascending Cond, and its task rows (Group above 0) by group.
	/// </summary>
	public abstract class ActivityConfigCategory : ACategory<ActivityConfig>
	{
		private Dictionary<int, ActivityConfig> m_Configs = new Dictionary<int, ActivityConfig>();

		private Dictionary<int, List<ActivityConfig>> m_Groups = new Dictionary<int, List<ActivityConfig>>();

		protected override void OnInitialized()
		{
			foreach (ActivityConfig config in Values)
			{
				config.Initialize();
			}
			m_Configs = Values.OrderBy(c => c.Cond).ThenBy(c => c.Id).ToDictionary(c => c.Id);
			m_Groups = m_Configs.Values.Where(c => c.Group > 0).GroupBy(c => c.Group).OrderBy(g => g.Key).ToDictionary(g => g.Key, g => g.ToList());
		}

		/// <summary>The rows by id, in ascending Cond.</summary>
		public Dictionary<int, ActivityConfig> GetConfigs()
		{
			return m_Configs;
		}

		/// <summary>The task rows of each group, the groups ascending, each group's in ascending Cond.</summary>
		public Dictionary<int, List<ActivityConfig>> GetGroupTasks()
		{
			return m_Groups;
		}
	}
}
