using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A hero of a hero play theme (ThemeId) that raises the theme's item drop chance by Weight
	/// percent while it is in the theme's team.
	/// </summary>
	public class ThemeHeroDropConfig : IConfig
	{
		protected int m_ThemeId;
		public int ThemeId { get { Initialize(); return m_ThemeId; } protected set { m_ThemeId = value; } }
		protected int m_UnitId;
		public int UnitId { get { Initialize(); return m_UnitId; } protected set { m_UnitId = value; } }
		protected int m_Weight;
		public int Weight { get { Initialize(); return m_Weight; } protected set { m_Weight = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			ThemeId = QueryInt("ThemeId");
			UnitId = QueryInt("UnitId");
			Weight = QueryInt("Weight");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class ThemeHeroDropConfigCategory : ACategory<ThemeHeroDropConfig>
	{
		public static ThemeHeroDropConfigCategory Instance;

		private Dictionary<int, Dictionary<int, ThemeHeroDropConfig>> m_Themes = new Dictionary<int, Dictionary<int, ThemeHeroDropConfig>>();

		public override Type ConfigType => typeof(ThemeHeroDropConfig);
		public override string ConfigFile => "Theme/ThemeHeroDropConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		protected override void OnInitialized()
		{
			m_Themes = Values.GroupBy(c => c.ThemeId).ToDictionary(g => g.Key, g => g.ToDictionary(c => c.UnitId));
		}

		/// <summary>The theme's heroes by unit id; null for none.</summary>
		public Dictionary<int, ThemeHeroDropConfig> GetGroups(Theme theme)
		{
			return m_Themes.GetValueOrDefault(theme.ID);
		}
	}
}
