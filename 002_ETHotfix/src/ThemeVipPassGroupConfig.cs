/*
 * Holds the row type for the "Theme/ThemeVipPassGroupConfig" table and the category that loads it.
 * The category supplies the file path and row type, and sets the static Instance to itself after
 * base.EndInit. A row's Loops, No, Cond and three BonusId/BonusNum pairs are read lazily: the
 * first getter call runs Initialize, which copies all nine columns with QueryInt and then defers
 * to ThemeConfig.Initialize.
 */
using ETModel;
using System;

namespace ETHotfix
{
    /// <summary>
    /// Registers this category with the configuration loader, for the roles that play the game
    /// (AppType.Server).
    /// </summary>
    [ETModel.Config(AppType.Server)]
    public class ThemeVipPassGroupConfigCategory : ThemeConfigCategory
    {
        /// <summary>
        /// Only EndInit assigns this field; it is null until then and replaced by each later load.
        /// </summary>
        public static ThemeVipPassGroupConfigCategory Instance;

        public override Type ConfigType
        {
            get { return typeof (ThemeVipPassGroupConfig); }
        }
        
        public override string ConfigFile
        {
            get { return "Theme/ThemeVipPassGroupConfig"; }
        }

        /// <summary>
        /// Publishing Instance after base.EndInit means an exception in the base call leaves the
        /// field unchanged.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();
            Instance = this;
        }
    }

	public class ThemeVipPassGroupConfig : ThemeConfig
	{
	    /// <summary>
	    /// All nine fields stay 0 until Initialize writes them through the protected setters.
	    /// </summary>
	    protected Int32 m_Loops;
	    protected Int32 m_No;
	    protected Int32 m_Cond;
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
	    /// m_HasBonus is set at construction, ahead of the first Initialize.
	    /// </summary>
	    public ThemeVipPassGroupConfig()
	    {
	        m_HasBonus = true;
	    }

	    /// <summary>
	    /// The first call copies nine integer columns and returns base.Initialize's result. Any
	    /// later call finds m_Initialized set and returns false with no reads. Setters bypass
	    /// Initialize, so these assignments cannot re-enter it.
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
