using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The bosses of a boss rise theme (Id: the theme): the boss and its level of each state, from
	/// state 1.
	/// </summary>
	public class BossRiseBattleConfig : IConfig
	{
		protected int[] m_BossId;
		public int[] BossId { get { Initialize(); return m_BossId; } protected set { m_BossId = value; } }
		protected int[] m_BossLevel;
		public int[] BossLevel { get { Initialize(); return m_BossLevel; } protected set { m_BossLevel = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			BossId = QueryIntArrayS("BossId");
			BossLevel = QueryIntArrayS("BossLevel");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class BossRiseBattleConfigCategory : ACategory<BossRiseBattleConfig>
	{
		public static BossRiseBattleConfigCategory Instance;

		public override Type ConfigType => typeof(BossRiseBattleConfig);
		public override string ConfigFile => "Theme/BossRiseBattleConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
