/*
 * Keeps one row of attributes for each zodiac group and level. Its numbered Attr/AttrValue columns
 * are turned into an AttrInfo list. After load, the category indexes the rows by the (Group,
 * Level) pair for direct lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The attributes of a zodiac group at a level (numbered columns Attr1/AttrValue1, ...).
	/// </summary>
	public class ZodiacAttrConfig : IConfig
	{
		protected int m_Group;
		public int Group { get { Initialize(); return m_Group; } protected set { m_Group = value; } }

		protected int m_Level;
		public int Level { get { Initialize(); return m_Level; } protected set { m_Level = value; } }

		protected List<AttrInfo> m_Infos;
		public List<AttrInfo> Infos { get { Initialize(); return m_Infos; } protected set { m_Infos = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Group = QueryInt("Group");
			Level = QueryInt("Level");
			// BuildMulti pairs each AttrN column with its AttrValueN column, and each pair becomes
			// one AttrInfo in the order BuildMulti yields.
			Infos = EquipHelper.BuildMulti(this, "Attr", "AttrValue").Select(p => AttrInfo.New(p.Key, p.Value)).ToList();

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class ZodiacAttrConfigCategory : ACategory<ZodiacAttrConfig>
	{
		public static ZodiacAttrConfigCategory Instance;

		public override Type ConfigType => typeof(ZodiacAttrConfig);
		public override string ConfigFile => "ZodiacAttrConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		/// <summary>
		/// Starts empty, so GetConfig called before OnInitialized returns null instead of throwing.
		/// </summary>
		private Dictionary<(int, int), ZodiacAttrConfig> m_Configs = new Dictionary<(int, int), ZodiacAttrConfig>();

		protected override void OnInitialized()
		{
			// Reading Group and Level runs each row's Initialize. ToDictionary throws if two rows
			// share the same group and level.
			m_Configs = Values.ToDictionary(c => (c.Group, c.Level));
		}

		public ZodiacAttrConfig GetConfig(int group, int level)
		{
			// Returns null for a pair with no row, for example level 0.
			return m_Configs.GetValueOrDefault((group, level));
		}
	}
}
