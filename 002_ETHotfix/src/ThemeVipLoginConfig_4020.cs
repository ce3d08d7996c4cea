/*
 * Supplies the row type for the "Theme/ThemeVipLoginConfig_4020" table and its loader category,
 * which names that file and type and puts itself into the static Instance once base.EndInit is
 * done. Row values are loaded lazily: every getter calls Initialize, and that first pass reads
 * Loops, No, Cond, Worth and three BonusId/BonusNum pairs through QueryInt before handing control
 * to ThemeConfig.Initialize.
 */
using System;

namespace ETHotfix
{
    /// <summary>
    /// Registers this category with the configuration loader, for the roles that play the game
    /// (AppType.Server).
    /// </summary>
    [ETModel.Config(AppType.Server)]
    public class ThemeVipLoginConfig_4020Category : ThemeConfigCategory
    {
        /// <summary>
        /// Only EndInit writes this field, so it is null until a load finishes and holds the latest
        /// category after repeated loads.
        /// </summary>
        public static ThemeVipLoginConfig_4020Category Instance;

        public override Type ConfigType
        {
            get { return typeof (ThemeVipLoginConfig_4020); }
        }
        
        public override string ConfigFile
        {
            get { return "Theme/ThemeVipLoginConfig_4020"; }
        }

        /// <summary>
        /// Calling the base first means Instance is published only after base.EndInit returns; a
        /// throw there skips the assignment.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();
            Instance = this;
        }
    }

	public class ThemeVipLoginConfig_4020 : ThemeConfig
	{
	    /// <summary>
	    /// All ten fields are 0 until Initialize assigns them through the protected setters.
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
	    /// Because the constructor runs before any getter, m_HasBonus is already true when
	    /// base.Initialize is first called.
	    /// </summary>
	    public ThemeVipLoginConfig_4020()
	    {
	        m_HasBonus = true;
	    }

	    /// <summary>
	    /// If m_Initialized is already set, this returns false and reads nothing. Otherwise it
	    /// fills every field from its column and returns base.Initialize's result. Setters write
	    /// the fields without calling back into Initialize, so the assignments below cannot
	    /// recurse.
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
