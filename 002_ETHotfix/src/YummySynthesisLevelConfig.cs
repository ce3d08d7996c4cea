using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A score reward of a three-mode game (Id: the reward): paid once the best score of its mode
	/// (Group, 1-3) reaches Score. The synthesis, bubble and step-jump games each have a table of
	/// these rows.
	/// </summary>
	public class YummySynthesisLevelConfig : IConfig
	{
		protected int m_Group;
		public int Group { get { Initialize(); return m_Group; } protected set { m_Group = value; } }
		protected int m_Score;
		public int Score { get { Initialize(); return m_Score; } protected set { m_Score = value; } }

		public YummySynthesisLevelConfig()
		{
			m_HasBonus = true;
		}

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Group = QueryInt("Group");
			Score = QueryInt("Score");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class YummySynthesisLevelConfigCategory : ACategory<YummySynthesisLevelConfig>
	{
		public static YummySynthesisLevelConfigCategory Instance;

		public override Type ConfigType => typeof(YummySynthesisLevelConfig);
		public override string ConfigFile => "Theme/YummySynthesisLevelConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		/// <summary>The rewards of a mode (Group).</summary>
		public List<YummySynthesisLevelConfig> GetConfigs(int group)
		{
			return Values.Where(c => c.Group == group).ToList();
		}
	}

	[Config(AppType.Server)]
	public class HalloweenBubbleLevelConfigCategory : ACategory<YummySynthesisLevelConfig>
	{
		public static HalloweenBubbleLevelConfigCategory Instance;

		public override Type ConfigType => typeof(YummySynthesisLevelConfig);
		public override string ConfigFile => "Theme/HalloweenBubbleLevelConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}

	[Config(AppType.Server)]
	public class JumpMapGameLevelConfigCategory : ACategory<YummySynthesisLevelConfig>
	{
		public static JumpMapGameLevelConfigCategory Instance;

		public override Type ConfigType => typeof(YummySynthesisLevelConfig);
		public override string ConfigFile => "Theme/JumpMapGameLevelConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
