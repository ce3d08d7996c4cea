/*
 * Defines a server-side category bound to the row type ThemeWheelTaskConfig_627 and the path
 * Theme/ThemeWheelTaskConfig_627 through its ConfigType and ConfigFile overrides. It publishes
 * itself as the static Instance after the base EndInit. Rows hold eleven integer columns that are
 * loaded on demand. Each getter calls Initialize, which copies every column in through QueryInt
 * while m_Initialized is false. Once the flag is set, Initialize returns false and changes
 * nothing.
 */
using System;

namespace ETHotfix
{
	[ETModel.Config(AppType.Server)]
	public class ThemeWheelTaskConfig_627Category : ThemeTaskConfigCategory
	{
		/// <summary>
		/// Instance holds the last category of this type to finish EndInit, and null before any
		/// has.
		/// </summary>
		public static ThemeWheelTaskConfig_627Category Instance;

        public override Type ConfigType
        {
            get
            {
                return typeof(ThemeWheelTaskConfig_627);
            }
        }

        public override string ConfigFile
        {
            get
            {
                return "Theme/ThemeWheelTaskConfig_627";
            }
        }

        public override void EndInit()
		{
			// The base EndInit comes first, so Instance is assigned only if it returns normally.
			// An exception keeps the previous value.
			base.EndInit();
			Instance = this;
		}
	}

	public class ThemeWheelTaskConfig_627 : ThemeTaskConfig
	{
		/// <summary>
		/// These fields keep their default zero until Initialize has run. Read them through the
		/// getters unless the row is known to be loaded.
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

		public ThemeWheelTaskConfig_627()
			:base()
		{
			 // The base class's bonus flag is set for this type in the constructor, ahead of any
			 // column query.
			 m_HasBonus = true;
		}

		public override bool Initialize()
		{
		    // Later getter calls end here with false, so the fields are filled only on the first
		    // load.
		    if (m_Initialized)
		    {
		        return false;
		    }
		    
			// The protected setters store values without calling Initialize, which keeps this
			// method from recursing while m_Initialized is still false.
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
