using System;
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The server side of a configured theme: what a role claims of it.
	/// </summary>
	public interface IThemeHandler
	{
		int ID { get; }

		string Name { get; }

		string DoBonus(Role role, int no);

		string DoBonusTask(Role role, int task);
	}

	/// <summary>
	/// The handler of a theme (one ThemesConfig row), and the base of every handler class named in
	/// its Handler column: it starts and stops with the theme's times (the component's
	/// TimeScheduler), and on a role's entry it opens the role's run of the theme, steps it on a
	/// new day, and closes it once the theme is over, mailing what the role finished and did not
	/// claim.
	/// </summary>
	public class Theme_Expired : IThemeHandler
	{
		public ThemesConfig Config { get; private set; }

		public int ID => Config.Id;

		/// <summary>The key of the role's run of the theme (its id).</summary>
		public int Index => ID;

		public string Name => Config.Name;

		public long StartTime => Config.StartTime;

		public long EndTime => Config.EndTime;

		/// <summary>False for a theme this server does not run: it gets no timer.</summary>
		public virtual bool Support => true;

		private bool m_Started;

		/// <summary>Whether the theme has started and not stopped.</summary>
		public bool IsOpening() => m_Started;

		internal void Init(ThemesConfig config, TimeScheduler scheduler)
		{
			Config = config;
			OnInitialized();
			if (Support)
			{
				StartTimer();
				scheduler.Add(this);
			}
		}

		internal void Start(TimeScheduler scheduler) => OnStart(scheduler);

		internal void Stop(TimeScheduler scheduler) => OnStop(scheduler);

		internal void Dispose() => OnDispose();

		protected virtual void OnInitialized()
		{
		}

		protected virtual void OnDispose()
		{
		}

		/// <summary>The theme's own timer, for a theme run in stages; none by default.</summary>
		protected virtual void StartTimer()
		{
		}

		protected virtual void OnStart(TimeScheduler scheduler)
		{
			m_Started = true;
			if (Config.Type == nameof(ThemeRush))
			{
				SingleComponent<ThemeComponent>.Instance.GetModule<ThemeRushModule>("ThemeRush").Start(ID, StartTime);
			}
			Log.Info($"theme {Name}/{ID} starts");
		}

		protected virtual void OnStop(TimeScheduler scheduler)
		{
			m_Started = false;
			SingleComponent<ThemeComponent>.Instance.GetModule<ThemeRushModule>("ThemeRush").Stop(ID);
			Log.Info($"theme {Name}/{ID} stops");
		}

		/// <summary>
		/// A role enters: its run of an earlier start, or of a theme now over, closes; a run opens
		/// while the theme is on; the run steps when the role first sees a later day of it.
		/// </summary>
		internal void EnterWorld(Role role)
		{
			Theme theme = role.GetTheme(Index);
			if (theme != null && (theme.StartTime != StartTime || !IsOpening()))
			{
				OnClose(role, theme);
				role.Themes.Remove(theme.Index);
				theme = null;
			}
			if (!IsOpening())
			{
				return;
			}
			if (theme == null)
			{
				theme = role.Themes.Add(ID, Config.Type);
				theme.StartTime = StartTime;
				theme.EndTime = EndTime;
				theme.Loops = Config.QueryInt("Loops");
				theme.Step = GetStep(theme);
				OnOpen(role, theme);
			}
			int step = GetStep(theme);
			if (step > theme.Step)
			{
				theme.Step = step;
				OnStep(role, theme);
			}
			SyncModule(role);
		}

		/// <summary>Whole days from the day the run started to today; 0 for a theme with no start.</summary>
		private static int GetStep(Theme theme)
		{
			return theme.StartTime <= 0 ? 0 : Math.Max(0, (DateMgr.Game.GetDayStartTime() - DateMgr.Game.GetDayStartTime((int)theme.StartTime)) / 86400);
		}

		/// <summary>Brings the role's run up to the theme's shared state: a rush run gets the shared progress.</summary>
		protected virtual void SyncModule(Role role)
		{
			if (role.GetTheme(Index) is ThemeRush theme)
			{
				theme.ShareProgValue = SingleComponent<ThemeComponent>.Instance.GetModule<ThemeRushModule>("ThemeRush").GetProgress(theme);
			}
		}

		protected virtual void OnOpen(Role role, Theme theme)
		{
		}

		protected virtual void OnStep(Role role, Theme theme)
		{
		}

		protected virtual void OnClose(Role role, Theme theme)
		{
			DoExpiredBonus(role, theme);
		}

		/// <summary>Claims an entry the role finished; null when done, else the error key.</summary>
		public virtual string DoBonus(Role role, int no)
		{
			return "Data_Error";
		}

		public virtual string DoBonusTask(Role role, int task)
		{
			return "Data_Error";
		}

		/// <summary>Mails the entries the role finished (its progress reached their Cond) and did not claim.</summary>
		protected virtual void DoExpiredBonus(Role role, Theme theme, bool expired = true)
		{
			ThemeConfigCategory category = Config.GetCategory();
			if (category == null)
			{
				return;
			}
			List<BonusInfo> infos = new List<BonusInfo>();
			foreach (ThemeConfig config in category.GetConfigs(theme.Loops).Values)
			{
				if (!Theme.BonusFlag.Check(theme, config.No) && theme.ProgValue >= config.Cond)
				{
					Theme.BonusFlag.Set(theme, config.No, true);
					LogToDB(role, config.No, expired, false);
					infos.AddRange(config.GetBonusInfos());
				}
			}
			if (infos.Count > 0)
			{
				SendBonus(role, theme, infos, expired);
			}
		}

		protected void SendBonus(Role role, Theme theme, List<BonusInfo> infos, bool expired)
		{
			MailComponentSystem.Post(Mail.Personal.Create(Name, expired ? "Activity_Expired" : "Activity_Step").SetAttach(infos, Name), role.Guid);
		}

		protected void LogToDB(Role role, int no, bool expired, bool vip)
		{
			Log.Info($"role {role.Guid} theme {Name}/{ID} bonus {no}{(vip ? " vip" : "")}{(expired ? " expired" : "")}");
		}
	}

	/// <summary>
	/// Starts and stops each theme handler at its times: a ChainTimer over its start and, when it
	/// has one, its end.
	/// </summary>
	public class TimeScheduler
	{
		private readonly List<ChainTimer> m_Timers = new List<ChainTimer>();

		public void Add(Theme_Expired handler)
		{
			ChainTimer timer = handler.EndTime > 0 ? new ChainTimer(handler.StartTime, handler.EndTime) : new ChainTimer(handler.StartTime);
			m_Timers.Add(timer.SetHandler(t => OnTimer(handler, t)).Start());
			if (timer.State == 1)
			{
				handler.Start(this);
			}
		}

		private void OnTimer(Theme_Expired handler, ChainTimer timer)
		{
			if (timer.State == 1)
			{
				handler.Start(this);
			}
			else
			{
				handler.Stop(this);
			}
		}

		public void Clear()
		{
			m_Timers.ForEach(timer => timer.Dispose());
			m_Timers.Clear();
		}
	}
}
