/*
 * Defines the category for the "Theme/ThemeWheelGiftConfig_526" gift table and its row type. Any
 * getter on a row triggers Initialize, which on first use reads Loops, No, Name, Reset, Cond,
 * Product, Price, Icon and four BonusId/BonusNum pairs from their keys. Name, Product and Icon use
 * QueryString; the rest use QueryInt. The static Instance is set only after base EndInit.
 */
using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The Manager and Map flags are combined with OR and passed as a single int.
	/// </summary>
	[ConfigAttribute((int)(SceneType.Manager|SceneType.Map))]
	public class ThemeWheelGiftConfig_526Category : ThemeConfigCategory
    {
		public static ThemeWheelGiftConfig_526Category Instance;

		public override Type ConfigType
		{
			get { return typeof(ThemeWheelGiftConfig_526); }
		}

		public override string ConfigFile
		{
			get { return "Theme/ThemeWheelGiftConfig_526"; }
		}

		public override void EndInit()
		{
			base.EndInit();
			// Published after the base step; loading another category of this type replaces the
			// reference.
			Instance = this;
		}
	}

	public class ThemeWheelGiftConfig_526 : ThemeConfig
	{
		protected int m_Loops;
		
		public override int Loops
		{
			get
			{
				// The first read loads every field; after m_Initialized is set, Initialize returns
				// immediately and only the field is returned.
				Initialize();
				return m_Loops;
			}
			// No Initialize call here, so assignments made inside Initialize do not loop back into
			// it.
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
		/// Not an override: these four pairs are reached only through this type, not by virtual
		/// dispatch from ThemeConfig. BonusId1 goes with BonusNum1, and so on up to slot 4.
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

		public ThemeWheelGiftConfig_526()
		{
			// Gift rows set m_HasBonus to true.
			m_HasBonus = true;
		}

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				// Already loaded: return false without touching any field.
				return false;
			}

			// Sixteen keys are read in declaration order, all through the protected setters,
			// before base.Initialize decides the return value.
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
