/*
 * Declares the row type for the "Theme/ThemeViprecruitConfig" table and its loader category, which
 * reports that file and type and publishes itself in the static Instance after base.EndInit. Row
 * data is read on demand: every getter calls Initialize, whose first pass copies Loops, No, Cond
 * and three BonusId/BonusNum pairs with QueryInt and then returns ThemeConfig.Initialize's result.
 */
using ETModel;
using System;

namespace ETHotfix
{
    /// <summary>
    /// Tags the category with ETModel.Config for AppType.Server.
    /// </summary>
    [ETModel.Config(AppType.Server)]
    public class ThemeViprecruitConfigCategory : ThemeConfigCategory
    {
        /// <summary>
        /// Null until EndInit runs; later loads overwrite it.
        /// </summary>
        public static ThemeViprecruitConfigCategory Instance;

        public override Type ConfigType
        {
            get { return typeof (ThemeViprecruitConfig); }
        }
        
        public override string ConfigFile
        {
            get { return "Theme/ThemeViprecruitConfig"; }
        }

        /// <summary>
        /// Instance is assigned only after base.EndInit returns normally.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();
            Instance = this;
        }
    }

	public class ThemeViprecruitConfig : ThemeConfig
	{
	    /// <summary>
	    /// Default to 0 until Initialize fills them.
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
	    /// m_HasBonus is already true before any getter triggers Initialize.
	    /// </summary>
	    public ThemeViprecruitConfig()
	    {
	        m_HasBonus = true;
	    }

	    /// <summary>
	    /// Once m_Initialized is set, this returns false without reading. Otherwise it reads nine
	    /// integer columns and returns base.Initialize's result. Setters write fields directly, so
	    /// there is no recursion.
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
