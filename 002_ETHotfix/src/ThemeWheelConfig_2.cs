/*
 * Holds one ThemeWheelConfig_2 row with No, Cond and Cond2, all read by key in one pass the first
 * time any getter calls Initialize. The constructor sets m_HasBonus to false for this row type.
 */
using ETModel;

namespace ETHotfix
{
	public class ThemeWheelConfig_2 : ThemeConfig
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

		public ThemeWheelConfig_2()
		{
			m_HasBonus = false;
		}

		public override bool Initialize()
		{
			// Already loaded: return false and leave the stored fields untouched.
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
