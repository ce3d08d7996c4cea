/*
 * Declares a server-side category whose ConfigType is ThemeWishDrawConfig_1020 and whose
 * ConfigFile is Theme/ThemeWishDrawConfig_1020. The category stores itself in the static Instance
 * once the base EndInit returns. The row type carries integer, string and boolean columns,
 * including four id/amount bonus pairs and a SuperValue flag. Each getter calls Initialize first.
 * On the first call, while m_Initialized is false, Initialize queries every column by name through
 * QueryInt, QueryString or QueryBoolean. Once the flag is set, it returns false.
 */
using System;

namespace ETHotfix
{
	[ETModel.Config(AppType.Server)]
	public class ThemeWishDrawConfig_1020Category : ThemeConfigCategory
	{
		/// <summary>
		/// Instance is null until EndInit has completed on a category of this type, and afterwards
		/// it holds the latest one.
		/// </summary>
		public static ThemeWishDrawConfig_1020Category Instance;

        public override Type ConfigType
        {
            get
            {
                return typeof(ThemeWishDrawConfig_1020);
            }
        }

        public override string ConfigFile
        {
            get
            {
                return "Theme/ThemeWishDrawConfig_1020";
            }
        }

        public override void EndInit()
		{
			// Ordering the base step first means Instance is set only after it returns. An
			// exception from it leaves Instance unchanged.
			base.EndInit();
			Instance = this;
		}
	}

	public class ThemeWishDrawConfig_1020 : ThemeConfig
	{
		/// <summary>
		/// Every field keeps its default value until the first getter call triggers Initialize.
		/// That default is zero for integers, null for strings and false for the flag.
		/// </summary>
		protected int m_Loops;
		protected int m_No;
		protected string m_Name;
		protected int m_Reset;
		protected int m_Cond;
		protected string m_Product;
		protected int m_Price;
		protected string m_Icon;
		protected int m_BonusId1;
		protected int m_BonusNum1;
		protected int m_BonusId2;
		protected int m_BonusNum2;
		protected int m_BonusId3;
		protected int m_BonusNum3;
		protected int m_BonusId4;
		protected int m_BonusNum4;
		/// <summary>
		/// Reading SuperValue through its getter ensures the column has been loaded. The raw field
		/// is false before the load, whatever the column holds.
		/// </summary>
		protected bool m_SuperValue;

		public override int Loops
		{
			get
			{
				Initialize();
				return m_Loops;
			}
			protected set
			{
			    m_Loops = value;
			}
		}
		public override int No
		{
			get
			{
				Initialize();
				return m_No;
			}
			protected set
			{
			    m_No = value;
			}
		}
		public override string Name
		{
			get
			{
				Initialize();
				return m_Name;
			}
			protected set
			{
			    m_Name = value;
			}
		}
		public override int Reset
		{
			get
			{
				Initialize();
				return m_Reset;
			}
			protected set
			{
			    m_Reset = value;
			}
		}
		public override int Cond
		{
			get
			{
				Initialize();
				return m_Cond;
			}
			protected set
			{
			    m_Cond = value;
			}
		}
		public override string Product
		{
			get
			{
				Initialize();
				return m_Product;
			}
			protected set
			{
			    m_Product = value;
			}
		}
		public override int Price
		{
			get
			{
				Initialize();
				return m_Price;
			}
			protected set
			{
			    m_Price = value;
			}
		}
		public override string Icon
		{
			get
			{
				Initialize();
				return m_Icon;
			}
			protected set
			{
			    m_Icon = value;
			}
		}
		public int BonusId1
		{
			get
			{
				Initialize();
				return m_BonusId1;
			}
			protected set
			{
			    m_BonusId1 = value;
			}
		}
		public int BonusNum1
		{
			get
			{
				Initialize();
				return m_BonusNum1;
			}
			protected set
			{
			    m_BonusNum1 = value;
			}
		}
		public int BonusId2
		{
			get
			{
				Initialize();
				return m_BonusId2;
			}
			protected set
			{
			    m_BonusId2 = value;
			}
		}
		public int BonusNum2
		{
			get
			{
				Initialize();
				return m_BonusNum2;
			}
			protected set
			{
			    m_BonusNum2 = value;
			}
		}
		public int BonusId3
		{
			get
			{
				Initialize();
				return m_BonusId3;
			}
			protected set
			{
			    m_BonusId3 = value;
			}
		}
		public int BonusNum3
		{
			get
			{
				Initialize();
				return m_BonusNum3;
			}
			protected set
			{
			    m_BonusNum3 = value;
			}
		}
		public int BonusId4
		{
			get
			{
				Initialize();
				return m_BonusId4;
			}
			protected set
			{
			    m_BonusId4 = value;
			}
		}
		public int BonusNum4
		{
			get
			{
				Initialize();
				return m_BonusNum4;
			}
			protected set
			{
			    m_BonusNum4 = value;
			}
		}
		public bool SuperValue
		{
			get
			{
				Initialize();
				return m_SuperValue;
			}
			protected set
			{
			    m_SuperValue = value;
			}
		}

		public ThemeWishDrawConfig_1020()
			:base()
		{
			 // The base class's bonus flag is set to true for every row of this type before any
			 // column is queried.
			 m_HasBonus = true;
		}

		public override bool Initialize()
		{
		    // Once the row is loaded, this is the only work a getter triggers, and it reports
		    // false.
		    if (m_Initialized)
		    {
		        return false;
		    }
		    
			// Each column is written through a protected setter that doesn't call Initialize. A
			// getter here would call Initialize again while the flag is still false.
			Loops = QueryInt("Loops");
			No = QueryInt("No");
			Name = QueryString("Name");
			Reset = QueryInt("Reset");
			Cond = QueryInt("Cond");
			Product = QueryString("Product");
			Price = QueryInt("Price");
			Icon = QueryString("Icon");
			// Bonus columns come in four numbered id/amount pairs that share a suffix, for example
			// BonusId1 with BonusNum1.
			BonusId1 = QueryInt("BonusId1");
			BonusNum1 = QueryInt("BonusNum1");
			BonusId2 = QueryInt("BonusId2");
			BonusNum2 = QueryInt("BonusNum2");
			BonusId3 = QueryInt("BonusId3");
			BonusNum3 = QueryInt("BonusNum3");
			BonusId4 = QueryInt("BonusId4");
			BonusNum4 = QueryInt("BonusNum4");
			// The flag column is read with QueryBoolean. All the other columns use QueryInt or
			// QueryString.
			SuperValue = QueryBoolean("SuperValue");

			return base.Initialize();
		}
	}
}
