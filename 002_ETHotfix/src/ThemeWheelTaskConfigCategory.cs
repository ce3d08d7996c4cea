/*
 * Defines the task-table category for "Theme/ThemeWheelTaskConfig", derived from
 * ThemeTaskConfigCategory, and its ThemeTaskConfig row type. A row's No, TaskId, Cond, TaskArg and
 * Reset, plus three BonusId/BonusNum pairs, are all read with QueryInt the first time any getter
 * calls Initialize. The static Instance is filled in after base EndInit.
 */
using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// SceneType.Manager and SceneType.Map are OR-ed into one int argument.
	/// </summary>
	[ConfigAttribute((int)(SceneType.Manager|SceneType.Map))]
	public class ThemeWheelTaskConfigCategory : ThemeTaskConfigCategory
    {
		public static ThemeWheelTaskConfigCategory Instance;

		public override Type ConfigType
		{
			get { return typeof(ThemeWheelTaskConfig); }
		}

		public override string ConfigFile
		{
			get { return "Theme/ThemeWheelTaskConfig"; }
		}

		public override void EndInit()
		{
			base.EndInit();
			// Assigned after base.EndInit; later loads of this category overwrite it.
			Instance = this;
		}
	}

	public class ThemeWheelTaskConfig : ThemeTaskConfig
	{
		protected int m_No;
		
		public override int No
		{
			get
			{
				// Loads the row on first access; once m_Initialized is set, this returns
				// immediately.
				Initialize();
				return m_No;
			}
			// Bypasses Initialize so that the loading code can assign here without recursing.
			protected set
			{
				m_No = value;
			}
		}

		protected int m_TaskId;
		
		public override int TaskId
		{
			get
			{
				Initialize();
				return m_TaskId;
			}
			protected set
			{
				m_TaskId = value;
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

		protected int m_TaskArg;
		
		public override int TaskArg
		{
			get
			{
				Initialize();
				return m_TaskArg;
			}
			protected set
			{
				m_TaskArg = value;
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

		protected int m_BonusId1;
		
		/// <summary>
		/// Three bonus slots here, rather than the four in gift rows. They are declared without
		/// override, so ThemeTaskConfig dispatch does not reach them.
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

		public ThemeWheelTaskConfig()
		{
			// Set in the constructor, before any key is read, since loading waits for the first
			// property access.
			m_HasBonus = true;
		}

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			// Eleven int keys are assigned through the protected setters, so no getter re-enters
			// Initialize during the load.
			No = QueryInt("No");
			TaskId = QueryInt("TaskId");
			Cond = QueryInt("Cond");
			TaskArg = QueryInt("TaskArg");
			Reset = QueryInt("Reset");
			BonusId1 = QueryInt("BonusId1");
			BonusNum1 = QueryInt("BonusNum1");
			BonusId2 = QueryInt("BonusId2");
			BonusNum2 = QueryInt("BonusNum2");
			BonusId3 = QueryInt("BonusId3");
			BonusNum3 = QueryInt("BonusNum3");

			return base.Initialize();
		}
	}
}
