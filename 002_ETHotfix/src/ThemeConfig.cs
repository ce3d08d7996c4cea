using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A row of a theme's table: the loop variant it belongs to (Loops), its entry number (No),
	/// its conditions and shop columns; each theme table's row derives from it and reads its own
	/// columns. The base reads the columns any theme table may have: Group, Custom, the purchase
	/// costs (CostItems/CostNums) and a prize row's item (ItemId/Num).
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

		protected int m_Group;
		/// <summary>The group the entry belongs to (a present's choice group, ...).</summary>
		public int Group { get { Initialize(); return m_Group; } protected set { m_Group = value; } }
		protected int[] m_Custom;
		/// <summary>The pool type of each slot the role fills in itself (ThemeGiftCustomPoolConfig Type).</summary>
		public int[] Custom { get { Initialize(); return m_Custom; } protected set { m_Custom = value; } }
		protected int[] m_CostItems;
		/// <summary>The items a purchase costs, with the amount of each in CostNums.</summary>
		public int[] CostItems { get { Initialize(); return m_CostItems; } protected set { m_CostItems = value; } }
		protected int[] m_CostNums;
		public int[] CostNums { get { Initialize(); return m_CostNums; } protected set { m_CostNums = value; } }
		protected int m_ItemId;
		/// <summary>The item of a prize row, so many (Num) a hit.</summary>
		public int ItemId { get { Initialize(); return m_ItemId; } protected set { m_ItemId = value; } }
		protected int m_Num;
		public int Num { get { Initialize(); return m_Num; } protected set { m_Num = value; } }

		/// <summary>
		/// Reads the columns every theme table may have; a row's own Initialize reads its columns
		/// first and then calls this one.
		/// </summary>
		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Group = QueryInt("Group");
			Custom = QueryIntArrayS("Custom");
			CostItems = QueryIntArrayS("CostItems");
			CostNums = QueryIntArrayS("CostNums");
			ItemId = QueryInt("ItemId");
			Num = QueryInt("Num");

			return base.Initialize();
		}

		/// <summary>The entry's first reward, or null.</summary>
		public BonusInfo GetFirstBonus()
		{
			return GetBonusInfos().FirstOrDefault();
		}

		/// <summary>The part of the entry everyone gets: its first reward.</summary>
		public List<BonusInfo> GetBasicBonusInfo()
		{
			return GetBonusInfos().Take(1).ToList();
		}

		/// <summary>The part of the entry only a VIP gets: its rewards after the first.</summary>
		public List<BonusInfo> GetVipBonusInfos()
		{
			return GetBonusInfos().Skip(1).ToList();
		}

		/// <summary>What one purchase of the entry gives: its bonus columns.</summary>
		public List<BonusInfo> GetFinalBonusInfos()
		{
			return GetBonusInfos();
		}

		/// <summary>An entry with no price is free; the others are paid.</summary>
		public bool IsFree()
		{
			return Price <= 0;
		}

		/// <summary>An entry whose limit (Cond) is -1 sells without limit.</summary>
		public bool IsNoLimit()
		{
			return Cond == -1;
		}

		/// <summary>
		/// Whether the role has the entry's function open (UnlockKind column, 0: none) and the run
		/// has reached the entry's day (UnlockDay column, from 1; 0: the first).
		/// </summary>
		public bool IsUnlock(Role role, Theme theme)
		{
			return role.IsUnlock(QueryInt("UnlockKind")) && theme.StepDays >= QueryInt("UnlockDay");
		}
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

		/// <summary>The entry of the number in a loop variant (the first by default).</summary>
		public ThemeConfig GetConfig(int no, int loops = 0)
		{
			return GetConfigs(loops).GetValueOrDefault(no);
		}

		public ThemeConfig GetFirst(int loops)
		{
			return GetConfigs(loops).Values.FirstOrDefault();
		}

		/// <summary>The largest entry number of a loop variant; 0 for none.</summary>
		public int GetMaxNo(int loops)
		{
			return GetConfigs(loops).Keys.DefaultIfEmpty().Max();
		}

		/// <summary>The entries of the run's loop variant (GetLoopsType) by number.</summary>
		public Dictionary<int, ThemeConfig> GetConfigs(Theme theme)
		{
			return GetConfigs(theme.GetLoopsType());
		}

		public ThemeConfig GetConfig(Theme theme, int no)
		{
			return GetConfig(no, theme.GetLoopsType());
		}

		public ThemeConfig GetFirst(Theme theme)
		{
			return GetFirst(theme.GetLoopsType());
		}

		public ThemeConfig GetLast(Theme theme)
		{
			return GetConfigs(theme).Values.LastOrDefault();
		}

		public int GetMaxNo(Theme theme)
		{
			return GetMaxNo(theme.GetLoopsType());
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

		/// <summary>The task's kind, its row of ThemeTaskPoolConfig.</summary>
		public ThemeTaskPoolConfig Task => ThemeTaskPoolConfigCategory.Instance.Get(TaskId);

		/// <summary>A task of the free line (IsFree column), which the group claims leave to itself.</summary>
		public bool IsFree => QueryBoolean("IsFree");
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

		/// <summary>The tasks of each group by id, the groups ascending.</summary>
		public Dictionary<int, List<ThemeTaskConfig>> GetGroupTasks()
		{
			return m_Groups.ToDictionary(p => p.Key, p => p.Value);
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
