using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A hero spirit: its Type (2 a skill spirit, else an attribute one), the items it uses on a
	/// plan (Needs: one of each to activate it and one of each a star) and, for an attribute
	/// spirit, what it grants (Attrs with AttrValues, times 1 + its stars).
	/// </summary>
	public class HeroSpiritConfig : IConfig
	{
		protected int m_Type;
		public int Type { get { Initialize(); return m_Type; } protected set { m_Type = value; } }

		protected int[] m_Needs;
		public int[] Needs { get { Initialize(); return m_Needs; } protected set { m_Needs = value; } }

		protected string[] m_Attrs;
		public string[] Attrs { get { Initialize(); return m_Attrs; } protected set { m_Attrs = value; } }

		protected Fix64[] m_AttrValues;
		public Fix64[] AttrValues { get { Initialize(); return m_AttrValues; } protected set { m_AttrValues = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Type = QueryInt("Type");
			Needs = QueryIntArrayS("Needs");
			Attrs = QueryStringArrayS("Attrs");
			AttrValues = QueryFix64ArrayS("AttrValues");

			return base.Initialize();
		}

		public bool IsSkill()
		{
			return Type == 2;
		}
	}

	[Config(AppType.Server)]
	public class HeroSpiritConfigCategory : ACategory<HeroSpiritConfig>
	{
		public static HeroSpiritConfigCategory Instance;

		public override Type ConfigType => typeof(HeroSpiritConfig);
		public override string ConfigFile => "HeroSpirit/HeroSpiritConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
