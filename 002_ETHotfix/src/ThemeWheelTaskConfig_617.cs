/*
 * Declares a server-side category whose ConfigType is ThemeWheelTaskConfig_617 and whose
 * ConfigFile is Theme/ThemeWheelTaskConfig_617. The category puts itself in the static Instance at
 * the end of EndInit. The row type stores eleven integer columns in protected fields. Its getters
 * each call Initialize first. On a row whose m_Initialized flag is false, Initialize reads every
 * column with QueryInt and then returns the base result. On a row whose flag is set, it returns
 * false without reading anything.
 */
using System;

namespace ETHotfix
{
	[ETModel.Config(AppType.Server)]
	public class ThemeWheelTaskConfig_617Category : ThemeTaskConfigCategory
	{
		/// <summary>
		/// Instance is null until EndInit has finished on a category of this type. Each later
		/// EndInit overwrites it.
		/// </summary>
		public static ThemeWheelTaskConfig_617Category Instance;

        public override Type ConfigType
        {
            get
            {
                return typeof(ThemeWheelTaskConfig_617);
            }
        }

        public override string ConfigFile
        {
            get
            {
                return "Theme/ThemeWheelTaskConfig_617";
            }
        }

        public override void EndInit()
		{
			// Running the base step first means Instance never points at a category whose base
			// EndInit has not returned. If the base throws, the old value stays.
			base.EndInit();
			Instance = this;
		}
	}

	public class ThemeWheelTaskConfig_617 : ThemeTaskConfig
	{
		/// <summary>
		/// These fields are zero until the first load, so code in derived classes should go through
		/// the getters to be sure the row is filled.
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

		public ThemeWheelTaskConfig_617()
			:base()
		{
			 // The flag is fixed in the constructor, so the base class sees m_HasBonus as true
			 // even before any column has been queried.
			 m_HasBonus = true;
		}

		public override bool Initialize()
		{
		    // This guard returns false once the row is loaded, so the fields are not overwritten
		    // by later getter calls.
		    if (m_Initialized)
		    {
		        return false;
		    }
		    
			// These are writes through the protected setters, which don't call Initialize. Reading
			// a getter instead would re-enter this method while the flag is still false.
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
