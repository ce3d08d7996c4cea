/*
 * Defines the row type for the "Theme/ThemeVipLoginConfig" table and the category that loads it.
 * The category gives the loader the file path and the row type, and stores itself in the static
 * Instance after base.EndInit. Each row reads Loops, No, Cond, Worth and three BonusId/BonusNum
 * pairs on demand: any getter calls Initialize, which fills every field with QueryInt on its first
 * pass and then defers to ThemeConfig.Initialize.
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
    public class ThemeVipLoginConfigCategory : ThemeConfigCategory
    {
        /// <summary>
        /// Written only by EndInit, so it stays null before the first load and afterwards points at
        /// the most recently finished category.
        /// </summary>
        public static ThemeVipLoginConfigCategory Instance;

        public override Type ConfigType
        {
            get { return typeof (ThemeVipLoginConfig); }
        }
        
        public override string ConfigFile
        {
            get { return "Theme/ThemeVipLoginConfig"; }
        }

        /// <summary>
        /// The static field is updated only after base.EndInit completes; an exception from the
        /// base call leaves Instance unchanged.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();
            Instance = this;
        }
    }

	public class ThemeVipLoginConfig : ThemeConfig
	{
	    /// <summary>
	    /// Loops, No, Cond and Worth back overrides of ThemeConfig members, while the bonus fields
	    /// back properties declared only on this class. All of them stay 0 until Initialize runs.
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
	    /// Sets m_HasBonus to true before any column is read, since construction always comes
	    /// before the first Initialize.
	    /// </summary>
	    public ThemeVipLoginConfig()
	    {
	        m_HasBonus = true;
	    }

	    /// <summary>
	    /// The early return makes each later call a plain flag check that returns false. The first
	    /// call assigns all ten fields, then base.Initialize runs and its result is returned.
	    /// Property setters write the fields directly, so these assignments don't re-enter this
	    /// method.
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
