using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The heroes a hero play theme (ThemeId) lends for a chapter (Chapter, the No of its
	/// ThemeChapterConfig row): the units, their quality and level, the one seated in the theme's
	/// team at the start and its slot (AutoUnit, AutoUnitSolt), and the holy item level of the
	/// chapter's gifts.
	/// </summary>
	public class ThemeHeroPrepareConfig : IConfig
	{
		protected int m_ThemeId;
		public int ThemeId { get { Initialize(); return m_ThemeId; } protected set { m_ThemeId = value; } }
		protected int m_Chapter;
		public int Chapter { get { Initialize(); return m_Chapter; } protected set { m_Chapter = value; } }
		protected int[] m_Units;
		public int[] Units { get { Initialize(); return m_Units; } protected set { m_Units = value; } }
		protected int m_Quality;
		public int Quality { get { Initialize(); return m_Quality; } protected set { m_Quality = value; } }
		protected int m_Level;
		public int Level { get { Initialize(); return m_Level; } protected set { m_Level = value; } }
		protected int m_AutoUnit;
		public int AutoUnit { get { Initialize(); return m_AutoUnit; } protected set { m_AutoUnit = value; } }
		protected int m_AutoUnitSolt;
		public int AutoUnitSolt { get { Initialize(); return m_AutoUnitSolt; } protected set { m_AutoUnitSolt = value; } }
		protected int m_HolyItemLv;
		public int HolyItemLv { get { Initialize(); return m_HolyItemLv; } protected set { m_HolyItemLv = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			ThemeId = QueryInt("ThemeId");
			Chapter = QueryInt("Chapter");
			Units = QueryIntArrayS("Units");
			Quality = QueryInt("Quality");
			Level = QueryInt("Level");
			AutoUnit = QueryInt("AutoUnit");
			AutoUnitSolt = QueryInt("AutoUnitSolt");
			HolyItemLv = QueryInt("HolyItemLv");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class ThemeHeroPrepareConfigCategory : ACategory<ThemeHeroPrepareConfig>
	{
		public static ThemeHeroPrepareConfigCategory Instance;

		private Dictionary<int, Dictionary<int, ThemeHeroPrepareConfig>> m_Themes = new Dictionary<int, Dictionary<int, ThemeHeroPrepareConfig>>();

		public override Type ConfigType => typeof(ThemeHeroPrepareConfig);
		public override string ConfigFile => "Theme/ThemeHeroPrepareConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		protected override void OnInitialized()
		{
			m_Themes = Values.OrderBy(c => c.Chapter).GroupBy(c => c.ThemeId).ToDictionary(g => g.Key, g => g.ToDictionary(c => c.Chapter));
		}

		/// <summary>Whether the theme lends heroes.</summary>
		public bool CheckGroups(Theme theme)
		{
			return m_Themes.ContainsKey(theme.ID);
		}

		/// <summary>The theme's rows by chapter, ascending; null for none.</summary>
		public Dictionary<int, ThemeHeroPrepareConfig> GetGroups(Theme theme)
		{
			return m_Themes.GetValueOrDefault(theme.ID);
		}
	}
}
