using System;
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A role's run of an activity (an Activity_* row of ThemesConfig), kept in the role's
	/// "activities" under the activity's id: the run's times (0: unbounded), the day it was last
	/// balanced to, the day's progress and the total of the days before, and its paid entries and
	/// tasks. Its rows come from the table the row's Config column names.
	/// </summary>
	public class Activity : IRoleObject, IRoleEntity
	{
		public static readonly BitFlagValue32 BonusFlag = new BitFlagValue32("bf", 1);
		public static readonly BitFlagValue32 TaskBonusFlag = new BitFlagValue32("tbf", 1);
		public static readonly BitFlagValue32 TaskVipBonusFlag = new BitFlagValue32("tvbf", 1);

		public Activity(Role role, DData db) : base(role, db, false, true) { }

		public override string DataKey => ID.ToString();

		public int ID => GetInt("ID", 0);

		public long StartTime { get { return GetLong("st", 0); } set { SetLong("st", value); } }

		public long EndTime { get { return GetLong("et", 0); } set { SetLong("et", value); } }

		/// <summary>The start of the last day the run was balanced to (unix seconds).</summary>
		public long BalanceTime { get { return GetLong("bt", 0); } set { SetLong("bt", value); } }

		/// <summary>The progress of the day (the daily charge's: the day's charge in cents).</summary>
		public int ProgValue { get { return GetInt("pv", 0); } set { SetInt("pv", value); } }

		/// <summary>The progress of the run's days before this one.</summary>
		public int TotalValue { get { return GetInt("tv", 0); } set { SetInt("tv", value); } }

		/// <summary>Whether the run's time is not now: before its start or from its end (0: unbounded).</summary>
		public bool IsExpired()
		{
			long now = DateMgr.Game.Now;
			return (StartTime > 0 && now < StartTime) || (EndTime > 0 && EndTime <= now);
		}

		/// <summary>The activity's ThemesConfig row.</summary>
		public ThemesConfig GetConfig()
		{
			return ThemesConfigCategory.Instance.Get(ID);
		}

		private ActivityConfigCategory GetCategory()
		{
			return ConfigComponent.Instance.GetCategory(GetConfig()?.QueryString("Config")) as ActivityConfigCategory;
		}

		/// <summary>The row of that number (its id), or null.</summary>
		public ActivityConfig GetConfig(int no)
		{
			return GetCategory()?.Get(no);
		}

		/// <summary>The rows by id in ascending Cond; empty without a table.</summary>
		public Dictionary<int, ActivityConfig> GetConfigs()
		{
			return GetCategory()?.GetConfigs() ?? new Dictionary<int, ActivityConfig>();
		}

		/// <summary>The task rows by group (see ActivityConfigCategory); empty without a table.</summary>
		public Dictionary<int, List<ActivityConfig>> GetGroupTasks()
		{
			return GetCategory()?.GetGroupTasks() ?? new Dictionary<int, List<ActivityConfig>>();
		}

		public bool IsBonused(int no)
		{
			return BonusFlag.Check(this, no);
		}

		/// <summary>Whether the progress reached the task's Cond: the day's for group 1, the run's total for a higher group.</summary>
		public bool IsTaskFinish(int id)
		{
			ActivityConfig config = GetConfig(id);
			return config != null && (config.Group > 1 ? TotalValue + ProgValue : ProgValue) >= config.Cond;
		}

		public bool IsTaskBonused(int id)
		{
			return TaskBonusFlag.Check(this, id);
		}

		public void SetTaskBonused(int id, bool flag = true)
		{
			TaskBonusFlag.Set(this, id, flag);
		}

		/// <summary>Whether a task of the run's total (a group above 1) was paid.</summary>
		public bool IsTaskVipBonused(int id)
		{
			return TaskVipBonusFlag.Check(this, id);
		}

		public void SetTaskVipBonused(int id, bool flag = true)
		{
			TaskVipBonusFlag.Set(this, id, flag);
		}

		/// <summary>A later day: the day's progress goes to the total, and the day's tasks may be paid again.</summary>
		internal void NextDay()
		{
			TotalValue += ProgValue;
			ProgValue = 0;
			TaskBonusFlag.Clear(this, GetCategory()?.MaxId ?? 0);
		}
	}

	public static class ActivityExtension
	{
		private const string Key = "activities";

		/// <summary>The role's run of the activity, of the class its run keeps under "T" (an Activity subclass), or null.</summary>
		public static Activity GetActivity(this Role role, int id)
		{
			DData data = role.DB.QueryData(Key)?.QueryData(id.ToString());
			Type type = data == null ? null : typeof(Activity).Assembly.GetType($"{nameof(ETHotfix)}.{data.QueryString("T")}") ?? typeof(Activity);
			return data == null ? null : (Activity)Activator.CreateInstance(type, role, data);
		}

		public static T GetActivity<T>(this Role role, int id) where T : Activity
		{
			return role.GetActivity(id) as T;
		}

		/// <summary>A new run of the activity, of the class its row's Type names (empty: Activity).</summary>
		internal static Activity AddActivity(this Role role, int id, string type)
		{
			DData runs = role.DB.QueryData(Key);
			if (runs == null)
			{
				role.DB.SetData(Key, runs = new DData());
			}
			runs.SetData(id.ToString(), new DData("ID", id, "T", type ?? ""));
			role.SetDirty();
			return role.GetActivity(id);
		}

		internal static void RemoveActivity(this Role role, int id)
		{
			role.DB.QueryData(Key)?.Remove(id.ToString());
			role.SetDirty();
		}
	}

	/// <summary>The run of the cumulative charge activity.</summary>
	public class ActivityYMCharge : Activity
	{
		public ActivityYMCharge(Role role, DData db) : base(role, db) { }
	}
}
