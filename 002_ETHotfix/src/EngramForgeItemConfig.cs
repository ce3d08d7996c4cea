/*
 * Declares the server table of engram forge item rows, each holding four ints: Quality, EntryNum,
 * DecNum and Skill. The category names the EngramForgeItemConfig data and publishes Instance after
 * base.EndInit. A row reads all four columns the first time any of its getters calls Initialize.
 */
using System;
namespace ETHotfix
{
	[ETModel.Config(AppType.Server)]
	public class EngramForgeItemConfigCategory: ETModel.ACategory<EngramForgeItemConfig>
	{
		public static EngramForgeItemConfigCategory Instance;
		public override Type ConfigType { get { return typeof (EngramForgeItemConfig);}}
		public override string ConfigFile { get { return "EngramForgeItemConfig";}}		

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}

	public class EngramForgeItemConfig: ETModel.IConfig 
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

		protected int m_EntryNum;

		public int EntryNum
		{
			get
			{
				Initialize();
				return m_EntryNum;
			}
			protected set
			{
				m_EntryNum = value;
			}
		}

		protected int m_DecNum;

		public int DecNum
		{
			get
			{
				Initialize();
				return m_DecNum;
			}
			protected set
			{
				m_DecNum = value;
			}
		}

		protected int m_Skill;

		public int Skill
		{
			get
			{
				Initialize();
				return m_Skill;
			}
			protected set
			{
				m_Skill = value;
			}
		}

		public EngramForgeItemConfig()
		{
			this.m_HasBonus = false;
		}

		/// <summary>
		/// Returns false at once for an initialized row; otherwise it stores the four ints through
		/// their setters and returns base.Initialize's result.
		/// </summary>
		public override bool Initialize()
		{
			if (this.m_Initialized)
			{
                return false;
            }
			this.Quality = QueryInt("Quality");
			EntryNum = QueryInt("EntryNum");
			DecNum = QueryInt("DecNum");
			Skill = QueryInt("Skill");
			return base.Initialize();
		}
	}
}
