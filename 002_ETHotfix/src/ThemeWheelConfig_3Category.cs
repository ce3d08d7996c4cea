/*
 * Pairs a category that names the ThemeWheelConfig_3 row type and the "Theme/ThemeWheelConfig_3"
 * resource with that row type. The row's No, Cond and Cond2 getters each call Initialize, so the
 * first read of any of them loads all three keys. The category stores itself in the static
 * Instance after base EndInit.
 */
using System;
using ETModel;

namespace ETHotfix
{
	[ConfigAttribute((int)(SceneType.Manager|SceneType.Map))]
	public class ThemeWheelConfig_3Category : ThemeConfigCategory
    {
		public static ThemeWheelConfig_3Category Instance;

		public override Type ConfigType
		{
			get { return typeof(ThemeWheelConfig_3); }
		}

		public override string ConfigFile
		{
			get { return "Theme/ThemeWheelConfig_3"; }
		}

		public override void EndInit()
		{
			base.EndInit();
			// Set last, so Instance never refers to a category whose base EndInit has not
			// returned.
			Instance = this;
		}
	}

	public class ThemeWheelConfig_3 : ThemeConfig
	{
		protected int m_No;
		
		public override int No
		{
			get
			{
				Initialize();
				return m_No;
			}
			protected set
			{
				m_No = value;
			}
		}

		protected int m_Cond;
		
		public override int Cond
		{
			get
			{
				Initialize();
				return m_Cond;
			}
			protected set
			{
				m_Cond = value;
			}
		}

		protected int m_Cond2;
		
		public override int Cond2
		{
			get
			{
				Initialize();
				return m_Cond2;
			}
			protected set
			{
				m_Cond2 = value;
			}
		}

		public ThemeWheelConfig_3()
		{
			m_HasBonus = false;
		}

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			No = QueryInt("No");
			Cond = QueryInt("Cond");
			Cond2 = QueryInt("Cond2");

			return base.Initialize();
		}
	}
}
