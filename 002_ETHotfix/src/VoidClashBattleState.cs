using System;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The states of a void clash run: for each stage s (1 to 3) a battle state 10 + s, an over
	/// state 13 + s (the battles end, the zone's rank is settled) and a balance state 16 + s (the
	/// rank rewards are paid), then the closed state 20. Stage 0 is before the run, 4 after it.
	/// </summary>
	public static class VoidClashBattleState
	{
		public const int Closed = 20;

		public static int GetStage(int state)
		{
			return state >= Closed ? 4 : state > 10 ? (state - 11) % 3 + 1 : 0;
		}

		public static bool IsBattle(int state) => state >= 11 && state <= 13;

		public static bool IsOver(int state) => state >= 14 && state <= 16;

		public static bool IsBalance(int state) => state >= 17 && state <= 19;

		/// <summary>The battle state whose start began the stage's rank list.</summary>
		public static int GetRankStartState(int state)
		{
			return 10 + Math.Max(1, Math.Min(3, GetStage(state)));
		}
	}

	/// <summary>
	/// The void clash timer: from the run's start, each stage fights two days less an hour, is
	/// over for half an hour and balances for half an hour; the run closes after the third.
	/// </summary>
	public static class VoidClashBattleTimerConfig
	{
		private const int Battle = 2 * TimeUtils.OneDaySecond - 3600, Over = 1800, Balance = 1800;

		public static ChainTimer CreateTimer(long start)
		{
			int[] states = { 11, 14, 17, 12, 15, 18, 13, 16, 19, VoidClashBattleState.Closed };
			int[] lengths = { Battle, Over, Balance };
			long[] times = new long[states.Length];
			for (int i = 1; i < times.Length; i++)
			{
				times[i] = times[i - 1] + lengths[(i - 1) % 3];
			}
			return new ChainTimer(states, times.Select(t => start + t).ToArray());
		}
	}

	/// <summary>
	/// A void clash dan tier: the score it needs and its rewards; the rows go from the highest
	/// tier down, so the first reached is the role's.
	/// </summary>
	public class VoidClashBattleDanConfig : IConfig
	{
		protected int m_NeedScore;
		public int NeedScore { get { Initialize(); return m_NeedScore; } protected set { m_NeedScore = value; } }

		public VoidClashBattleDanConfig()
		{
			m_HasBonus = true;
		}

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			NeedScore = QueryInt("NeedScore");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class VoidClashBattleDanConfigCategory : ACategory<VoidClashBattleDanConfig>
	{
		public static VoidClashBattleDanConfigCategory Instance;

		public override Type ConfigType => typeof(VoidClashBattleDanConfig);
		public override string ConfigFile => "Theme/VoidClashBattleDanConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
