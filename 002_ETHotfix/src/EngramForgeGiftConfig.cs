/*
 * Describes engram forge gift activity rows for the server, built on the shared activity category
 * and row types. A row overrides seven inherited members (No, Name, Reset, Cond, Product, Price
 * and Icon) with lazily loaded fields of its own. It adds five bonus slots, each an id and a
 * count. The category names the Activity/EngramForgeGiftConfig data and sets Instance once
 * base.EndInit has run.
 */
using System;
namespace ETHotfix
{
	[ETModel.Config(AppType.Server)]
	public class EngramForgeGiftConfigCategory: ActivityConfigCategory
	{
		public static EngramForgeGiftConfigCategory Instance;
		public override Type ConfigType { get { return typeof (EngramForgeGiftConfig);}}
		public override string ConfigFile { get { return "Activity/EngramForgeGiftConfig";}}		

		/// <summary>
		/// base.EndInit runs before Instance is set, so a failure in it leaves Instance as it was.
		/// </summary>
		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}

	public class EngramForgeGiftConfig: ActivityConfig 
	{
		protected int m_No;

		/// <summary>
		/// As overrides, these seven members answer for code that sees only an ActivityConfig, and
		/// still go through this row's lazy load.
		/// </summary>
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

		protected string m_Name;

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

		protected int m_Reset;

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

		protected int m_Cond;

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

		/// <summary>
		/// Product, Name and Icon are strings here, while Price, Reset, Cond and No are ints.
		/// </summary>
		protected string m_Product;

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

		protected int m_Price;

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

		protected string m_Icon;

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

		/// <summary>
		/// BonusIdN pairs with BonusNumN for N from 1 to 5. The slots are fixed fields rather than
		/// an array, so adding a sixth means a new field pair, property pair and two query lines.
		/// </summary>
		protected int m_BonusId1;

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

		protected int m_BonusNum1;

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

		protected int m_BonusId2;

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

		protected int m_BonusNum2;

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

		protected int m_BonusId3;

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

		protected int m_BonusNum3;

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

		protected int m_BonusId4;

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

		protected int m_BonusNum4;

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

		protected int m_BonusId5;

		public int BonusId5
		{
			get
			{
				Initialize();
				return m_BonusId5;
			}
			protected set
			{
				m_BonusId5 = value;
			}
		}

		protected int m_BonusNum5;

		public int BonusNum5
		{
			get
			{
				Initialize();
				return m_BonusNum5;
			}
			protected set
			{
				m_BonusNum5 = value;
			}
		}

		public EngramForgeGiftConfig()
		{
			// The row is marked m_HasBonus true, matching its five bonus slots.
			this.m_HasBonus = true;
		}

		/// <summary>
		/// Returns false when already initialized. Otherwise it reads the seven inherited columns,
		/// then the five id and count pairs with the id first in each pair, and returns
		/// base.Initialize's result.
		/// </summary>
		public override bool Initialize()
		{
			if (this.m_Initialized)
			{
                return false;
            }
			No = QueryInt("No");
			Name = QueryString("Name");
			Reset = QueryInt("Reset");
			Cond = QueryInt("Cond");
			Product = QueryString("Product");
			Price = QueryInt("Price");
			Icon = QueryString("Icon");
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
