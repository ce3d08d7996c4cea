/*
 * Declares the server table of engine talent attribute rows using the shared base attribute
 * category and row types. A row overrides the inherited Attr string and Fix64 Value with its own
 * lazily loaded fields and adds an integer Cond. The category sets Instance once base.EndInit
 * completes.
 */
using System;
namespace ETHotfix
{
	[ETModel.Config(AppType.Server)]
	public class EngineTalentAttrConfigCategory: BaseAttrConfigCategory
	{
		public static EngineTalentAttrConfigCategory Instance;
		public override Type ConfigType { get { return typeof (EngineTalentAttrConfig);}}
		public override string ConfigFile { get { return "Attr/EngineTalentAttrConfig";}}		

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}

	public class EngineTalentAttrConfig: BaseAttrConfig 
	{
		protected string m_Attr;

		/// <summary>
		/// Because Attr and Value are overrides, callers that see only a BaseAttrConfig still reach
		/// these fields and the lazy load behind them.
		/// </summary>
		public override string Attr
		{
			get
			{
				Initialize();
				return m_Attr;
			}
			protected set
			{
				m_Attr = value;
			}
		}

		protected Fix64 m_Value;

		public override Fix64 Value
		{
			get
			{
				Initialize();
				return m_Value;
			}
			protected set
			{
				m_Value = value;
			}
		}

		protected int m_Cond;

		public int Cond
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

		public EngineTalentAttrConfig()
		{
			this.m_HasBonus = false;
		}

		/// <summary>
		/// Reads Attr as a string, Value as Fix64 and Cond as an int, then defers to the base
		/// Initialize.
		/// </summary>
		public override bool Initialize()
		{
			if (this.m_Initialized)
			{
                return false;
            }
			Attr = QueryString("Attr");
			Value = QueryFix64("Value");
			Cond = QueryInt("Cond");
			return base.Initialize();
		}
	}
}
