/*
 * Works out the suit bonuses a set of equipment earns. Each property getter calls Initialize
 * first, so a row fills its fields from its columns on first use. The category stores itself in
 * the static Instance at EndInit. GetEquipGroupAttrs looks up each row's group items through
 * EquipGroupSkillConfigCategory.Instance, so that table must be loaded first. For each row the
 * worn pieces reach, it adds the row's value under its attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A suit bonus: Num pieces of the EquipGroupSkillConfig Group give Attr + Value, a bonus of
	/// the Quality.
	/// </summary>
	public class EquipGroupAttrConfig : IConfig
	{
		protected int m_Group;
		public int Group { get { Initialize(); return m_Group; } protected set { m_Group = value; } }

		protected int m_Num;
		public int Num { get { Initialize(); return m_Num; } protected set { m_Num = value; } }

		protected int m_Quality;
		public int Quality { get { Initialize(); return m_Quality; } protected set { m_Quality = value; } }

		protected string m_Attr;
		public string Attr { get { Initialize(); return m_Attr; } protected set { m_Attr = value; } }

		protected Fix64 m_Value;
		public Fix64 Value { get { Initialize(); return m_Value; } protected set { m_Value = value; } }

		public override bool Initialize()
		{
			// Later calls return false without querying again.
			if (m_Initialized)
			{
				return false;
			}

			Group = QueryInt("Group");
			Num = QueryInt("Num");
			Quality = QueryInt("Quality");
			Attr = QueryString("Attr");
			Value = QueryFix64("Value");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class EquipGroupAttrConfigCategory : ACategory<EquipGroupAttrConfig>
	{
		/// <summary>The attributes a suit gives.</summary>
		public static readonly string[] s_AttrTypes = { "Hp", "Atk", "Defend" };

		public static EquipGroupAttrConfigCategory Instance;

		public override Type ConfigType => typeof(EquipGroupAttrConfig);
		public override string ConfigFile => "Equip/EquipGroupAttrConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		/// <summary>
		/// The suit bonuses the pieces reach, by attribute: the sum of their values and the
		/// highest quality among them.
		/// </summary>
		public Dictionary<string, (Fix64, int)> GetEquipGroupAttrs(List<HeroEquipEns> equips)
		{
			Dictionary<string, (Fix64, int)> attrs = new Dictionary<string, (Fix64, int)>();
			foreach (EquipGroupAttrConfig config in Values)
			{
				int[] items = EquipGroupSkillConfigCategory.Instance.Get(config.Group)?.Equips;
				// A group with no config skips the row. Every equip whose ClassId is in the group
				// counts, so duplicates count twice; with items {101,102,103} and equips 101, 102
				// and 500 the count is 2, enough for Num 2 but not Num 3.
				if (items == null || equips.Count(e => items.Contains(e.ClassId)) < config.Num)
				{
					continue;
				}
				(Fix64 value, int quality) = attrs.GetValueOrDefault(config.Attr, (Fix64.New(0), config.Quality));
				attrs[config.Attr] = (value + config.Value, Math.Max(quality, config.Quality));
			}
			return attrs;
		}
	}
}
