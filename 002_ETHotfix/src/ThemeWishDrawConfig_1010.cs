/*
 * Registers a server-side category for the row type ThemeWishDrawConfig_1010, read from
 * Theme/ThemeWishDrawConfig_1010, and sets the static Instance after the base EndInit returns.
 * Each row has the same integer and string columns as the plain wish-draw row. It also has a
 * SuperValue flag read through QueryBoolean. All getters call Initialize first. Initialize loads
 * every column on the first call while m_Initialized is false and returns false once the flag is
 * set, so each getter after the first is a plain field read.
 */
using System;

namespace ETHotfix
{
	[ETModel.Config(AppType.Server)]
	public class ThemeWishDrawConfig_1010Category : ThemeConfigCategory
	{
		/// <summary>
		/// Instance stays null until EndInit finishes on a category of this type. Each later
		/// EndInit overwrites it.
		/// </summary>
		public static ThemeWishDrawConfig_1010Category Instance;

        public override Type ConfigType
        {
            get
            {
                return typeof(ThemeWishDrawConfig_1010);
            }
        }

        public override string ConfigFile
        {
            get
            {
                return "Theme/ThemeWishDrawConfig_1010";
            }
        }

        public override void EndInit()
		{
			// The base EndInit runs before the assignment, so Instance is never set if it throws.
			base.EndInit();
			Instance = this;
		}
	}

	public class ThemeWishDrawConfig_1010 : ThemeConfig
	{
		/// <summary>
		/// These fields default to zero, null or false until Initialize fills them. Code in derived
		/// classes that reads them directly can see those defaults.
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
		/// SuperValue is false until the row loads, so a false value read before Initialize does
		/// not mean the column is false.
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

		public ThemeWishDrawConfig_1010()
			:base()
		{
			 // The bonus flag in the base class is set in the constructor, ahead of any column
			 // query.
			 m_HasBonus = true;
		}

		public override bool Initialize()
		{
		    // Later calls stop here and return false, so the fields are filled only once.
		    if (m_Initialized)
		    {
		        return false;
		    }
		    
			// The protected setters write the fields directly. Using a getter instead would call
			// Initialize again before m_Initialized is set.
			Loops = QueryInt("Loops");
			No = QueryInt("No");
			Name = QueryString("Name");
			Reset = QueryInt("Reset");
			Cond = QueryInt("Cond");
			Product = QueryString("Product");
			Price = QueryInt("Price");
			Icon = QueryString("Icon");
			// The four bonus pairs are read id first, then amount, with matching numbers, for
			// example BonusId3 and BonusNum3.
			BonusId1 = QueryInt("BonusId1");
			BonusNum1 = QueryInt("BonusNum1");
			BonusId2 = QueryInt("BonusId2");
			BonusNum2 = QueryInt("BonusNum2");
			BonusId3 = QueryInt("BonusId3");
			BonusNum3 = QueryInt("BonusNum3");
			BonusId4 = QueryInt("BonusId4");
			BonusNum4 = QueryInt("BonusNum4");
			// This is the only boolean column in the row, and the only one read through
			// QueryBoolean instead of QueryInt or QueryString.
			SuperValue = QueryBoolean("SuperValue");

			return base.Initialize();
		}
	}
}
