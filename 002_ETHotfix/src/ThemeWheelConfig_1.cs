/*
 * Pairs the "Theme/ThemeWheelConfig_1" table's row type with its loader category. The category
 * publishes itself in Instance after base.EndInit. Rows lazily read No, Cond and Cond2 with
 * QueryInt when a getter first calls Initialize, and set m_HasBonus to false.
 */
using System;

namespace ETHotfix
{
    [ETModel.Config(AppType.Server)]
    public class ThemeWheelConfig_1Category : ThemeConfigCategory
    {
        public static ThemeWheelConfig_1Category Instance;

        public override Type ConfigType
        {
            get { return typeof (ThemeWheelConfig_1); }
        }
        
        public override string ConfigFile
        {
            get { return "Theme/ThemeWheelConfig_1"; }
        }

        /// <summary>
        /// Assigning after the base call means Instance stays null, or keeps its old value, if
        /// base.EndInit throws.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();
            Instance = this;
        }
    }

	public class ThemeWheelConfig_1 : ThemeConfig
	{
	    protected Int32 m_No;
	    protected Int32 m_Cond;
	    protected Int32 m_Cond2;

        public override Int32 No
	    {
	        get
	        {
		        Initialize();
                return m_No;
	        }
	        protected set { m_No = value; }
	    }
	
        public override Int32 Cond
	    {
	        get
	        {
		        Initialize();
                return m_Cond;
	        }
	        protected set { m_Cond = value; }
	    }
	
        public override Int32 Cond2
	    {
	        get
	        {
		        Initialize();
                return m_Cond2;
	        }
	        protected set { m_Cond2 = value; }
	    }
	

	    public ThemeWheelConfig_1()
	    {
	        m_HasBonus = false;
	    }

	    /// <summary>
	    /// Returns false without rereading once m_Initialized is set. Otherwise it copies the three
	    /// columns and returns base.Initialize's result.
	    /// </summary>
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
