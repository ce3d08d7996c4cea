using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A round of a rally match theme (Id: the round, from 1): it opens Day days after the run's
	/// start once the round before it has Star stars over its arenas; its number and bonus.
	/// </summary>
	public class RallyMatchConfig : ThemeConfig
	{
		protected int m_No;
		public override int No { get { Initialize(); return m_No; } protected set { m_No = value; } }
		protected int m_Day;
		public int Day { get { Initialize(); return m_Day; } protected set { m_Day = value; } }
		protected int m_Star;
		public int Star { get { Initialize(); return m_Star; } protected set { m_Star = value; } }

		public RallyMatchConfig()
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
			Day = QueryInt("Day");
			Star = QueryInt("Star");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class RallyMatchConfigCategory : ThemeConfigCategory
	{
		public static RallyMatchConfigCategory Instance;

		public override Type ConfigType => typeof(RallyMatchConfig);
		public override string ConfigFile => "Theme/RallyMatchConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
