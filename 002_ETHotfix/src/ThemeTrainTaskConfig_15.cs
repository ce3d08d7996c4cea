/*
 * Holds one row of a train-task table as typed integers that are filled lazily. Every public
 * getter first calls Initialize, whose first pass copies the Group, TaskId, Cond and TaskArg
 * columns and three BonusId/BonusNum pairs out of the row with QueryInt, then hands over to
 * ThemeTaskConfig.Initialize. Later reads return the cached fields once m_Initialized is true;
 * this class only tests that flag and never sets it.
 */
using System;

namespace ETHotfix
{
	public class ThemeTrainTaskConfig_15 : ThemeTaskConfig
	{
	    /// <summary>
	    /// Backing fields for the getters below. They are written only through the protected
	    /// setters during Initialize and hold the Int32 default of 0 until then.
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
	    /// Runs before any getter can trigger Initialize, so m_HasBonus is already true by the time
	    /// base.Initialize is reached.
	    /// </summary>
	    public ThemeTrainTaskConfig_15()
	    {
	        m_HasBonus = true;
	    }

	    /// <summary>
	    /// Returns false straight away when m_Initialized is set, so the getters' repeated calls
	    /// cost only a flag test. Otherwise the columns are read first and base.Initialize runs
	    /// last, and its return value becomes this method's result. The setters assign the fields
	    /// directly, so assigning through the properties here does not loop back into Initialize.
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
