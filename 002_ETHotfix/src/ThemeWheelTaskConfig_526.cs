/*
 * Holds one row of a wheel task table as eleven integer columns, each read through QueryInt and
 * kept in a protected field. Every public getter calls Initialize before returning its field, so a
 * row loads itself on first access. While m_Initialized is false, Initialize copies every column
 * in one pass and then returns whatever the base Initialize returns. Once the flag is set,
 * Initialize returns false at once and the getters return the stored values.
 */
namespace ETHotfix
{
	public class ThemeWheelTaskConfig_526 : ThemeTaskConfig
	{
		/// <summary>
		/// These fields stay at zero until Initialize has run. Derived code should read them
		/// through the getters, or a row that has not loaded yet will show zeros.
		/// </summary>
		protected int m_No;
		protected int m_TaskId;
		protected int m_Cond;
		protected int m_TaskArg;
		protected int m_Reset;
		protected int m_BonusId1;
		protected int m_BonusNum1;
		protected int m_BonusId2;
		protected int m_BonusNum2;
		protected int m_BonusId3;
		protected int m_BonusNum3;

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

		public ThemeWheelTaskConfig_526()
			:base()
		{
			 // The base class's m_HasBonus flag is set here, before any column is loaded, so it is
			 // true for this row type whatever BonusId and BonusNum values are read later.
			 m_HasBonus = true;
		}

		public override bool Initialize()
		{
		    // After the first load, each getter call costs only this check. False tells the caller
		    // that nothing was loaded on this call.
		    if (m_Initialized)
		    {
		        return false;
		    }
		    
			// These assignments use the protected setters, which write the fields without calling
			// Initialize. Reading through the getters here would call Initialize again while
			// m_Initialized is still false.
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
