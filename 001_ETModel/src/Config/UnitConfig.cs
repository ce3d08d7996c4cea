using System;

namespace ETModel
{
	/// <summary>
	/// A unit: its name, kind (1 hero, 2 armor, 3 guard, else a monster), base numbers, attack
	/// cooldown (seconds), the buffs it starts with and whether its hits turn a monster (mutiny);
	/// for the draws, its quality and grade, race and type, and whether it is a drawable hero.
	/// </summary>
	public class UnitConfig : IConfig
	{
		public string Name { get; private set; }
		public int Kind { get; private set; }
		public int Hp { get; private set; }
		public int Atk { get; private set; }
		public int Def { get; private set; }
		public int Res { get; private set; }
		public Fix64 Cd { get; private set; }
		public int[] Buffs { get; private set; }
		public bool Mutiny { get; private set; }
		public int Quality { get; private set; }
		public ExQuality ExQuality { get; private set; }
		public UnitRace UnitRace { get; private set; }
		public UnitType UnitType { get; private set; }
		public bool IsHero { get; private set; }
		public bool IsSummon { get; private set; }
		public bool Disable { get; private set; }
		public bool IsLimitDraw { get; private set; }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}
			Name = QueryString("Name");
			Kind = QueryInt("Kind");
			Hp = QueryInt("Hp");
			Atk = QueryInt("Atk");
			Def = QueryInt("Def");
			Res = QueryInt("Res");
			Cd = DB.ContainsKey("Cd") ? QueryFix64("Cd") : 1;
			Buffs = QueryIntArrayS("Buffs");
			Mutiny = QueryBoolean("Mutiny");
			Quality = QueryInt("Quality");
			ExQuality = (ExQuality)QueryInt("ExQuality");
			UnitRace = (UnitRace)QueryInt("UnitRace");
			UnitType = (UnitType)QueryInt("UnitType");
			IsHero = QueryBoolean("IsHero");
			IsSummon = QueryBoolean("IsSummon");
			Disable = QueryBoolean("Disable");
			IsLimitDraw = QueryBoolean("IsLimitDraw");
			return base.Initialize();
		}

		/// <summary>The draw kind this hero comes from: its grade, else Dimming for a dimming race.</summary>
		public ExDrawType GetUnitExDrawType()
		{
			switch (ExQuality)
			{
				case ExQuality.SSS:
					return ExDrawType.SSS;
				case ExQuality.SS:
					return ExDrawType.SS;
			}
			return UnitRace == UnitRace.Demigod || UnitRace == UnitRace.Darkin ? ExDrawType.Dimming : ExDrawType.None;
		}

		public bool IsMatchExDrawType(ExDrawType type)
		{
			return type == ExDrawType.All || GetUnitExDrawType() == type;
		}
	}

	[Config(AppType.Server)]
	public class UnitConfigCategory : ACategory<UnitConfig>
	{
		public static UnitConfigCategory Instance;

		public override Type ConfigType => typeof(UnitConfig);
		public override string ConfigFile => "Unit/UnitConfig";

		public override void EndInit()
		{
			base.EndInit();
			foreach (IConfig config in Values)
			{
				config.Initialize();
			}
			Instance = this;
		}

		public UnitRace GetUnitRace(int unitId)
		{
			return TryGet(unitId)?.UnitRace ?? UnitRace.None;
		}

		public bool IsUnitDisable(int unitId, Player player)
		{
			return TryGet(unitId)?.Disable ?? true;
		}
	}
}
