/*
 * Holds one emblem skill row: group, type, weight, skill, quality, maximum level and an SType
 * integer array. All are loaded together the first time any getter calls Initialize. The row type
 * is declared on its own, with no category class or server attribute beside it.
 */
using System;
namespace ETHotfix
{
	public class EmblemSkillConfig: ETModel.IConfig 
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

		protected int m_Type;

		public int Type
		{
			get
			{
				Initialize();
				return m_Type;
			}
			protected set
			{
				m_Type = value;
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

		protected int m_MaxLevel;

		public int MaxLevel
		{
			get
			{
				Initialize();
				return m_MaxLevel;
			}
			protected set
			{
				m_MaxLevel = value;
			}
		}

		protected int[] m_SType;

		/// <summary>
		/// Hands out the stored array itself rather than a copy, so writing into it changes what
		/// every later reader of this row sees.
		/// </summary>
		public int[] SType
		{
			get
			{
				Initialize();
				return m_SType;
			}
			protected set
			{
				m_SType = value;
			}
		}

		public EmblemSkillConfig()
		{
			this.m_HasBonus = false;
		}

		public override bool Initialize()
		{
			if (this.m_Initialized)
			{
                return false;
            }
			Group = QueryInt("Group");
			Type = QueryInt("Type");
			Weight = QueryInt("Weight");
			Skill = QueryInt("Skill");
			this.Quality = QueryInt("Quality");
			MaxLevel = QueryInt("MaxLevel");
			// SType is the only array column and is read with QueryIntArrayS; the other six
			// columns are single ints.
			SType = QueryIntArrayS("SType");
			return base.Initialize();
		}
	}
}
