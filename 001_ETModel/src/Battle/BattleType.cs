namespace ETModel
{
	/// <summary>
	/// The kinds of battle; a check's "type", and the key of the battle records of the kind.
	/// </summary>
	public enum BattleType
	{
		None = 0,
		Normal = 1,
		Tower = 2,
		RaceTower = 3,
		TrialTowerSingle = 4,
		TrialTowerAll = 5,
		Ladder = 6,
		LegionBoss = 7,
		LegionWar = 8,
		CastlePeak = 9,
		ZoneDan = 10,
		CastleTrainCamp = 11,
		GodRegion = 12,
		RallyMatch = 13,
		GodFall = 14,
		ZoneCup = 15,
		SweepDungeonBoss = 16,
		CarnivalDungeonBoss = 17,
		VoidClash = 18,
		DailyBoss = 19,
		Kuroshio = 20,
		KuroshioJoy = 21,
		ThemeBoss = 22,
		BossRise = 23,
		BossRelay = 24,
		TohnoTower = 25,
	}

	/// <summary>
	/// How a battle check answers: with the log (Check), the log with the quick result (Battle),
	/// or later, to the game server that sent it, with inner command 7009 (Lazy).
	/// </summary>
	public enum BattleCheckKind
	{
		Check = 0,
		Battle = 1,
		Lazy = 2,
	}

	public static class Define
	{
		/// <summary>Whether this is the editor's build; a server never is.</summary>
		public static bool IsEditorMode => false;

		/// <summary>Whether a battle's answer carries the team it was fought with, for the client to check.</summary>
		public static bool CheckTeam => true;
	}

	public static class GlobalConstant
	{
		/// <summary>Whether battles write their detailed log lines.</summary>
		public static bool PrintBattleLog = false;

		/// <summary>Every equipment slot, in slot order.</summary>
		public static readonly EquipType[] EquipTypes = { EquipType.Weapon, EquipType.Armor, EquipType.Helmet, EquipType.Ring };
	}

	public static class MathUtil
	{
		public static int Long2Int(long value)
		{
			return (int)System.Math.Clamp(value, int.MinValue, int.MaxValue);
		}
	}
}
