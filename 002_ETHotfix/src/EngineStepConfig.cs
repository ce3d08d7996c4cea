/*
 * Holds the engine step table. Each row fills its fields lazily, on the first read of any getter,
 * and the category, which becomes Instance once loaded, answers which steps a given engine level
 * has reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// An engine step: the two attributes it grants from its engine level on.
	/// </summary>
	public class EngineStepConfig : IConfig
	{
		protected int m_Level;
		public int Level { get { Initialize(); return m_Level; } protected set { m_Level = value; } }

		protected string m_Attr1;
		public string Attr1 { get { Initialize(); return m_Attr1; } protected set { m_Attr1 = value; } }

		protected Fix64 m_Value1;
		public Fix64 Value1 { get { Initialize(); return m_Value1; } protected set { m_Value1 = value; } }

		protected string m_Attr2;
		public string Attr2 { get { Initialize(); return m_Attr2; } protected set { m_Attr2 = value; } }

		protected Fix64 m_Value2;
		public Fix64 Value2 { get { Initialize(); return m_Value2; } protected set { m_Value2 = value; } }

		public override bool Initialize()
		{
			// Reads the columns only once: a later call returns false at once while m_Initialized
			// is set, and the protected setters write the fields directly, so they don't call
			// Initialize again.
			if (m_Initialized)
			{
				return false;
			}

			Level = QueryInt("Level");
			Attr1 = QueryString("Attr1");
			Value1 = QueryFix64("Value1");
			Attr2 = QueryString("Attr2");
			Value2 = QueryFix64("Value2");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class EngineStepConfigCategory : ACategory<EngineStepConfig>
	{
		public static EngineStepConfigCategory Instance;

		public override Type ConfigType => typeof(EngineStepConfig);
		public override string ConfigFile => "EngineStepConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		/// <summary>
		/// The steps an engine level has reached.
		/// </summary>
		public List<EngineStepConfig> GetCompliances(int level)
		{
			// A step counts once its Level is at or below the level; for example, level 5 gives
			// the steps of levels 1 to 5.
			return Values.Where(c => c.Level <= level).ToList();
		}
	}
}
