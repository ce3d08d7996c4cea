/*
 * Declares the server table of engram forge level rows: an Exp int, a Probability int array, a
 * BottomLine int and a Red float. The category points at the EngramForgeLevelConfig data and sets
 * Instance after base.EndInit. Each getter calls Initialize, which loads the whole row on its
 * first pass.
 */
using System;
namespace ETHotfix
{
	[ETModel.Config(AppType.Server)]
	public class EngramForgeLevelConfigCategory: ETModel.ACategory<EngramForgeLevelConfig>
	{
		public static EngramForgeLevelConfigCategory Instance;
		public override Type ConfigType { get { return typeof (EngramForgeLevelConfig);}}
		public override string ConfigFile { get { return "EngramForgeLevelConfig";}}		

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}

	public class EngramForgeLevelConfig: ETModel.IConfig 
	{
		protected int m_Exp;

		public int Exp
		{
			get
			{
				Initialize();
				return m_Exp;
			}
			protected set
			{
				m_Exp = value;
			}
		}

		protected int[] m_Probability;

		/// <summary>
		/// Returns the stored array itself, so element writes are seen by every later reader of the
		/// row.
		/// </summary>
		public int[] Probability
		{
			get
			{
				Initialize();
				return m_Probability;
			}
			protected set
			{
				m_Probability = value;
			}
		}

		protected int m_BottomLine;

		public int BottomLine
		{
			get
			{
				Initialize();
				return m_BottomLine;
			}
			protected set
			{
				m_BottomLine = value;
			}
		}

		protected float m_Red;

		/// <summary>
		/// Red is the only float column in this set and is read with QueryFloat rather than a Fix64
		/// reader.
		/// </summary>
		public float Red
		{
			get
			{
				Initialize();
				return m_Red;
			}
			protected set
			{
				m_Red = value;
			}
		}

		public EngramForgeLevelConfig()
		{
			this.m_HasBonus = false;
		}

		/// <summary>
		/// Returns false when already initialized; otherwise it reads an int, an int array, an int
		/// and a float, in that order.
		/// </summary>
		public override bool Initialize()
		{
			if (this.m_Initialized)
			{
                return false;
            }
			Exp = QueryInt("Exp");
			Probability = QueryIntArrayS("Probability");
			BottomLine = QueryInt("BottomLine");
			Red = QueryFloat("Red");
			return base.Initialize();
		}
	}
}
