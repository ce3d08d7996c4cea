/*
 * Declares the server table of engram forge entry rows, in which every one of the twenty-one
 * columns is a Fix64 array. Several columns come in G_ percent form alongside a flat form (Hp and
 * G_HpPercent, Atk and G_AtkPercent, and so on). Others stand alone, such as Crit, CritResist,
 * DodgeValue, HitValue and Damage. The category points at the EngramForgeEntryConfig data and
 * publishes Instance after base.EndInit. As in the other rows, any getter calls Initialize, which
 * fills all twenty-one arrays in one pass.
 */
using System;
namespace ETHotfix
{
	[ETModel.Config(AppType.Server)]
	public class EngramForgeEntryConfigCategory: ETModel.ACategory<EngramForgeEntryConfig>
	{
		public static EngramForgeEntryConfigCategory Instance;
		public override Type ConfigType { get { return typeof (EngramForgeEntryConfig);}}
		public override string ConfigFile { get { return "EngramForgeEntryConfig";}}		

		/// <summary>
		/// Instance becomes this object only after base.EndInit returns; if several categories of
		/// this type finish, the last one is kept.
		/// </summary>
		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}

	public class EngramForgeEntryConfig: ETModel.IConfig 
	{
		/// <summary>
		/// Each array comes from its own column. Nothing in this class ties their lengths together,
		/// so an index valid for one array is not proven valid for another.
		/// </summary>
		protected Fix64[] m_G_HpPercent;

		/// <summary>
		/// The getter gives back the stored array itself. Writing into it alters the row for every
		/// reader, and reading it triggers the whole-row load.
		/// </summary>
		public Fix64[] G_HpPercent
		{
			get
			{
				Initialize();
				return m_G_HpPercent;
			}
			protected set
			{
				m_G_HpPercent = value;
			}
		}

		protected Fix64[] m_G_AtkPercent;

		public Fix64[] G_AtkPercent
		{
			get
			{
				Initialize();
				return m_G_AtkPercent;
			}
			protected set
			{
				m_G_AtkPercent = value;
			}
		}

		protected Fix64[] m_G_DefendPercent;

		public Fix64[] G_DefendPercent
		{
			get
			{
				Initialize();
				return m_G_DefendPercent;
			}
			protected set
			{
				m_G_DefendPercent = value;
			}
		}

		protected Fix64[] m_Crit;

		public Fix64[] Crit
		{
			get
			{
				Initialize();
				return m_Crit;
			}
			protected set
			{
				m_Crit = value;
			}
		}

		protected Fix64[] m_CritResist;

		public Fix64[] CritResist
		{
			get
			{
				Initialize();
				return m_CritResist;
			}
			protected set
			{
				m_CritResist = value;
			}
		}

		protected Fix64[] m_DodgeValue;

		public Fix64[] DodgeValue
		{
			get
			{
				Initialize();
				return m_DodgeValue;
			}
			protected set
			{
				m_DodgeValue = value;
			}
		}

		protected Fix64[] m_HitValue;

		public Fix64[] HitValue
		{
			get
			{
				Initialize();
				return m_HitValue;
			}
			protected set
			{
				m_HitValue = value;
			}
		}

		protected Fix64[] m_ToAbnormalDamage;

		public Fix64[] ToAbnormalDamage
		{
			get
			{
				Initialize();
				return m_ToAbnormalDamage;
			}
			protected set
			{
				m_ToAbnormalDamage = value;
			}
		}

		protected Fix64[] m_AbnormalDamageReduce;

		public Fix64[] AbnormalDamageReduce
		{
			get
			{
				Initialize();
				return m_AbnormalDamageReduce;
			}
			protected set
			{
				m_AbnormalDamageReduce = value;
			}
		}

		protected Fix64[] m_G_IntPercent;

		public Fix64[] G_IntPercent
		{
			get
			{
				Initialize();
				return m_G_IntPercent;
			}
			protected set
			{
				m_G_IntPercent = value;
			}
		}

		protected Fix64[] m_G_AtnPercent;

		public Fix64[] G_AtnPercent
		{
			get
			{
				Initialize();
				return m_G_AtnPercent;
			}
			protected set
			{
				m_G_AtnPercent = value;
			}
		}

		protected Fix64[] m_G_ResPercent;

		public Fix64[] G_ResPercent
		{
			get
			{
				Initialize();
				return m_G_ResPercent;
			}
			protected set
			{
				m_G_ResPercent = value;
			}
		}

		protected Fix64[] m_G_DefPercent;

		public Fix64[] G_DefPercent
		{
			get
			{
				Initialize();
				return m_G_DefPercent;
			}
			protected set
			{
				m_G_DefPercent = value;
			}
		}

		/// <summary>
		/// Damage, Hp, Atk, Defend, Int, Atn, Res and Def are the flat columns. Int is a plain
		/// identifier here, distinct from the int keyword only by its capital letter.
		/// </summary>
		protected Fix64[] m_Damage;

		public Fix64[] Damage
		{
			get
			{
				Initialize();
				return m_Damage;
			}
			protected set
			{
				m_Damage = value;
			}
		}

		protected Fix64[] m_Hp;

		public Fix64[] Hp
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

		protected Fix64[] m_Atk;

		public Fix64[] Atk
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

		protected Fix64[] m_Defend;

		public Fix64[] Defend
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

		protected Fix64[] m_Int;

		public Fix64[] Int
		{
			get
			{
				Initialize();
				return m_Int;
			}
			protected set
			{
				m_Int = value;
			}
		}

		protected Fix64[] m_Atn;

		public Fix64[] Atn
		{
			get
			{
				Initialize();
				return m_Atn;
			}
			protected set
			{
				m_Atn = value;
			}
		}

		protected Fix64[] m_Res;

		public Fix64[] Res
		{
			get
			{
				Initialize();
				return m_Res;
			}
			protected set
			{
				m_Res = value;
			}
		}

		protected Fix64[] m_Def;

		public Fix64[] Def
		{
			get
			{
				Initialize();
				return m_Def;
			}
			protected set
			{
				m_Def = value;
			}
		}

		public EngramForgeEntryConfig()
		{
			this.m_HasBonus = false;
		}

		/// <summary>
		/// Returns false with no reads when the row is already initialized. Otherwise each of the
		/// twenty-one columns goes through QueryFix64ArrayS into its setter, in declaration order,
		/// before base.Initialize decides the return value.
		/// </summary>
		public override bool Initialize()
		{
			if (this.m_Initialized)
			{
                return false;
            }
			// A first read of any one property, for example Crit, runs all twenty-one queries
			// below, not just the one for Crit.
			G_HpPercent = QueryFix64ArrayS("G_HpPercent");
			G_AtkPercent = QueryFix64ArrayS("G_AtkPercent");
			G_DefendPercent = QueryFix64ArrayS("G_DefendPercent");
			Crit = QueryFix64ArrayS("Crit");
			CritResist = QueryFix64ArrayS("CritResist");
			DodgeValue = QueryFix64ArrayS("DodgeValue");
			HitValue = QueryFix64ArrayS("HitValue");
			ToAbnormalDamage = QueryFix64ArrayS("ToAbnormalDamage");
			AbnormalDamageReduce = QueryFix64ArrayS("AbnormalDamageReduce");
			G_IntPercent = QueryFix64ArrayS("G_IntPercent");
			G_AtnPercent = QueryFix64ArrayS("G_AtnPercent");
			G_ResPercent = QueryFix64ArrayS("G_ResPercent");
			G_DefPercent = QueryFix64ArrayS("G_DefPercent");
			Damage = QueryFix64ArrayS("Damage");
			Hp = QueryFix64ArrayS("Hp");
			Atk = QueryFix64ArrayS("Atk");
			Defend = QueryFix64ArrayS("Defend");
			Int = QueryFix64ArrayS("Int");
			Atn = QueryFix64ArrayS("Atn");
			Res = QueryFix64ArrayS("Res");
			Def = QueryFix64ArrayS("Def");
			return base.Initialize();
		}
	}
}
