// Stand-in for the battle engine's config tables (not the real engine): the buffs and level
// waves the stand-in simulation reads, with the columns it uses. Units come from the game's
// UnitConfig (ETModel).
using System;
using ETModel;

namespace Model.TD.Logic.Config
{
	/// <summary>
	/// A buff: its kind, when it runs (Trigger), what runs (Method: a BuffHelper table entry; or
	/// Other's CustomMethod, a BuffHelper method by name), its numbers, how long it lasts (0:
	/// while its unit lives), how many stacks, the son buff it hands on and its Other settings
	/// (a JSON object).
	/// </summary>
	public class UnitBuffConfig : IConfig
	{
		public BuffType BuffType { get; private set; }
		public MethodTriggerType Trigger { get; private set; }
		public int Method { get; private set; }
		public int Target { get; private set; }
		public int RefId { get; private set; }
		public Fix64 Value { get; private set; }
		public Fix64 DamagePercent { get; private set; }
		public Fix64 LastTime { get; private set; }
		public Fix64 Area { get; private set; }
		public int MaxCount { get; private set; }
		public int Son { get; private set; }
		public int SkillKind { get; private set; }
		public string Other { get; private set; }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}
			BuffType = (BuffType)QueryInt("BuffType");
			Trigger = (MethodTriggerType)QueryInt("Trigger");
			Method = QueryInt("Method");
			Target = QueryInt("Target");
			RefId = QueryInt("RefId");
			Value = QueryFix64("Value");
			DamagePercent = QueryFix64("DamagePercent");
			LastTime = QueryFix64("LastTime");
			Area = QueryFix64("Area");
			MaxCount = Math.Max(1, QueryInt("MaxCount"));
			Son = QueryInt("Son");
			SkillKind = QueryInt("SkillKind");
			Other = QueryString("Other");
			return base.Initialize();
		}
	}

	[Config(AppType.Battle)]
	public class UnitBuffConfigCategory : ACategory<UnitBuffConfig>
	{
		public static UnitBuffConfigCategory Instance;

		public override Type ConfigType => typeof(UnitBuffConfig);
		public override string ConfigFile => "Battle/UnitBuffConfig";

		public override void EndInit()
		{
			base.EndInit();
			foreach (IConfig config in Values)
			{
				config.Initialize();
			}
			Instance = this;
		}
	}

	/// <summary>
	/// A level (Id: chapter * 1000 + level): its enemy waves, each a list of unit ids ("1,2;3").
	/// </summary>
	public class BattleLevelConfig : IConfig
	{
		public int[][] Waves { get; private set; }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}
			Waves = Array.ConvertAll(QueryString("Waves").Split(';', StringSplitOptions.RemoveEmptyEntries),
				wave => Array.ConvertAll(wave.Split(','), int.Parse));
			return base.Initialize();
		}
	}

	[Config(AppType.Battle)]
	public class BattleLevelConfigCategory : ACategory<BattleLevelConfig>
	{
		public static BattleLevelConfigCategory Instance;

		public override Type ConfigType => typeof(BattleLevelConfig);
		public override string ConfigFile => "Battle/BattleLevelConfig";

		public override void EndInit()
		{
			base.EndInit();
			foreach (IConfig config in Values)
			{
				config.Initialize();
			}
			Instance = this;
		}
	}
}
