/*
 * Declares the loader category and the row type for the "Theme/ThemeVipLoginConfig_4000" table.
 * The category reports the row type and file path, and publishes itself through the static
 * Instance after base.EndInit returns. A row holds Loops, No, Cond, Worth and three bonus id/count
 * pairs, all read with QueryInt the first time any getter calls Initialize, which then returns
 * ThemeConfig.Initialize's result.
 */
using System;

namespace ETHotfix
{
    /// <summary>
    /// Tags the category with ETModel.Config for AppType.Server.
    /// </summary>
    [ETModel.Config(AppType.Server)]
    public class ThemeVipLoginConfig_4000Category : ThemeConfigCategory
    {
        /// <summary>
        /// Assigned only in EndInit: null before the first load, replaced by each later one.
        /// </summary>
        public static ThemeVipLoginConfig_4000Category Instance;

        public override Type ConfigType
        {
            get { return typeof (ThemeVipLoginConfig_4000); }
        }
        
        public override string ConfigFile
        {
            get { return "Theme/ThemeVipLoginConfig_4000"; }
        }

        /// <summary>
        /// Instance is set after the base work, so it only ever refers to a category whose
        /// base.EndInit returned normally.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();
            Instance = this;
        }
    }

	public class ThemeVipLoginConfig_4000 : ThemeConfig
	{
	    /// <summary>
	    /// Default to 0 and are filled once by Initialize through the protected setters.
	    /// </summary>
	    protected Int32 m_Loops;
	    protected Int32 m_No;
	    protected Int32 m_Cond;
	    protected Int32 m_Worth;
	    protected Int32 m_BonusId1;
	    protected Int32 m_BonusNum1;
	    protected Int32 m_BonusId2;
	    protected Int32 m_BonusNum2;
	    protected Int32 m_BonusId3;
	    protected Int32 m_BonusNum3;

        public override Int32 Loops
	    {
	        get
	        {
		        Initialize();
                return m_Loops;
	        }
	        protected set { m_Loops = value; }
	    }
	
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
	
        public override Int32 Worth
	    {
	        get
	        {
		        Initialize();
                return m_Worth;
	        }
	        protected set { m_Worth = value; }
	    }
	
        public Int32 BonusId1
	    {
	        get
	        {
		        Initialize();
                return m_BonusId1;
	        }
	        protected set { m_BonusId1 = value; }
	    }
	
        public Int32 BonusNum1
	    {
	        get
	        {
		        Initialize();
                return m_BonusNum1;
	        }
	        protected set { m_BonusNum1 = value; }
	    }
	
        public Int32 BonusId2
	    {
	        get
	        {
		        Initialize();
                return m_BonusId2;
	        }
	        protected set { m_BonusId2 = value; }
	    }
	
        public Int32 BonusNum2
	    {
	        get
	        {
		        Initialize();
                return m_BonusNum2;
	        }
	        protected set { m_BonusNum2 = value; }
	    }
	
        public Int32 BonusId3
	    {
	        get
	        {
		        Initialize();
                return m_BonusId3;
	        }
	        protected set { m_BonusId3 = value; }
	    }
	
        public Int32 BonusNum3
	    {
	        get
	        {
		        Initialize();
                return m_BonusNum3;
	        }
	        protected set { m_BonusNum3 = value; }
	    }
	

	    /// <summary>
	    /// Runs before any getter, so m_HasBonus is true before base.Initialize is reached.
	    /// </summary>
	    public ThemeVipLoginConfig_4000()
	    {
	        m_HasBonus = true;
	    }

	    /// <summary>
	    /// On the first call, all ten integer columns are copied in and base.Initialize decides the
	    /// return value; once m_Initialized is set, the method returns false without touching the
	    /// fields. The setters don't call Initialize, which keeps these assignments from recursing.
	    /// </summary>
	    public override bool Initialize()
	    {
		    if (m_Initialized)
		    {
		        return false;
		    }
		
	        Loops = QueryInt("Loops");
	        No = QueryInt("No");
	        Cond = QueryInt("Cond");
	        Worth = QueryInt("Worth");
	        BonusId1 = QueryInt("BonusId1");
	        BonusNum1 = QueryInt("BonusNum1");
	        BonusId2 = QueryInt("BonusId2");
	        BonusNum2 = QueryInt("BonusNum2");
	        BonusId3 = QueryInt("BonusId3");
	        BonusNum3 = QueryInt("BonusNum3");
            return base.Initialize();
        }
	}
}
