using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A theme (Id: its id): its name, kind (ThemeId), the times it runs between (0: unbounded),
	/// whether it is off, its handler and role-state classes (Handler, Type), the loop variant of
	/// its table (Loops), and the files of its own tables (Config, TaskConfig, Config2, Config3).
	/// Also: its item (Item; what a role gains of it is credited to the run's progress), the item
	/// its play costs (CostItem), the event items turned into compensation when it ends (Items),
	/// the span handed to the gift pack it pushes (Duration), the hero it measures (RefConfig) or
	/// its hero group (GroupId), whether its gift groups exclude each other (Mutex), the function a
	/// role needs for it (UnlockKind) and whether it sells its upgrade (Upgrade).
	/// </summary>
	public class ThemesConfig : IConfig
	{
		protected string m_Name;
		public string Name { get { Initialize(); return m_Name; } protected set { m_Name = value; } }
		protected int m_ThemeId;
		public int ThemeId { get { Initialize(); return m_ThemeId; } protected set { m_ThemeId = value; } }
		protected long m_StartTime;
		public long StartTime { get { Initialize(); return m_StartTime; } protected set { m_StartTime = value; } }
		protected long m_EndTime;
		public long EndTime { get { Initialize(); return m_EndTime; } protected set { m_EndTime = value; } }
		protected bool m_Disable;
		public bool Disable { get { Initialize(); return m_Disable; } protected set { m_Disable = value; } }
		protected int[] m_Items;
		public int[] Items { get { Initialize(); return m_Items; } protected set { m_Items = value; } }
		protected int m_Duration;
		public int Duration { get { Initialize(); return m_Duration; } protected set { m_Duration = value; } }
		protected int m_RefConfig;
		public int RefConfig { get { Initialize(); return m_RefConfig; } protected set { m_RefConfig = value; } }
		protected int m_GroupId;
		public int GroupId { get { Initialize(); return m_GroupId; } protected set { m_GroupId = value; } }
		protected bool m_Mutex;
		public bool Mutex { get { Initialize(); return m_Mutex; } protected set { m_Mutex = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Name = QueryString("Name");
			ThemeId = QueryInt("ThemeId");
			StartTime = DB.QueryLong("StartTime");
			EndTime = DB.QueryLong("EndTime");
			Disable = QueryBoolean("Disable");
			Items = QueryIntArrayS("Items");
			Duration = QueryInt("Duration");
			RefConfig = QueryInt("RefConfig");
			GroupId = QueryInt("GroupId");
			Mutex = QueryBoolean("Mutex");

			return base.Initialize();
		}

		/// <summary>The theme's item (Item column; 0: none).</summary>
		public int GetItem() => QueryInt("Item");

		/// <summary>The item a play of the theme costs (CostItem column; 0: none).</summary>
		public int GetCostItem() => QueryInt("CostItem");

		/// <summary>Whether the role has the theme's function open (UnlockKind column; 0: always).</summary>
		public bool IsUnlock(Role role)
		{
			return role.IsUnlock(QueryInt("UnlockKind"));
		}

		/// <summary>
		/// When the run's current day step began: the run steps at each midnight after the day it
		/// started on, so step n begins n days after that day's start.
		/// </summary>
		public long GetStepTime(Theme theme)
		{
			return DateMgr.Game.GetDayStartTime((int)theme.StartTime) + theme.Step * 86400L;
		}

		/// <summary>When the run's next day step begins.</summary>
		public long GetNextStepTime(Theme theme)
		{
			return GetStepTime(theme) + TimeUtils.OneDaySecond;
		}

		/// <summary>The text of a week card's daily mail: the card and the day of it.</summary>
		public static string GetMailWeekCard(string name, int day)
		{
			return Mail.Localize("Mail_WeekCardContent", name, day);
		}

		/// <summary>The class of its server handler (Handler column); Theme_Expired when empty.</summary>
		public string Handler => QueryString("Handler");

		/// <summary>The class of a role's state in it (Type column, a Theme subclass); Theme when empty.</summary>
		public string Type => QueryString("Type");

		/// <summary>The theme's table named in its Config column (a ConfigFile), or null.</summary>
		public ThemeConfigCategory GetCategory()
		{
			return ConfigComponent.Instance.GetCategory(QueryString("Config")) as ThemeConfigCategory;
		}

		/// <summary>The theme's task table named in its TaskConfig column, or null.</summary>
		public ThemeTaskConfigCategory GetTaskCategory()
		{
			return ConfigComponent.Instance.GetCategory(QueryString("TaskConfig")) as ThemeTaskConfigCategory;
		}

		/// <summary>The theme's table named in its Config2 column (a ConfigFile), or null.</summary>
		public T GetCategory2<T>() where T : ACategory
		{
			return ConfigComponent.Instance.GetCategory(QueryString("Config2")) as T;
		}

		/// <summary>The theme's table named in its Config3 column, or null.</summary>
		public T GetCategory3<T>() where T : ACategory
		{
			return ConfigComponent.Instance.GetCategory(QueryString("Config3")) as T;
		}
	}

	[Config(AppType.Server)]
	public class ThemesConfigCategory : ACategory<ThemesConfig>
	{
		public static ThemesConfigCategory Instance;

		public override Type ConfigType => typeof(ThemesConfig);
		public override string ConfigFile => "Theme/ThemesConfig";

		private Dictionary<int, List<int>> m_ItemThemes = new Dictionary<int, List<int>>();

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		protected override void OnInitialized()
		{
			m_ItemThemes = Values.Where(c => c.GetItem() > 0).GroupBy(c => c.GetItem())
				.ToDictionary(g => g.Key, g => g.Select(c => c.Id).ToList());
		}

		/// <summary>The themes whose item (Item column) is the item; null for none.</summary>
		public IEnumerable<int> GetIDByItem(int classId)
		{
			return m_ItemThemes.GetValueOrDefault(classId);
		}

		/// <summary>Whether the theme sells its upgrade, every paid entry at once (Upgrade column).</summary>
		public bool CanUpgrade(int id)
		{
			return Get(id)?.QueryBoolean("Upgrade") ?? false;
		}
	}

	/// <summary>
	/// An exercise battle (Id: its id): the role level it opens at and its bonus (BonusId1/BonusNum1, ...).
	/// </summary>
	public class ExerciseDataConfig : IConfig
	{
		protected int m_Level;
		public int Level { get { Initialize(); return m_Level; } protected set { m_Level = value; } }

		public ExerciseDataConfig()
		{
			m_HasBonus = true;
		}

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Level = QueryInt("Level");

			return base.Initialize();
		}

		public bool CheckUnlock(Player player)
		{
			return player.Level >= Level;
		}
	}

	[Config(AppType.Server)]
	public class ExerciseDataConfigCategory : ACategory<ExerciseDataConfig>
	{
		public static ExerciseDataConfigCategory Instance;

		public override Type ConfigType => typeof(ExerciseDataConfig);
		public override string ConfigFile => "Exercise/ExerciseDataConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}

	/// <summary>
	/// An exercise reward (Id: its id): the exercises to win for it, and its bonus.
	/// </summary>
	public class ExerciseRewardConfig : IConfig
	{
		protected int[] m_Exercises;
		public int[] Exercises { get { Initialize(); return m_Exercises; } protected set { m_Exercises = value; } }

		public ExerciseRewardConfig()
		{
			m_HasBonus = true;
		}

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Exercises = QueryIntArrayS("Exercises");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class ExerciseRewardConfigCategory : ACategory<ExerciseRewardConfig>
	{
		public static ExerciseRewardConfigCategory Instance;

		public override Type ConfigType => typeof(ExerciseRewardConfig);
		public override string ConfigFile => "Exercise/ExerciseRewardConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}

	public static class ExerciseSystem
	{
		/// <summary>
		/// The role's run of a theme of a kind (ThemesConfig ThemeId), or null.
		/// </summary>
		public static Theme GetThemeByType(this Role role, ThemeConstants.Type type)
		{
			return role.Themes.Values.FirstOrDefault(t => ThemesConfigCategory.Instance.Get(t.ID)?.ThemeId == (int)type);
		}

		/// <summary>
		/// How many of the reward's exercises the role has won (num) of how many it names (count).
		/// </summary>
		public static void GetExerciseReceive(this Player player, ExerciseRewardConfig config, ref int num, ref int count)
		{
			count = config.Exercises.Length;
			num = config.Exercises.Count(player.IsExercise);
		}
	}
}
