/*
 * Pairs a train-task row type with the category that loads it. The category names
 * ThemeTrainTaskConfig_16 as its row type and "Theme/ThemeTrainTaskConfig_16" as its file, and
 * publishes itself in a static field after base initialization ends. Each row object fills its
 * fields lazily: the first getter call runs Initialize, which reads Group, TaskId, Cond, TaskArg
 * and three bonus pairs with QueryInt before deferring to ThemeTaskConfig.Initialize.
 */
using System;

namespace ETHotfix
{
    /// <summary>
    /// Registers this category with the configuration loader, for the roles that play the game
    /// (AppType.Server).
    /// </summary>
    [ETModel.Config(AppType.Server)]
    public class ThemeTrainTaskConfig_16Category : ThemeTaskConfigCategory
    {
        /// <summary>
        /// Set only in EndInit, so it is null until a category of this type finishes loading. Every
        /// later EndInit call overwrites it with the newest instance.
        /// </summary>
        public static ThemeTrainTaskConfig_16Category Instance;

        public override Type ConfigType
        {
            get { return typeof (ThemeTrainTaskConfig_16); }
        }
        
        public override string ConfigFile
        {
            get { return "Theme/ThemeTrainTaskConfig_16"; }
        }

        /// <summary>
        /// base.EndInit is called first and Instance is assigned afterwards, so code reading
        /// Instance gets a category whose base EndInit has completed. If base.EndInit throws, the
        /// assignment is skipped and Instance keeps its previous value.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();
            Instance = this;
        }
    }

	public class ThemeTrainTaskConfig_16 : ThemeTaskConfig
	{
	    /// <summary>
	    /// Zero until Initialize copies the row's columns in; only the protected setters write
	    /// them.
	    /// </summary>
	    protected Int32 m_Group;
	    protected Int32 m_TaskId;
	    protected Int32 m_Cond;
	    protected Int32 m_TaskArg;
	    protected Int32 m_BonusId1;
	    protected Int32 m_BonusNum1;
	    protected Int32 m_BonusId2;
	    protected Int32 m_BonusNum2;
	    protected Int32 m_BonusId3;
	    protected Int32 m_BonusNum3;

        public override Int32 Group
	    {
	        get
	        {
		        Initialize();
                return m_Group;
	        }
	        protected set { m_Group = value; }
	    }
	
        public override Int32 TaskId
	    {
	        get
	        {
		        Initialize();
                return m_TaskId;
	        }
	        protected set { m_TaskId = value; }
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
	
        public override Int32 TaskArg
	    {
	        get
	        {
		        Initialize();
                return m_TaskArg;
	        }
	        protected set { m_TaskArg = value; }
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
	    /// m_HasBonus is fixed here at construction, ahead of the first Initialize call.
	    /// </summary>
	    public ThemeTrainTaskConfig_16()
	    {
	        m_HasBonus = true;
	    }

	    /// <summary>
	    /// Does nothing and returns false once m_Initialized is set. On the first call it reads the
	    /// ten integer columns and then returns whatever ThemeTaskConfig.Initialize returns. Every
	    /// getter calls this method first, and because the setters bypass it, the assignments below
	    /// cannot recurse.
	    /// </summary>
	    public override bool Initialize()
	    {
		    if (m_Initialized)
		    {
		        return false;
		    }
		
	        Group = QueryInt("Group");
	        TaskId = QueryInt("TaskId");
	        Cond = QueryInt("Cond");
	        TaskArg = QueryInt("TaskArg");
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
