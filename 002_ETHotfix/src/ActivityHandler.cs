using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The handler of an activity: a ThemesConfig row whose Handler names an Activity_* class
	/// (ThemeComponent.Activities). On a role's entry it closes the role's run of an earlier start
	/// or of an activity over, mailing the finished tasks not paid; opens a run while the activity
	/// is on; and on the first entry of a later day runs the daily hook and the step, then turns
	/// the run to the new day.
	/// </summary>
	public abstract class AActivityHandler
	{
		public ThemesConfig Config { get; private set; }

		public int ID => Config.Id;

		public string Name => Config.Name;

		/// <summary>The title of the activity's mails: its name.</summary>
		public string MailTitle => Name;

		public long StartTime => Config.StartTime;

		public long EndTime => Config.EndTime;

		/// <summary>Whether the activity is on now: from its start until its end (0: unbounded).</summary>
		public bool IsOn()
		{
			long now = DateMgr.Game.Now;
			return StartTime <= now && (EndTime <= 0 || now < EndTime);
		}

		internal void Init(ThemesConfig config)
		{
			Config = config;
			OnInitialized();
		}

		internal void Dispose() => OnDispose();

		protected virtual void OnInitialized()
		{
		}

		protected virtual void OnDispose()
		{
		}

		/// <summary>
		/// A role enters: its run closes when it began at another start or the activity is not on;
		/// a run opens, balanced to today, while the activity is on; a run last balanced before
		/// today gets OnDaily and OnStep, then its day's progress goes to its total, its day's
		/// tasks start again and it is balanced to today.
		/// </summary>
		internal void EnterWorld(Role role)
		{
			Activity activity = role.GetActivity(ID);
			if (activity != null && (activity.StartTime != StartTime || !IsOn()))
			{
				DoExpiredTaskBonus(role, activity);
				role.RemoveActivity(ID);
				activity = null;
			}
			if (!IsOn())
			{
				return;
			}
			int today = DateMgr.Game.GetDayStartTime();
			if (activity == null)
			{
				activity = role.AddActivity(ID, Config.Type);
				activity.StartTime = StartTime;
				activity.EndTime = EndTime;
				activity.BalanceTime = today;
			}
			else if (activity.BalanceTime < today)
			{
				OnDaily(activity);
				OnStep(role, activity);
				activity.NextDay();
				activity.BalanceTime = today;
			}
		}

		/// <summary>The first entry of a later day, before the run turns to it (BalanceTime still the last day balanced).</summary>
		public virtual void OnDaily(Activity activity)
		{
		}

		/// <summary>The first entry of a later day, after OnDaily: the days since BalanceTime are due.</summary>
		protected virtual void OnStep(Role role, Activity activity)
		{
		}

		/// <summary>Mails the tasks the role finished and was not paid for, in one mail, and marks them paid.</summary>
		protected virtual void DoExpiredTaskBonus(Role role, Activity activity, bool expired = true)
		{
			BonusInfos infos = BonusInfos.Create();
			foreach (List<ActivityConfig> tasks in activity.GetGroupTasks().Values)
			{
				foreach (ActivityConfig task in tasks)
				{
					if (!activity.IsTaskBonused(task.Id) && activity.IsTaskFinish(task.Id))
					{
						activity.SetTaskBonused(task.Id);
						LogToDB(role, activity, task.Id, expired);
						infos.Add(task.GetBonusInfos());
					}
				}
			}
			if (!infos.IsEmpty)
			{
				MailComponentSystem.Post(Mail.Personal.Create(MailTitle, expired ? "Activity_Expired" : "Activity_Step").SetAttach(infos.Export(), Name), role.Guid);
			}
		}

		/// <summary>Mails the extra bonus (see BuildExtraBonus).</summary>
		protected virtual void DoExtraBonus(Role role, Activity activity, BonusInfos bonus)
		{
			MailComponentSystem.Post(Mail.Personal.Create(MailTitle, "Activity_ExtraBonus").SetAttach(bonus.Export(), Name), role.Guid);
		}

		/// <summary>
		/// Adds to bonus what the role gets above the row's own bonus (its profits), making it when
		/// null; answers it. None by default.
		/// </summary>
		protected virtual BonusInfos BuildExtraBonus(Role role, Activity activity, ActivityConfig config, BonusInfos bonus = null, bool msg = false)
		{
			return bonus;
		}

		protected void LogToDB(Role role, Activity activity, int no, bool expired)
		{
			Log.Info($"role {role.Guid} activity {Name}/{ID} bonus {no}{(expired ? " expired" : "")}");
		}
	}
}
