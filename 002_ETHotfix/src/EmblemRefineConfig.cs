/*
 * Holds one emblem refine row, filled lazily: each public getter first calls Initialize, and on
 * its first pass Initialize reads all eight columns (seven ints and the Desc string) into the
 * protected backing fields before handing off to the base class. The setters are protected, so
 * values change only through that load or a subclass.
 */
namespace ETHotfix
{
	public class EmblemRefineConfig: ETModel.IConfig 
	{
		protected int m_Quality;

		public int Quality
		{
			get
			{
				// Reading any single property loads the whole row. A first read of Quality also
				// fills Item, Amount, Attr, SkillCd, SkillLv, AddQuality and Desc in the same
				// pass.
				Initialize();
				return m_Quality;
			}
			protected set
			{
				m_Quality = value;
			}
		}

		protected int m_Item;

		public int Item
		{
			get
			{
				Initialize();
				return m_Item;
			}
			protected set
			{
				m_Item = value;
			}
		}

		protected int m_Amount;

		public int Amount
		{
			get
			{
				Initialize();
				return m_Amount;
			}
			protected set
			{
				m_Amount = value;
			}
		}

		protected int m_Attr;

		public int Attr
		{
			get
			{
				Initialize();
				return m_Attr;
			}
			protected set
			{
				m_Attr = value;
			}
		}

		protected int m_SkillCd;

		public int SkillCd
		{
			get
			{
				Initialize();
				return m_SkillCd;
			}
			protected set
			{
				m_SkillCd = value;
			}
		}

		protected int m_SkillLv;

		public int SkillLv
		{
			get
			{
				Initialize();
				return m_SkillLv;
			}
			protected set
			{
				m_SkillLv = value;
			}
		}

		protected int m_AddQuality;

		public int AddQuality
		{
			get
			{
				Initialize();
				return m_AddQuality;
			}
			protected set
			{
				m_AddQuality = value;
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

		public EmblemRefineConfig()
		{
			this.m_HasBonus = false;
		}

		/// <summary>
		/// Returns false at once when m_Initialized is already set; otherwise it returns whatever
		/// base.Initialize returns. Values are written through the setters, never the getters, so
		/// this method is not re-entered by a getter's own Initialize call.
		/// </summary>
		public override bool Initialize()
		{
			if (this.m_Initialized)
			{
                return false;
            }
			this.Quality = QueryInt("Quality");
			Item = QueryInt("Item");
			Amount = QueryInt("Amount");
			Attr = QueryInt("Attr");
			SkillCd = QueryInt("SkillCd");
			SkillLv = QueryInt("SkillLv");
			AddQuality = QueryInt("AddQuality");
			Desc = QueryString("Desc");
			return base.Initialize();
		}
	}
}
