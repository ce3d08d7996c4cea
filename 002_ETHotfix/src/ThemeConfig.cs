using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A row of a theme's table: the loop variant it belongs to (Loops), its entry number (No),
	/// its conditions and shop columns; each theme table's row derives from it and reads its own
	/// columns.
	/// </summary>
	public abstract class ThemeConfig : IConfig
	{
		public virtual int Loops { get; protected set; }
		public virtual int No { get; protected set; }
		public virtual int Cond { get; protected set; }
		public virtual int Cond2 { get; protected set; }
		public virtual int Worth { get; protected set; }
		public virtual int Price { get; protected set; }
		public virtual int Reset { get; protected set; }
		public virtual string Name { get; protected set; }
		public virtual string Product { get; protected set; }
		public virtual string Icon { get; protected set; }
	}

	/// <summary>
	/// A theme's table: its rows grouped by loop variant, each group by entry number.
	/// </summary>
	public abstract class ThemeConfigCategory : ACategory<ThemeConfig>
	{
		private Dictionary<int, Dictionary<int, ThemeConfig>> m_Loops = new Dictionary<int, Dictionary<int, ThemeConfig>>();

		/// <summary>How many loop variants the table has (its largest Loops + 1).</summary>
		public int MaxLoops { get; private set; }

		protected override void OnInitialized()
		{
			m_Loops = Values.OrderBy(c => c.No).GroupBy(c => c.Loops)
				.ToDictionary(g => g.Key, g => g.GroupBy(c => c.No).ToDictionary(n => n.Key, n => n.First()));
			MaxLoops = Count == 0 ? 0 : Values.Max(c => c.Loops) + 1;
		}

		/// <summary>The entries of a loop variant by number, ascending; empty for none.</summary>
		public Dictionary<int, ThemeConfig> GetConfigs(int loops = 0)
		{
			return m_Loops.GetValueOrDefault(loops) ?? new Dictionary<int, ThemeConfig>();
		}

		public ThemeConfig GetConfig(int loops, int no)
		{
			return GetConfigs(loops).GetValueOrDefault(no);
		}

		/// <summary>The entry of the number in the first loop variant.</summary>
		public ThemeConfig GetConfig(int no)
		{
			return GetConfig(0, no);
		}

		public ThemeConfig GetFirst(int loops)
		{
			return GetConfigs(loops).Values.FirstOrDefault();
		}
	}

	/// <summary>
	/// A row of a theme's task table: the group it belongs to (a stage or a day), the task kind
	/// (TaskId, a ThemeTaskPool id) with its argument and goal, and its reset rule (1: daily).
	/// </summary>
	public abstract class ThemeTaskConfig : IConfig
	{
		public virtual int No { get; protected set; }
		public virtual int Group { get; protected set; }
		public virtual int TaskId { get; protected set; }
		public virtual int Cond { get; protected set; }
		public virtual int TaskArg { get; protected set; }
		public virtual int Reset { get; protected set; }
	}

	/// <summary>
	/// A theme's task table, its tasks by id and grouped by Group.
	/// </summary>
	public abstract class ThemeTaskConfigCategory : ACategory<ThemeTaskConfig>
	{
		private SortedDictionary<int, List<ThemeTaskConfig>> m_Groups = new SortedDictionary<int, List<ThemeTaskConfig>>();

		protected override void OnInitialized()
		{
			m_Groups = new SortedDictionary<int, List<ThemeTaskConfig>>(Values.OrderBy(c => c.Id).GroupBy(c => c.Group)
				.ToDictionary(g => g.Key, g => g.ToList()));
		}

		public Dictionary<int, ThemeTaskConfig> GetTasks()
		{
			return Values.OrderBy(c => c.Id).ToDictionary(c => c.Id);
		}

		/// <summary>The tasks of a group by id; null for none.</summary>
		public List<ThemeTaskConfig> GetTasks(int group)
		{
			return m_Groups.GetValueOrDefault(group);
		}

		/// <summary>The groups, ascending.</summary>
		public IEnumerable<int> GetGroups()
		{
			return m_Groups.Keys;
		}

		/// <summary>The least and largest task id of a group; (0, -1) for none.</summary>
		public (int, int) GetBounds(int group)
		{
			List<ThemeTaskConfig> tasks = GetTasks(group);
			return tasks == null ? (0, -1) : (tasks[0].Id, tasks[tasks.Count - 1].Id);
		}
	}
}
