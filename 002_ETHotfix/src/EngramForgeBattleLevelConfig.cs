/*
 * Declares the server table of engram forge battle level rows. Each row holds a boolean isStar,
 * four integer costs or items, and a BaseAttr integer array. The category names the
 * EngramForgeBattleLevelConfig data and exposes itself through Instance after base.EndInit. Every
 * getter runs Initialize, which reads all six columns on its first pass.
 */
using System;
namespace ETHotfix
{
	[ETModel.Config(AppType.Server)]
	public class EngramForgeBattleLevelConfigCategory: ETModel.ACategory<EngramForgeBattleLevelConfig>
	{
		public static EngramForgeBattleLevelConfigCategory Instance;
		public override Type ConfigType { get { return typeof (EngramForgeBattleLevelConfig);}}
		public override string ConfigFile { get { return "EngramForgeBattleLevelConfig";}}		

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}

	public class EngramForgeBattleLevelConfig: ETModel.IConfig 
	{
		protected bool m_isStar;

		/// <summary>
		/// The column key is the string literal in Initialize, not the property name. The
		/// lower-case isStar therefore has to match the data column exactly as written there.
		/// </summary>
		public bool isStar
		{
			get
			{
				Initialize();
				return m_isStar;
			}
			protected set
			{
				m_isStar = value;
			}
		}

		protected int m_Gold;

		public int Gold
		{
			get
			{
				Initialize();
				return m_Gold;
			}
			protected set
			{
				m_Gold = value;
			}
		}

		protected int m_Item1;

		public int Item1
		{
			get
			{
				Initialize();
				return m_Item1;
			}
			protected set
			{
				m_Item1 = value;
			}
		}

		protected int m_Item2;

		public int Item2
		{
			get
			{
				Initialize();
				return m_Item2;
			}
			protected set
			{
				m_Item2 = value;
			}
		}

		protected int m_AddItem;

		public int AddItem
		{
			get
			{
				Initialize();
				return m_AddItem;
			}
			protected set
			{
				m_AddItem = value;
			}
		}

		protected int[] m_BaseAttr;

		/// <summary>
		/// Returns the stored array reference, not a copy; changes to its elements are seen by
		/// every later reader of the row.
		/// </summary>
		public int[] BaseAttr
		{
			get
			{
				Initialize();
				return m_BaseAttr;
			}
			protected set
			{
				m_BaseAttr = value;
			}
		}

		public EngramForgeBattleLevelConfig()
		{
			this.m_HasBonus = false;
		}

		/// <summary>
		/// Mixes three readers: QueryBoolean for isStar, QueryInt for the four ints and
		/// QueryIntArrayS for BaseAttr. It returns false with no reads once the row is initialized.
		/// </summary>
		public override bool Initialize()
		{
			if (this.m_Initialized)
			{
                return false;
            }
			isStar = QueryBoolean("isStar");
			Gold = QueryInt("Gold");
			Item1 = QueryInt("Item1");
			Item2 = QueryInt("Item2");
			AddItem = QueryInt("AddItem");
			BaseAttr = QueryIntArrayS("BaseAttr");
			return base.Initialize();
		}
	}
}
