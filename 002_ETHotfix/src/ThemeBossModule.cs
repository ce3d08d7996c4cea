using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A shared-boss run as the zone keeps it: the stage going on, the damage its players have done
	/// to it together, the damage it aims at, and when the zone began the run.
	/// </summary>
	public class ThemeBossData
	{
		public long ServerTime { get; set; }

		public long TargetDamage { get; set; }

		public long Damage { get; set; }

		public int Stage { get; set; }
	}

	/// <summary>
	/// The game server's copy of the zone's shared-boss runs ("ThemeBoss" of ThemeComponent.Modules),
	/// by theme and version (the run's start time).
	/// </summary>
	public class ThemeBossGameModule : ThemeModule<ThemeBossData>
	{
		/// <summary>The handler's run begins; a new record takes the handler's stage until the zone's data comes.</summary>
		public void Start(Theme_ThemeBoss handler)
		{
			if (Start(handler.ID, handler.StartTime))
			{
				GetWorking(handler.ID).Stage = handler.Stage;
			}
		}

		public void Stop(Theme_ThemeBoss handler)
		{
			Stop(handler.ID);
		}
	}

	public static class ThemeModuleSystem
	{
		/// <summary>Takes the zone's boss data ("damage", "stage", "serverTime", "targetDamage"); true when it changed.</summary>
		public static bool ImportData(ThemeBossData data, DData args)
		{
			(long, int, long, long) before = (data.Damage, data.Stage, data.ServerTime, data.TargetDamage);
			data.Damage = args.QueryLong("damage");
			data.Stage = args.QueryInt("stage");
			data.ServerTime = args.QueryLong("serverTime");
			data.TargetDamage = args.QueryLong("targetDamage");
			return before != (data.Damage, data.Stage, data.ServerTime, data.TargetDamage);
		}
	}

	/// <summary>
	/// The states of a shared-boss run: for each stage s from 1 a battle state 2s - 1, then a
	/// balance state 2s (the stage's rank and share rewards are settled); 0 before the run.
	/// </summary>
	public static class ThemeBossTimerState
	{
		public static int GetStage(int state) => state > 0 ? (state + 1) / 2 : 0;

		public static bool IsBattleState(int state) => state > 0 && state % 2 == 1;

		public static bool IsBalanceState(int state) => state > 0 && state % 2 == 0;

		/// <summary>The battle state whose start began the stage's rank list (the first stage's before the run).</summary>
		public static int GetRankStartState(int state) => Math.Max(1, GetStage(state)) * 2 - 1;
	}

	/// <summary>
	/// The shared-boss timer of a theme: from the run's start, each of its Stages (column, at least
	/// 1) fights its StageDays (column, at least 1) less an hour and balances for the last hour.
	/// </summary>
	public static class ThemeBossTimerConfig
	{
		public static ChainTimer CreateTimer(ThemesConfig config, long start)
		{
			int stages = Math.Max(1, config.QueryInt("Stages"));
			long length = Math.Max(1, config.QueryInt("StageDays")) * 86400L;
			int[] states = Enumerable.Range(1, stages * 2).ToArray();
			long[] times = states.Select(s => start + (s - 1) / 2 * length + (s % 2 == 0 ? length - 3600 : 0)).ToArray();
			return new ChainTimer(states, times);
		}

		/// <summary>The day from 1, counted from the server time (when the zone began the run), on which the stage's battle began (1 at the least).</summary>
		public static int GetServerDay(ChainTimer timer, int stage, long serverTime)
		{
			return Math.Max(1, DateMgr.Game.GetDaySpan(serverTime, (int)timer.GetStateTime(stage * 2 - 1)) + 1);
		}
	}

	/// <summary>
	/// The damage a shared-boss stage aims at (Target) from a day (Day) of its theme (ThemeId) on;
	/// its share tiers are the percents of it in CommonConfig.ThemeBossFills.
	/// </summary>
	public class ThemeBossTargetConfig : IConfig
	{
		protected int m_ThemeId;
		public int ThemeId { get { Initialize(); return m_ThemeId; } protected set { m_ThemeId = value; } }
		protected int m_Day;
		public int Day { get { Initialize(); return m_Day; } protected set { m_Day = value; } }
		protected long m_Target;
		public long Target { get { Initialize(); return m_Target; } protected set { m_Target = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			ThemeId = QueryInt("ThemeId");
			Day = QueryInt("Day");
			Target = DB.QueryLong("Target");

			return base.Initialize();
		}

		/// <summary>The last share tier (from 0) the damage reaches; -1 for none.</summary>
		public int GetBonusIndex(long damage)
		{
			int[] fills = CommonConfig.ThemeBossFills;
			return Enumerable.Range(0, fills.Length).LastOrDefault(i => damage >= Target * fills[i] / 100, -1);
		}
	}

	[Config(AppType.Server)]
	public class ThemeBossTargetConfigCategory : ACategory<ThemeBossTargetConfig>
	{
		public static ThemeBossTargetConfigCategory Instance;

		public override Type ConfigType => typeof(ThemeBossTargetConfig);
		public override string ConfigFile => "Theme/ThemeBossTargetConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		/// <summary>The theme's row of the latest Day not after the day; null for none.</summary>
		public ThemeBossTargetConfig GetConfig(int id, int day)
		{
			return Values.Where(c => c.ThemeId == id && c.Day <= day).OrderBy(c => c.Day).LastOrDefault();
		}
	}

	/// <summary>
	/// The share rewards of a shared-boss target (Target: the stage less 1) of a theme (ThemeId):
	/// share tier t from 0 gives BonusId{t+1} x BonusNum{t+1}.
	/// </summary>
	public class ThemeBossTargetRewardConfig : IConfig
	{
		protected int m_ThemeId;
		public int ThemeId { get { Initialize(); return m_ThemeId; } protected set { m_ThemeId = value; } }
		protected int m_Target;
		public int Target { get { Initialize(); return m_Target; } protected set { m_Target = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			ThemeId = QueryInt("ThemeId");
			Target = QueryInt("Target");

			return base.Initialize();
		}

		/// <summary>The tier's reward; null when it has none.</summary>
		public List<BonusInfo> GetBonus(int tier)
		{
			int classId = QueryInt($"BonusId{tier + 1}");
			return classId > 0 ? new List<BonusInfo> { BonusInfo.Build(classId, QueryInt($"BonusNum{tier + 1}")) } : null;
		}
	}

	[Config(AppType.Server)]
	public class ThemeBossTargetRewardConfigCategory : ACategory<ThemeBossTargetRewardConfig>
	{
		public static ThemeBossTargetRewardConfigCategory Instance;

		public override Type ConfigType => typeof(ThemeBossTargetRewardConfig);
		public override string ConfigFile => "Theme/ThemeBossTargetRewardConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		public ThemeBossTargetRewardConfig GetConfig(int id, int target)
		{
			return Values.FirstOrDefault(c => c.ThemeId == id && c.Target == target);
		}
	}
}
