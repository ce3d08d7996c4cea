/*
 * Holds a race bonus row that is read lazily: each getter calls Initialize, which on its first run
 * fills both attribute name and Fix64 value pairs from the row's columns.
 */
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A race bonus: up to two attributes a unit of the race fights with.
	/// </summary>
	public class UnitRaceBonusConfig : IConfig
	{
		protected string m_AttrType1;
		public string AttrType1 { get { Initialize(); return m_AttrType1; } protected set { m_AttrType1 = value; } }

		protected Fix64 m_Value1;
		public Fix64 Value1 { get { Initialize(); return m_Value1; } protected set { m_Value1 = value; } }

		protected string m_AttrType2;
		public string AttrType2 { get { Initialize(); return m_AttrType2; } protected set { m_AttrType2 = value; } }

		protected Fix64 m_Value2;
		public Fix64 Value2 { get { Initialize(); return m_Value2; } protected set { m_Value2 = value; } }

		public override bool Initialize()
		{
			// A row already initialized returns false without reading its columns again.
			if (m_Initialized)
			{
				return false;
			}

			// Assigned through the protected setters, which store without calling Initialize, so
			// the read here does not recurse.
			AttrType1 = QueryString("AttrType1");
			Value1 = QueryFix64("Value1");
			AttrType2 = QueryString("AttrType2");
			Value2 = QueryFix64("Value2");

			// The base call comes last, after all four columns are filled.
			return base.Initialize();
		}
	}
}
