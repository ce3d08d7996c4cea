/*
 * Describes emblem shop goods for the server on top of the shared play-shop category and row
 * types. The category points at Shop/EmblemShopConfig and sets the static Instance once
 * base.EndInit is done. A row overrides five inherited members (Limit, SaleCount, Quality,
 * CostItem and CostCount) with its own backing fields. It adds group, weight, lock, one bonus
 * slot, icon, text and flag columns. As with every row here, any getter runs Initialize, which
 * loads the full row on its first pass.
 */
using System;
namespace ETHotfix
{
	[ETModel.Config(AppType.Server)]
	public class EmblemShopConfigCategory: PlayShopConfigCategory
	{
		public static EmblemShopConfigCategory Instance;
		public override Type ConfigType { get { return typeof (EmblemShopConfig);}}
		public override string ConfigFile { get { return "Shop/EmblemShopConfig";}}		

		/// <summary>
		/// The base category finishes its setup first. Only then does Instance point at this
		/// object, so a throwing base.EndInit leaves the previous Instance untouched.
		/// </summary>
		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}

	public class EmblemShopConfig: PlayShopConfig 
	{
		protected int m_Group;

		public int Group
		{
			get
			{
				Initialize();
				return m_Group;
			}
			protected set
			{
				m_Group = value;
			}
		}

		protected int m_Weight;

		public int Weight
		{
			get
			{
				Initialize();
				return m_Weight;
			}
			protected set
			{
				m_Weight = value;
			}
		}

		protected int m_MLockType;

		public int MLockType
		{
			get
			{
				Initialize();
				return m_MLockType;
			}
			protected set
			{
				m_MLockType = value;
			}
		}

		protected int m_MLockValue;

		public int MLockValue
		{
			get
			{
				Initialize();
				return m_MLockValue;
			}
			protected set
			{
				m_MLockValue = value;
			}
		}

		protected int m_Limit;

		/// <summary>
		/// This is an override, so code that holds only a PlayShopConfig still gets this row's
		/// value and still triggers the lazy load. The same holds for SaleCount, Quality, CostItem
		/// and CostCount below.
		/// </summary>
		public override int Limit
		{
			get
			{
				Initialize();
				return m_Limit;
			}
			protected set
			{
				m_Limit = value;
			}
		}

		protected int m_SaleCount;

		public override int SaleCount
		{
			get
			{
				Initialize();
				return m_SaleCount;
			}
			protected set
			{
				m_SaleCount = value;
			}
		}

		protected int m_Quality;

		public override int Quality
		{
			get
			{
				Initialize();
				return m_Quality;
			}
			protected set
			{
				m_Quality = value;
			}
		}

		protected int m_CostItem;

		public override int CostItem
		{
			get
			{
				Initialize();
				return m_CostItem;
			}
			protected set
			{
				m_CostItem = value;
			}
		}

		protected int m_CostCount;

		public override int CostCount
		{
			get
			{
				Initialize();
				return m_CostCount;
			}
			protected set
			{
				m_CostCount = value;
			}
		}

		/// <summary>
		/// The single bonus slot is spread over four columns: an ETModel.ItemType, a count, an id
		/// and Seed1. Only slot 1 exists on this row type.
		/// </summary>
		protected ETModel.ItemType m_BonusType1;

		public ETModel.ItemType BonusType1
		{
			get
			{
				Initialize();
				return m_BonusType1;
			}
			protected set
			{
				m_BonusType1 = value;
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

		protected int m_Seed1;

		public int Seed1
		{
			get
			{
				Initialize();
				return m_Seed1;
			}
			protected set
			{
				m_Seed1 = value;
			}
		}

		protected int m_Icon;

		public int Icon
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

		protected string m_Desc;

		public string Desc
		{
			get
			{
				Initialize();
				return m_Desc;
			}
			protected set
			{
				m_Desc = value;
			}
		}

		protected int m_FlagType;

		public int FlagType
		{
			get
			{
				Initialize();
				return m_FlagType;
			}
			protected set
			{
				m_FlagType = value;
			}
		}

		/// <summary>
		/// FlagValue is held as Fix64 and read with QueryFix64, whereas FlagType is a plain int.
		/// </summary>
		protected Fix64 m_FlagValue;

		public Fix64 FlagValue
		{
			get
			{
				Initialize();
				return m_FlagValue;
			}
			protected set
			{
				m_FlagValue = value;
			}
		}

		public EmblemShopConfig()
		{
			// This row marks m_HasBonus true, in line with the bonus columns it carries, while
			// most rows in this set pass false.
			this.m_HasBonus = true;
		}

		/// <summary>
		/// Reads seventeen columns in the order the properties are declared, then returns
		/// base.Initialize's result. It returns false with no reads when the row is already
		/// initialized.
		/// </summary>
		public override bool Initialize()
		{
			if (this.m_Initialized)
			{
                return false;
            }
			Group = QueryInt("Group");
			Weight = QueryInt("Weight");
			MLockType = QueryInt("MLockType");
			MLockValue = QueryInt("MLockValue");
			Limit = QueryInt("Limit");
			SaleCount = QueryInt("SaleCount");
			this.Quality = QueryInt("Quality");
			CostItem = QueryInt("CostItem");
			CostCount = QueryInt("CostCount");
			// QueryEnum turns the BonusType1 column into ETModel.ItemType. The count, id and seed
			// of the slot are read as ints.
			BonusType1 = QueryEnum<ETModel.ItemType>("BonusType1");
			BonusNum1 = QueryInt("BonusNum1");
			BonusId1 = QueryInt("BonusId1");
			Seed1 = QueryInt("Seed1");
			Icon = QueryInt("Icon");
			Desc = QueryString("Desc");
			FlagType = QueryInt("FlagType");
			FlagValue = QueryFix64("FlagValue");
			return base.Initialize();
		}
	}
}
