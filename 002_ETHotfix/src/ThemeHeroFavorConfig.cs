using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A hero group of the hero themes (Id: ThemesConfig GroupId): its heroes, the first the one a
	/// hero grade theme measures.
	/// </summary>
	public class ThemeHeroFavorConfig : IConfig
	{
		protected int[] m_HeroList;
		public int[] HeroList { get { Initialize(); return m_HeroList; } protected set { m_HeroList = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			HeroList = QueryIntArrayS("HeroList");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class ThemeHeroFavorConfigCategory : ACategory<ThemeHeroFavorConfig>
	{
		public static ThemeHeroFavorConfigCategory Instance;

		public override Type ConfigType => typeof(ThemeHeroFavorConfig);
		public override string ConfigFile => "Theme/ThemeHeroFavorConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
