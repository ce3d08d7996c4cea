using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The void clash level a role starts from (Level) while its tower level is at most Id; rows
	/// ascend by Id, and the last one serves every higher tower level.
	/// </summary>
	public class VoidClashBattleLevelConfig : IConfig
	{
		protected int m_Level;
		public int Level { get { Initialize(); return m_Level; } protected set { m_Level = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Level = QueryInt("Level");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class VoidClashBattleLevelConfigCategory : ACategory<VoidClashBattleLevelConfig>
	{
		public static VoidClashBattleLevelConfigCategory Instance;

		public override Type ConfigType => typeof(VoidClashBattleLevelConfig);
		public override string ConfigFile => "Theme/VoidClashBattleLevelConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
