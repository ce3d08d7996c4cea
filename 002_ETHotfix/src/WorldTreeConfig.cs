/*
 * Holds one world tree row of six string and fixed-point pairs, read from its columns on first
 * use, and a server category that loads the "WorldTreeConfig" rows and publishes itself as
 * Instance. Every getter calls Initialize first, so reading any single property fills all twelve
 * fields in one pass.
 */
using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A world tree level: up to six attributes.
	/// </summary>
	public class WorldTreeConfig : IConfig
	{
		protected string m_Attr1;
		/// <summary>
		/// The setter writes the field without calling Initialize, so Initialize can assign through
		/// the properties without recursing into itself.
		/// </summary>
		public string Attr1 { get { Initialize(); return m_Attr1; } protected set { m_Attr1 = value; } }

		protected Fix64 m_Value1;
		public Fix64 Value1 { get { Initialize(); return m_Value1; } protected set { m_Value1 = value; } }

		protected string m_Attr2;
		public string Attr2 { get { Initialize(); return m_Attr2; } protected set { m_Attr2 = value; } }

		protected Fix64 m_Value2;
		public Fix64 Value2 { get { Initialize(); return m_Value2; } protected set { m_Value2 = value; } }

		protected string m_Attr3;
		public string Attr3 { get { Initialize(); return m_Attr3; } protected set { m_Attr3 = value; } }

		protected Fix64 m_Value3;
		public Fix64 Value3 { get { Initialize(); return m_Value3; } protected set { m_Value3 = value; } }

		protected string m_Attr4;
		public string Attr4 { get { Initialize(); return m_Attr4; } protected set { m_Attr4 = value; } }

		protected Fix64 m_Value4;
		public Fix64 Value4 { get { Initialize(); return m_Value4; } protected set { m_Value4 = value; } }

		protected string m_Attr5;
		public string Attr5 { get { Initialize(); return m_Attr5; } protected set { m_Attr5 = value; } }

		protected Fix64 m_Value5;
		public Fix64 Value5 { get { Initialize(); return m_Value5; } protected set { m_Value5 = value; } }

		protected string m_Attr6;
		public string Attr6 { get { Initialize(); return m_Attr6; } protected set { m_Attr6 = value; } }

		protected Fix64 m_Value6;
		public Fix64 Value6 { get { Initialize(); return m_Value6; } protected set { m_Value6 = value; } }

		public override bool Initialize()
		{
			// Once m_Initialized is set, later getter calls return here at once and the columns
			// are not read again.
			if (m_Initialized)
			{
				return false;
			}

			// Each column name matches its property name; all six pairs are read in one pass,
			// whichever property triggered it.
			Attr1 = QueryString("Attr1");
			Value1 = QueryFix64("Value1");
			Attr2 = QueryString("Attr2");
			Value2 = QueryFix64("Value2");
			Attr3 = QueryString("Attr3");
			Value3 = QueryFix64("Value3");
			Attr4 = QueryString("Attr4");
			Value4 = QueryFix64("Value4");
			Attr5 = QueryString("Attr5");
			Value5 = QueryFix64("Value5");
			Attr6 = QueryString("Attr6");
			Value6 = QueryFix64("Value6");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class WorldTreeConfigCategory : ACategory<WorldTreeConfig>
	{
		/// <summary>
		/// Stays null until EndInit runs, so code that reads it before the configs load gets null.
		/// </summary>
		public static WorldTreeConfigCategory Instance;

		public override Type ConfigType => typeof(WorldTreeConfig);
		public override string ConfigFile => "WorldTreeConfig";

		public override void EndInit()
		{
			base.EndInit();
			// Assigned after base.EndInit, so Instance only points at a category whose base setup
			// has finished.
			Instance = this;
		}
	}
}
