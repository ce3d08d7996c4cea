using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A present a role may choose (Loops: the choice group, a present entry's Group; No: its
	/// number in the group) and its bonus. A present theme names the table in its Config2 column.
	/// </summary>
	public class ThemePresentGroupConfig : ThemeConfig
	{
		protected int m_Loops;
		public override int Loops { get { Initialize(); return m_Loops; } protected set { m_Loops = value; } }
		protected int m_No;
		public override int No { get { Initialize(); return m_No; } protected set { m_No = value; } }

		public ThemePresentGroupConfig()
		{
			m_HasBonus = true;
		}

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Loops = QueryInt("Loops");
			No = QueryInt("No");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class ThemePresentGroupConfigCategory : ThemeConfigCategory
	{
		public static ThemePresentGroupConfigCategory Instance;

		public override Type ConfigType => typeof(ThemePresentGroupConfig);
		public override string ConfigFile => "Theme/ThemePresentGroupConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
