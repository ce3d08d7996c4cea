/*
 * Pairs a server-side category with the row type it loads. The category names the row type
 * ThemeWheelTaskConfig_536 and the file path Theme/ThemeWheelTaskConfig_536 through its ConfigType
 * and ConfigFile overrides. It then publishes itself in the static Instance when EndInit runs.
 * Each row exposes eleven integer columns and loads them lazily: every getter calls Initialize
 * first. Initialize fills all fields through QueryInt while m_Initialized is false and returns
 * false once the flag is set.
 */
using System;

namespace ETHotfix
{
	[ETModel.Config(AppType.Server)]
	public class ThemeWheelTaskConfig_536Category : ThemeTaskConfigCategory
	{
		/// <summary>
		/// Instance is null until some category of this type has finished EndInit. If more than one
		/// instance reaches EndInit, the last one is the one published.
		/// </summary>
		public static ThemeWheelTaskConfig_536Category Instance;

        public override Type ConfigType
        {
            get
            {
                return typeof(ThemeWheelTaskConfig_536);
            }
        }

        public override string ConfigFile
        {
            get
            {
                return "Theme/ThemeWheelTaskConfig_536";
            }
        }

        public override void EndInit()
		{
			// The base work runs first, so Instance is published only after it returns. If it
			// throws, Instance keeps its previous value.
			base.EndInit();
			Instance = this;
		}
	}

	public class ThemeWheelTaskConfig_536 : ThemeTaskConfig
	{
		/// <summary>
		/// These fields hold zero until Initialize has copied the columns into them, so outside the
		/// class they should be read through the getters.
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

		public ThemeWheelTaskConfig_536()
			:base()
		{
			 // The base class's bonus flag is set in the constructor, before any column is
			 // queried, so it holds for every row of this type.
			 m_HasBonus = true;
		}

		public override bool Initialize()
		{
		    // When the flag is already set, Initialize returns false without touching the fields,
		    // so repeated getter calls do no further queries.
		    if (m_Initialized)
		    {
		        return false;
		    }
		    
			// The protected setters write the fields directly. Calling the getters here instead
			// would re-enter Initialize while m_Initialized is still false.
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
