/*
 * Gives typed, lazily loaded access to one fetter attribute row: its group, level, minimum star
 * and up to four named attribute/value pairs. GetAttrs builds a cached list of AttrInfo on first
 * use, and BuildMulti does the work. BuildMulti reads the raw DB columns Attr1/Value1,
 * Attr2/Value2 and so on, so the list does not depend on the typed properties or on Initialize.
 */
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	public class ThroneFetterAttrConfig : IConfig
	{
		/// <summary>
		/// This stays null until the first GetAttrs call.
		/// </summary>
		private List<AttrInfo> m_AttrInfos;
		public List<AttrInfo> GetAttrs()
		{
			if (m_AttrInfos == null)
			{
				BuildMulti();
			}
			return m_AttrInfos;
		}
		/// <summary>
		/// Calling this again replaces the cached list. Example: the columns Attr1 to Attr3 exist,
		/// Value2 is 0 and there is no Attr4. The list then holds pairs 1 and 3, and the loop stops
		/// at i = 4.
		/// </summary>
		public void BuildMulti()
		{
			m_AttrInfos = new List<AttrInfo>();
			var attrKey = "Attr";
			var valueKey = "Value";
			var i = 0;
			while (true)
			{
				i++;
				var attrField = attrKey + i.ToString();
				// Only a missing AttrN column ends the scan. This lets a table hold more than the
				// four pairs the properties expose.
				if (!DB.ContainsKey(attrField))
					break;
				
				var attrType = DB.QueryString(attrField, null);
				var value    = DB.QueryFix64(valueKey + i.ToString());
				// A zero or negative value skips that pair but keeps scanning, so gaps in the
				// numbering are allowed.
				if (value <= 0)
					continue;
				m_AttrInfos.Add(AttrInfo.New(attrType, value));
			}
		}
		
		// 组
		protected int m_Group;
		public int Group { get {Initialize(); return m_Group;} protected set { m_Group = value; } }
		
		// 等级
		protected int m_Level;
		public int Level { get {Initialize(); return m_Level;} protected set { m_Level = value; } }
		
		// 最少所需星级
		protected int m_Star;
		public int Star { get {Initialize(); return m_Star;} protected set { m_Star = value; } }
		
		// 属性1
		protected string m_Attr1;
		public string Attr1 { get {Initialize(); return m_Attr1;} protected set { m_Attr1 = value; } }

		// 属性1值
		protected Fix64 m_Value1;
		public Fix64 Value1 { get {Initialize(); return m_Value1;} protected set { m_Value1 = value; } }

		// 属性2
		protected string m_Attr2;
		public string Attr2 { get {Initialize(); return m_Attr2;} protected set { m_Attr2 = value; } }

		// 属性2值
		protected Fix64 m_Value2;
		public Fix64 Value2 { get {Initialize(); return m_Value2;} protected set { m_Value2 = value; } }

		// 属性3
		protected string m_Attr3;
		public string Attr3 { get {Initialize(); return m_Attr3;} protected set { m_Attr3 = value; } }

		// 属性3值
		protected Fix64 m_Value3;
		public Fix64 Value3 { get {Initialize(); return m_Value3;} protected set { m_Value3 = value; } }
		
		// 属性4
		protected string m_Attr4;
		public string Attr4 { get {Initialize(); return m_Attr4;} protected set { m_Attr4 = value; } }

		// 属性4值
		protected Fix64 m_Value4;
		public Fix64 Value4 { get {Initialize(); return m_Value4;} protected set { m_Value4 = value; } }

	
		public ThroneFetterAttrConfig()
		{
			m_HasBonus = false;
		}
	
		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}
		
			// Level is read from its own column. The category, however, indexes a group by list
			// position, not by this value.
			Group = QueryInt("Group");
			Level = QueryInt("Level");
			Star = QueryInt("Star");
			Attr1 = QueryString("Attr1");
			Value1 = QueryFix64("Value1");
			Attr2 = QueryString("Attr2");
			Value2 = QueryFix64("Value2");
			Attr3 = QueryString("Attr3");
			Value3 = QueryFix64("Value3");
			Attr4 = QueryString("Attr4");
			Value4 = QueryFix64("Value4");
			
			return base.Initialize();
		}
	}
}
