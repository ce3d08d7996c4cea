/*
 * Declares the server table of base equipment attribute rows, each with four ints: Quality, Hp,
 * Atk and Defend. The category names the Equip/EquipBaseAttrConfig data and publishes Instance
 * once base.EndInit finishes. Every getter calls Initialize, so the first read of any field loads
 * all four.
 */
using System;
namespace ETHotfix
{
	[ETModel.Config(AppType.Server)]
	public class EquipBaseAttrConfigCategory: ETModel.ACategory<EquipBaseAttrConfig>
	{
		public static EquipBaseAttrConfigCategory Instance;
		public override Type ConfigType { get { return typeof (EquipBaseAttrConfig);}}
		public override string ConfigFile { get { return "Equip/EquipBaseAttrConfig";}}		

		/// <summary>
		/// Instance is assigned only after base.EndInit returns; until a category finishes, it
		/// keeps its previous value, which is null at start.
		/// </summary>
		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}

	public class EquipBaseAttrConfig: ETModel.IConfig 
	{
		protected int m_Quality;

		public int Quality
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

		protected int m_Hp;

		public int Hp
		{
			get
			{
				Initialize();
				return m_Hp;
			}
			protected set
			{
				m_Hp = value;
			}
		}

		protected int m_Atk;

		public int Atk
		{
			get
			{
				Initialize();
				return m_Atk;
			}
			protected set
			{
				m_Atk = value;
			}
		}

		protected int m_Defend;

		public int Defend
		{
			get
			{
				Initialize();
				return m_Defend;
			}
			protected set
			{
				m_Defend = value;
			}
		}

		public EquipBaseAttrConfig()
		{
			this.m_HasBonus = false;
		}

		/// <summary>
		/// Returns false without querying on an initialized row. Otherwise it stores the four ints
		/// and returns base.Initialize's result.
		/// </summary>
		public override bool Initialize()
		{
			if (this.m_Initialized)
			{
                return false;
            }
			this.Quality = QueryInt("Quality");
			Hp = QueryInt("Hp");
			Atk = QueryInt("Atk");
			Defend = QueryInt("Defend");
			return base.Initialize();
		}
	}
}
