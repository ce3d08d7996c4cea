using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A row of an activity's own table (Id: its number): its name, the progress it needs (Cond),
	/// its task group (Group; 0: not a task) and its bonus (BonusId1/BonusNum1, ...).
	/// </summary>
	public class ActivityEntryConfig : ActivityConfig
	{
		public ActivityEntryConfig()
		{
			m_HasBonus = true;
		}

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			No = QueryInt("No");
			Name = QueryString("Name");
			Cond = QueryInt("Cond");
			Group = QueryInt("Group");

			return base.Initialize();
		}
	}

	/// <summary>The cards' table: row 1 the month card, row 2 the season card; the first bonus is their daily diamonds.</summary>
	[Config(AppType.Server)]
	public class VipCardConfigCategory : ActivityConfigCategory
	{
		public override Type ConfigType => typeof(ActivityEntryConfig);
		public override string ConfigFile => "Activity/VipCardConfig";
	}

	/// <summary>The daily charge tiers (Cond in cents): group 1 for the day's charge, higher groups for the run's total.</summary>
	[Config(AppType.Server)]
	public class YMDailyChargeConfigCategory : ActivityConfigCategory
	{
		public override Type ConfigType => typeof(ActivityEntryConfig);
		public override string ConfigFile => "Activity/YMDailyChargeConfig";
	}
}
