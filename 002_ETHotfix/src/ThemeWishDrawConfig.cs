/*
 * Binds a server-side category to the row type ThemeWishDrawConfig and the path
 * Theme/ThemeWishDrawConfig, and stores the category in the static Instance once the base EndInit
 * returns. Each row mixes integer and string columns: a loop count, number, name, reset,
 * condition, product, price, icon and four id/amount bonus pairs. Every getter calls Initialize
 * first. Initialize fills all fields on the first call while m_Initialized is false. It reads
 * integers through QueryInt and strings through QueryString, and after the flag is set it returns
 * false.
 */
using System;

namespace ETHotfix
{
	[ETModel.Config(AppType.Server)]
	public class ThemeWishDrawConfigCategory : ThemeConfigCategory
	{
		/// <summary>
		/// Instance is null until EndInit finishes on a category of this type. A later category
		/// that reaches EndInit replaces the earlier one.
		/// </summary>
		public static ThemeWishDrawConfigCategory Instance;

        public override Type ConfigType
        {
            get
            {
                return typeof(ThemeWishDrawConfig);
            }
        }

        public override string ConfigFile
        {
            get
            {
                return "Theme/ThemeWishDrawConfig";
            }
        }

        public override void EndInit()
		{
			// Because the base step runs first, Instance is assigned only after it returns, and an
			// exception from it leaves Instance as it was.
			base.EndInit();
			Instance = this;
		}
	}

	public class ThemeWishDrawConfig : ThemeConfig
	{
		/// <summary>
		/// Integer fields read zero and string fields read null until Initialize has run, so read
		/// them through the getters.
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

		public ThemeWishDrawConfig()
			:base()
		{
			 // The constructor sets the base class's bonus flag to true for every row of this
			 // type, before any column is read.
			 m_HasBonus = true;
		}

		public override bool Initialize()
		{
		    // Once the row is loaded, this exit turns every getter into a plain field read and
		    // reports false.
		    if (m_Initialized)
		    {
		        return false;
		    }
		    
			// Each query writes its own field through a protected setter that doesn't call
			// Initialize, so the order of these lines does not change the result. Using the
			// getters here would re-enter Initialize while the flag is still false.
			Loops = QueryInt("Loops");
			No = QueryInt("No");
			Name = QueryString("Name");
			Reset = QueryInt("Reset");
			Cond = QueryInt("Cond");
			Product = QueryString("Product");
			Price = QueryInt("Price");
			Icon = QueryString("Icon");
			// Bonus columns are read as four numbered pairs, and each id is read beside its amount
			// with the same suffix, for example BonusId2 with BonusNum2.
			BonusId1 = QueryInt("BonusId1");
			BonusNum1 = QueryInt("BonusNum1");
			BonusId2 = QueryInt("BonusId2");
			BonusNum2 = QueryInt("BonusNum2");
			BonusId3 = QueryInt("BonusId3");
			BonusNum3 = QueryInt("BonusNum3");
			BonusId4 = QueryInt("BonusId4");
			BonusNum4 = QueryInt("BonusNum4");

			return base.Initialize();
		}
	}
}
