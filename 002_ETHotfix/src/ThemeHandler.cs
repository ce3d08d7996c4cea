using System;
using System.Collections.Generic;
using System.Linq;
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
	/// The server side of a theme whose roles are ranked: its stage and the date its rank list
	/// began.
	/// </summary>
	public interface IThemeRankHandler : IThemeHandler
	{
		int Stage { get; }

		long RankDate { get; }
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

		/// <summary>Whether the role's run is this handler's run of the theme (it began at the handler's start).</summary>
		protected bool IsServerActivated(Theme theme) => theme.StartTime == StartTime;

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
				role.RemoveTheme(theme);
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
				theme.SetStep(GetStep(theme));
				theme.OnStart();
				OnOpen(role, theme);
			}
			int step = GetStep(theme);
			if (step > theme.Step)
			{
				theme.SetStep(step);
				theme.OnStep();
				OnStep(role, theme);
			}
			SyncModule(role);
		}

		/// <summary>Whole days from the day the run started to today; 0 for a theme with no start.</summary>
		private static int GetStep(Theme theme)
		{
			return theme.StartTime <= 0 ? 0 : Math.Max(0, (DateMgr.Game.GetDayStartTime() - DateMgr.Game.GetDayStartTime(theme.StartTime)) / TimeUtils.OneDaySecond);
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
			DoExpireTaskBonus(role, theme);
		}

		/// <summary>Whether the theme's rules apply now (a staged theme: while it fights or balances).</summary>
		public virtual bool CheckRule()
		{
			return true;
		}

		/// <summary>Pays an entry ThemeComponent.CheckBonus found finished, once; null when done.</summary>
		public virtual string DoBonus(Role role, int no)
		{
			Theme theme = role.GetTheme(Index);
			if (theme.IsBonused(no))
			{
				return "Data_Error";
			}
			theme.SetBonused(no);
			role.GiveBonus(theme.GetBonusInfos(no), Name);
			LogToDB(role, no, false, false);
			return null;
		}

		/// <summary>Pays a task ThemeComponent.CheckBonusTask found finished and not claimed; null when done.</summary>
		public virtual string DoBonusTask(Role role, int task)
		{
			Theme theme = role.GetTheme(Index);
			theme.SetTaskBonused(task);
			role.GiveBonus(theme.GetTaskConfig(task).GetBonusInfos(), Name);
			LogTask(role, task, false, false);
			return null;
		}

		/// <summary>Mails the entries the role finished and did not claim.</summary>
		protected virtual void DoExpiredBonus(Role role, Theme theme, bool expired = true)
		{
			BonusInfos infos = BonusInfos.Create();
			foreach (KeyValuePair<int, ThemeConfig> kv in theme.GetConfigs() ?? new Dictionary<int, ThemeConfig>())
			{
				if (!theme.IsBonused(kv.Key) && theme.IsFinish(kv.Key))
				{
					theme.SetBonused(kv.Key);
					LogToDB(role, kv.Key, expired, false);
					infos.Add(kv.Value.GetBonusInfos());
				}
			}
			if (!infos.IsEmpty)
			{
				SendBonus(role, theme, infos.Export(), expired);
			}
		}

		/// <summary>Mails the tasks the role finished and did not claim.</summary>
		protected virtual void DoExpireTaskBonus(Role role, Theme theme, bool expired = true)
		{
			BonusInfos infos = BonusInfos.Create();
			foreach (KeyValuePair<int, ThemeTaskConfig> kv in theme.GetTasks() ?? new Dictionary<int, ThemeTaskConfig>())
			{
				if (!kv.Value.IsFree && !theme.IsTaskBonused(kv.Key) && theme.IsTaskFinish(kv.Key))
				{
					theme.SetTaskBonused(kv.Key);
					LogTask(role, kv.Key, expired, false);
					infos.Add(kv.Value.GetBonusInfos());
				}
			}
			if (!infos.IsEmpty)
			{
				SendBonus(role, theme, infos.Export(), expired);
			}
		}

		/// <summary>The extra rewards an entry gives beside its own (none by default).</summary>
		protected virtual BonusInfos BuildExtraBonus(Role role, Theme theme, ThemeConfig config)
		{
			return null;
		}

		/// <summary>Gives the extra rewards, when there are any.</summary>
		protected virtual void DoExtraBonus(Role role, Theme theme, BonusInfos infos)
		{
			if (infos != null && !infos.IsEmpty)
			{
				role.GiveBonus(infos.Export(), Name);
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

		protected void LogTask(Role role, int taskId, bool expired, bool vip)
		{
			Log.Info($"role {role.Guid} theme {Name}/{ID} task {taskId}{(vip ? " vip" : "")}{(expired ? " expired" : "")}");
		}
	}

	/// <summary>
	/// A theme with a shop: an entry sells num at a time for its costs (CostItems, CostNums)
	/// until its limit (Cond; -1 none) is bought.
	/// </summary>
	public class Theme_HomoTask : Theme_Expired
	{
		/// <summary>Buys num of an entry; null when done, else the error key.</summary>
		public virtual string DoShop(Role role, int no, int num = 1)
		{
			Theme theme = role.GetTheme(Index);
			ThemeConfig config = theme?.GetConfig(no);
			if (config == null || num <= 0)
			{
				return "Data_Error";
			}
			int limit = theme.GetShopLimit(no);
			if (theme.IsSellout(no) || (limit != -1 && theme.GetQuantity(no) + num > limit))
			{
				return "Activity_Sellout";
			}
			string error = theme.CheckShopLimitExt(no);
			for (int i = 0; error == null && i < config.CostItems.Length; i++)
			{
				error = role.CheckCostX(config.CostItems[i], config.CostNums[i] * num);
			}
			if (error != null)
			{
				return error;
			}
			for (int i = 0; i < config.CostItems.Length; i++)
			{
				role.Cost(config.CostItems[i], config.CostNums[i] * num, Name);
			}
			theme.AddProgress(no, num);
			config.GetBonusInfos().ForEach(info => role.GiveBonus(info.ClassId, info.Amount * num, Name));
			LogToDB(role, no, false, false);
			return null;
		}
	}

	/// <summary>A theme whose tasks come in groups that open one a day.</summary>
	public class Theme_TaskGroup : Theme_Expired
	{
	}

	/// <summary>
	/// A theme whose roles are ranked by their best score in a list that begins at RankDate (the
	/// theme's start unless its timer says otherwise); a balance mails the rank rewards of its
	/// Config2 table (RankBonusConfig) to the ranked roles.
	/// </summary>
	public class Theme_Rank : Theme_Expired, IThemeRankHandler
	{
		/// <summary>How many places a balance pays.</summary>
		private const int RankCount = 100;

		protected long m_RankDate;

		public long RankDate => m_RankDate;

		public virtual int Stage => 0;

		protected override void StartTimer()
		{
			m_RankDate = StartTime;
		}

		protected async ETVoid Balance(long rankDate)
		{
			List<RankRecord> records = await RankList.QueryMembersAsync(0, ID, 1, RankCount, rankDate);
			DoRankBonus(records, DateMgr.Game.Now, rankDate);
			await LogTARank(records.Count);
		}

		public virtual void DoRankBonus(IEnumerable<RankRecord> datas, long time, long rankDate = 0)
		{
			RankBonusConfigCategory category = Config.GetCategory2<RankBonusConfigCategory>();
			foreach (RankRecord record in datas)
			{
				RankBonusConfig bonus = category?.GetRankBonus(Stage, record.Rank);
				if (bonus != null)
				{
					MailComponentSystem.Post(Mail.Personal.Create(Name, Mail.Localize("Activity_Rank", record.Rank)).SetAttach(bonus.GetBonusList(), Name).SetSendTime(time), record.Guid);
				}
			}
		}

		protected virtual async ETTask LogTARank(int count)
		{
			Log.Info($"theme {Name}/{ID} rank {RankDate} balanced: {count} places");
			await ETTask.CompletedTask;
		}
	}

	/// <summary>A ranked theme with tasks.</summary>
	public class Theme_RankTask : Theme_Rank
	{
	}

	/// <summary>A ranked theme with a shop's tasks.</summary>
	public class Theme_RankHomoTask : Theme_RankTask
	{
	}

	/// <summary>
	/// The rally rush: its rounds, one a day from its start (Timer: state n is round n), are bet
	/// on before they begin.
	/// </summary>
	public class Theme_RallyRush : Theme_Rank
	{
		/// <summary>How many rounds a rally runs.</summary>
		public const int Rounds = 7;

		public ChainTimer Timer;

		protected override void StartTimer()
		{
			base.StartTimer();
			Timer?.Dispose();
			Timer = new ChainTimer(Enumerable.Range(0, Rounds).Select(day => StartTime + day * 86400L).ToArray()).Start();
		}

		protected override void OnDispose()
		{
			Timer?.Dispose();
			Timer = null;
		}
	}

	/// <summary>The kuroshio theme: ranked by the progress of its tasks.</summary>
	public class Theme_Kuroshio : Theme_RankTask
	{
	}

	/// <summary>A ranked theme whose tasks go by day steps.</summary>
	public class Theme_RankStepTask : Theme_RankTask
	{
		/// <summary>The tasks now count for the run's current day step.</summary>
		protected void SetTaskStep(Theme theme)
		{
			theme.TaskStep = theme.Step;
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
