using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The game server's themes: a handler for each ThemesConfig row that is on, the modules the
	/// themes share by name, and the scheduler that starts and stops them.
	/// </summary>
	public class ThemeComponent : SingleComponent<ThemeComponent>
	{
		public Dictionary<int, Theme_Expired> Handlers { get; } = new Dictionary<int, Theme_Expired>();

		/// <summary>The handlers of the rows whose Handler is an activity's (an AActivityHandler).</summary>
		public Dictionary<int, AActivityHandler> Activities { get; } = new Dictionary<int, AActivityHandler>();

		public Dictionary<string, object> Modules { get; } = new Dictionary<string, object>();

		/// <summary>The zone handlers of a Cross process, by theme id.</summary>
		public Dictionary<int, AZoneThemeHandler> ZoneHandlers { get; } = new Dictionary<int, AZoneThemeHandler>();

		public TimeScheduler Scheduler { get; } = new TimeScheduler();
	}

	[ObjectSystem]
	public class ThemeComponentAwakeSystem : AwakeSystem<ThemeComponent>
	{
		public override void Awake(ThemeComponent self)
		{
			self.Modules["ThemeRush"] = new ThemeRushModule();
			self.Modules["RallyRush"] = new RallyRushModule();
			self.Modules["ThemeBoss"] = new ThemeBossGameModule();
			self.Modules["VoidClashBattle"] = new VoidClashBattleModule();
			self.Modules["ZoneThemeBoss"] = new ThemeModule<ThemeBossData>();
			self.Load(false);
		}
	}

	/// <summary>The rush module's tick: the shared progress that changed reaches the players online.</summary>
	[ObjectSystem]
	public class ThemeComponentUpdateSystem : UpdateSystem<ThemeComponent>
	{
		public override void Update(ThemeComponent self)
		{
			self.GetModule<ThemeRushModule>("ThemeRush").Update();
		}
	}

	public static partial class ThemeComponentSystem
	{
		/// <summary>
		/// Builds a handler for each theme that is on, of the class its Handler column names, and
		/// schedules it (an activity's handler goes to Activities); a reload first disposes of the
		/// handlers it had.
		/// </summary>
		public static void Load(this ThemeComponent self, bool reload)
		{
			foreach (Theme_Expired handler in self.Handlers.Values)
			{
				handler.Dispose();
			}
			self.Handlers.Clear();
			foreach (AActivityHandler activity in self.Activities.Values)
			{
				activity.Dispose();
			}
			self.Activities.Clear();
			self.Scheduler.Clear();
			foreach (ThemesConfig config in ThemesConfigCategory.Instance.Values.Where(c => !c.Disable && AppTypeHelper.Is(App.AppType, AppType.GameServer)))
			{
				string name = string.IsNullOrEmpty(config.Handler) ? nameof(Theme_Expired) : config.Handler;
				Type type = typeof(ThemeComponent).Assembly.GetType($"{nameof(ETHotfix)}.{name}");
				if (type == null)
				{
					Log.Error($"theme {config.Id}: no handler {name}");
					continue;
				}
				if (typeof(AActivityHandler).IsAssignableFrom(type))
				{
					AActivityHandler activity = (AActivityHandler)Activator.CreateInstance(type);
					self.Activities.Add(config.Id, activity);
					activity.Init(config);
					continue;
				}
				Theme_Expired handler = (Theme_Expired)Activator.CreateInstance(type);
				self.Handlers.Add(config.Id, handler);
				handler.Init(config, self.Scheduler);
			}
			self.LoadZone();
			Log.Info($"themes {(reload ? "reloaded" : "loaded")}: {self.Handlers.Count}");
		}

		public static T GetHandler<T>(this ThemeComponent self, int id) where T : class, IThemeHandler
		{
			return self.Handlers.GetValueOrDefault(id) as T;
		}

		public static IThemeHandler GetHandler(this ThemeComponent self, int id)
		{
			return self.Handlers.GetValueOrDefault(id);
		}

		public static IThemeRankHandler GetRankHandler(this ThemeComponent self, int id)
		{
			return self.Handlers.GetValueOrDefault(id) as IThemeRankHandler;
		}

		/// <summary>
		/// Puts the role's score in the theme's rank list of that date (0: the list going on) when
		/// it beats the one there.
		/// </summary>
		public static void TryInsertRank(this ThemeComponent self, Role role, Theme theme, long score, long rankDate = 0)
		{
			if (self.GetRankHandler(theme.ID) is IThemeRankHandler handler)
			{
				RankList.TryInsertAsync(0, theme.ID, rankDate != 0 ? rankDate : handler.RankDate, role.Guid, score).Coroutine();
			}
		}

		/// <summary>Why the role cannot claim the entry of the theme now, or null; whether it was claimed is the handler's to check.</summary>
		public static string CheckBonus(this ThemeComponent self, Role role, int id, int no)
		{
			Theme theme = role.GetTheme(id);
			if (theme == null || !theme.IsOpening() || self.GetHandler(id) == null)
			{
				return "Activity_Expired";
			}
			if (theme.GetConfig(no) == null)
			{
				return "Data_Error";
			}
			return theme.IsFinish(no) ? null : theme.GetUnfinishError(no);
		}

		/// <summary>Claims a finished entry of the theme; null when done, else the error key.</summary>
		public static string DoBonus(this ThemeComponent self, Role role, int id, int no)
		{
			return self.CheckBonus(role, id, no) ?? self.GetHandler(id).DoBonus(role, no);
		}

		/// <summary>Why the role cannot claim the task of the theme now, or null.</summary>
		public static string CheckBonusTask(this ThemeComponent self, Role role, int id, int taskId)
		{
			Theme theme = role.GetTheme(id);
			if (theme == null || !theme.IsOpening() || self.GetHandler(id) == null)
			{
				return "Activity_Expired";
			}
			if (theme.GetTaskConfig(taskId) == null || theme.IsTaskBonused(taskId))
			{
				return "Data_Error";
			}
			return theme.IsTaskFinish(taskId) ? null : theme.GetUnfinishError(taskId);
		}

		/// <summary>Adds progress to the role's tasks of the theme whose argument is arg.</summary>
		public static void AddTaskProg(this ThemeComponent self, Role role, int id, int value, int arg)
		{
			Theme theme = role.GetTheme(id);
			if (theme == null || !theme.IsOpening())
			{
				return;
			}
			foreach (ThemeTaskConfig task in theme.GetTasks()?.Values.Where(t => t.TaskArg == arg) ?? Enumerable.Empty<ThemeTaskConfig>())
			{
				theme.AddTaskProgress(task.Id, value, task.Task);
			}
		}

		public static T GetModule<T>(this ThemeComponent self, string name) where T : class
		{
			return self.Modules.GetValueOrDefault(name) as T;
		}

		/// <summary>
		/// A role enters: on the first entry of a day its runs get their daily update; its runs of
		/// themes no longer configured are dropped, then each theme opens, steps or closes the
		/// role's run, and so does each activity.
		/// </summary>
		public static void OnEnterWorld(this ThemeComponent self, Role role)
		{
			int day = DateMgr.Game.GetLocalDay();
			if (role.Themes.GetInt("day", 0) != day)
			{
				role.Themes.UpdateDaily();
				role.Themes.SetInt("day", day);
			}
			foreach (Theme theme in role.Themes.Values.Where(t => !self.Handlers.ContainsKey(t.ID)))
			{
				role.Themes.Remove(theme.Index);
			}
			foreach (Theme_Expired handler in self.Handlers.Values)
			{
				handler.EnterWorld(role);
			}
			foreach (AActivityHandler activity in self.Activities.Values)
			{
				activity.EnterWorld(role);
			}
		}
	}
}
