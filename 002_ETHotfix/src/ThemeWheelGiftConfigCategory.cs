/*
 * Defines the gift-table category for "Theme/ThemeWheelGiftConfig" and its row type. Every public
 * getter on a row calls Initialize first, so the first read of any property fills all sixteen
 * fields in one pass: five ints, three strings (Name, Product, Icon) and four BonusId/BonusNum
 * pairs. The category is reachable through the static Instance only after base EndInit returns.
 */
using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// Both SceneType flags are OR-ed and cast to int, so the attribute carries the Manager and Map
	/// bits together.
	/// </summary>
	[ConfigAttribute((int)(SceneType.Manager|SceneType.Map))]
	public class ThemeWheelGiftConfigCategory : ThemeConfigCategory
    {
		public static ThemeWheelGiftConfigCategory Instance;

		public override Type ConfigType
		{
			get { return typeof(ThemeWheelGiftConfig); }
		}

		public override string ConfigFile
		{
			get { return "Theme/ThemeWheelGiftConfig"; }
		}

		public override void EndInit()
		{
			base.EndInit();
			// Assigned after base.EndInit; a later EndInit on another instance overwrites it.
			Instance = this;
		}
	}

	public class ThemeWheelGiftConfig : ThemeConfig
	{
		protected int m_Loops;
		
		public override int Loops
		{
			get
			{
				// Lazy load: once m_Initialized is set, this call returns at once and the getter
				// just reads the field.
				Initialize();
				return m_Loops;
			}
			// Setters write the field without calling Initialize, which lets Initialize assign
			// through them without recursing.
			protected set
			{
				m_Loops = value;
			}
		}

		protected int m_No;
		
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

		protected int m_BonusId1;
		
		/// <summary>
		/// The bonus slots are declared without override, so a call through a ThemeConfig reference
		/// does not dispatch to them. Slot N pairs BonusIdN with BonusNumN.
		/// </summary>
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

		public ThemeWheelGiftConfig()
		{
			// True here, unlike ThemeWheelConfig_2 and _3, which set it false.
			m_HasBonus = true;
		}

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				// A repeat call returns false and reads nothing.
				return false;
			}

			// All sixteen keys are read before base.Initialize runs, so the fields are already
			// filled when the base step runs and its result is returned.
			Loops = QueryInt("Loops");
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

			return base.Initialize();
		}
	}
}
