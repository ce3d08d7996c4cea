using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The bosses of a void clash theme (Id: the theme): three a stage, up, middle and down, for
	/// stages 1-3.
	/// </summary>
	public class VoidClashBattleConfig : IConfig
	{
		protected int[] m_BossId;
		public int[] BossId { get { Initialize(); return m_BossId; } protected set { m_BossId = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			BossId = QueryIntArrayS("BossId");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class VoidClashBattleConfigCategory : ACategory<VoidClashBattleConfig>
	{
		public static VoidClashBattleConfigCategory Instance;

		public override Type ConfigType => typeof(VoidClashBattleConfig);
		public override string ConfigFile => "Theme/VoidClashBattleConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
