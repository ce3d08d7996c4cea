/*
 * Defines the row type for the "Theme/ThemeWheelConfig" table and its loader category. A row
 * exposes only No, Cond and Cond2, read with QueryInt the first time any getter calls Initialize.
 * It sets m_HasBonus to false, so it carries no bonus columns.
 */
using ETModel;
using System;

namespace ETHotfix
{
    /// <summary>
    /// Tags the category with ETModel.Config for AppType.Server.
    /// </summary>
    [ETModel.Config(AppType.Server)]
    public class ThemeWheelConfigCategory : ThemeConfigCategory
    {
        public static ThemeWheelConfigCategory Instance;

        public override Type ConfigType
        {
            get { return typeof (ThemeWheelConfig); }
        }
        
        public override string ConfigFile
        {
            get { return "Theme/ThemeWheelConfig"; }
        }

        /// <summary>
        /// Instance is set only after base.EndInit returns, so it is null until a load completes.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();
            Instance = this;
        }
    }

	public class ThemeWheelConfig : ThemeConfig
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
	

	    public ThemeWheelConfig()
	    {
	        m_HasBonus = false;
	    }

	    /// <summary>
	    /// The first call reads three integer columns and returns base.Initialize's result. Later
	    /// calls see m_Initialized and return false at once.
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
