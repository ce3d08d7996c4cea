/*
 * Defines the row type for the "Theme/ThemeVipPassConfig" table together with its loader category.
 * The category names the file and row type and publishes itself through the static Instance once
 * base.EndInit has finished. A row caches Loops, No, Cond and Price as integers, Name, Product and
 * Icon as strings, and five BonusId/BonusNum pairs. Each getter calls Initialize, whose first pass
 * fills them all with QueryInt or QueryString before calling ThemeConfig.Initialize.
 */
using ETModel;
using System;

namespace ETHotfix
{
    /// <summary>
    /// Tags the category with ETModel.Config for AppType.Server.
    /// </summary>
    [ETModel.Config(AppType.Server)]
    public class ThemeVipPassConfigCategory : ThemeConfigCategory
    {
        /// <summary>
        /// Written only by EndInit: null before any load completes, then the latest finished
        /// category.
        /// </summary>
        public static ThemeVipPassConfigCategory Instance;

        public override Type ConfigType
        {
            get { return typeof (ThemeVipPassConfig); }
        }
        
        public override string ConfigFile
        {
            get { return "Theme/ThemeVipPassConfig"; }
        }

        /// <summary>
        /// The base runs first and Instance is set last, so a throw from base.EndInit leaves
        /// Instance as it was.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();
            Instance = this;
        }
    }

	public class ThemeVipPassConfig : ThemeConfig
	{
	    protected Int32 m_Loops;
	    protected Int32 m_No;
	    /// <summary>
	    /// Unlike the Int32 fields, which start at 0, the three String fields start as null and
	    /// hold whatever QueryString returned once Initialize has run.
	    /// </summary>
	    protected String m_Name;
	    protected Int32 m_Cond;
	    protected String m_Product;
	    protected Int32 m_Price;
	    protected String m_Icon;
	    protected Int32 m_BonusId1;
	    protected Int32 m_BonusNum1;
	    protected Int32 m_BonusId2;
	    protected Int32 m_BonusNum2;
	    protected Int32 m_BonusId3;
	    protected Int32 m_BonusNum3;
	    /// <summary>
	    /// This type carries five bonus pairs, while the other bonus-carrying configs in this set
	    /// carry three.
	    /// </summary>
	    protected Int32 m_BonusId4;
	    protected Int32 m_BonusNum4;
	    protected Int32 m_BonusId5;
	    protected Int32 m_BonusNum5;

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
	
        public override String Name
	    {
	        get
	        {
		        Initialize();
                return m_Name;
	        }
	        protected set { m_Name = value; }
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
	
        public override String Product
	    {
	        get
	        {
		        Initialize();
                return m_Product;
	        }
	        protected set { m_Product = value; }
	    }
	
        public override Int32 Price
	    {
	        get
	        {
		        Initialize();
                return m_Price;
	        }
	        protected set { m_Price = value; }
	    }
	
        public override String Icon
	    {
	        get
	        {
		        Initialize();
                return m_Icon;
	        }
	        protected set { m_Icon = value; }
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
	
        public Int32 BonusId4
	    {
	        get
	        {
		        Initialize();
                return m_BonusId4;
	        }
	        protected set { m_BonusId4 = value; }
	    }
	
        public Int32 BonusNum4
	    {
	        get
	        {
		        Initialize();
                return m_BonusNum4;
	        }
	        protected set { m_BonusNum4 = value; }
	    }
	
        public Int32 BonusId5
	    {
	        get
	        {
		        Initialize();
                return m_BonusId5;
	        }
	        protected set { m_BonusId5 = value; }
	    }
	
        public Int32 BonusNum5
	    {
	        get
	        {
		        Initialize();
                return m_BonusNum5;
	        }
	        protected set { m_BonusNum5 = value; }
	    }
	

	    /// <summary>
	    /// Runs before any getter can reach Initialize, so m_HasBonus is true before
	    /// base.Initialize sees the row.
	    /// </summary>
	    public ThemeVipPassConfig()
	    {
	        m_HasBonus = true;
	    }

	    /// <summary>
	    /// Returns false without rereading once m_Initialized is set. The first call reads
	    /// seventeen columns, the integers with QueryInt and Name, Product and Icon with
	    /// QueryString, then returns base.Initialize's result. The setters don't call back into
	    /// Initialize, so these assignments don't recurse.
	    /// </summary>
	    public override bool Initialize()
	    {
		    if (m_Initialized)
		    {
		        return false;
		    }
		
	        Loops = QueryInt("Loops");
	        No = QueryInt("No");
	        Name = QueryString("Name");
	        Cond = QueryInt("Cond");
	        Product = QueryString("Product");
	        Price = QueryInt("Price");
	        Icon = QueryString("Icon");
	        // Five typed pairs; IConfig.Initialize reads every BonusId/BonusNum column into the
	        // rewards as well.
	        BonusId1 = QueryInt("BonusId1");
	        BonusNum1 = QueryInt("BonusNum1");
	        BonusId2 = QueryInt("BonusId2");
	        BonusNum2 = QueryInt("BonusNum2");
	        BonusId3 = QueryInt("BonusId3");
	        BonusNum3 = QueryInt("BonusNum3");
	        BonusId4 = QueryInt("BonusId4");
	        BonusNum4 = QueryInt("BonusNum4");
	        BonusId5 = QueryInt("BonusId5");
	        BonusNum5 = QueryInt("BonusNum5");
            return base.Initialize();
        }
	}
}
