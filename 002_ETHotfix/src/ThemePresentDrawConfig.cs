/*
 * Reads a present theme draw's cost, DrawNum of DrawItem, from its row the first time a property
 * is used, and publishes the loaded table as ThemePresentDrawConfigCategory.Instance.
 */
using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The cost of a present theme's draw (Id: the draw's number, from 1): DrawNum of DrawItem.
	/// </summary>
	public class ThemePresentDrawConfig : ThemeConfig, IThemePresentDrawConfig
	{
		protected int m_DrawItem;
		public int DrawItem { get { Initialize(); return m_DrawItem; } protected set { m_DrawItem = value; } }
		protected int m_DrawNum;
		public int DrawNum { get { Initialize(); return m_DrawNum; } protected set { m_DrawNum = value; } }

		public override bool Initialize()
		{
			// Each getter calls Initialize, so this guard keeps the columns from being read again;
			// later calls return false.
			if (m_Initialized)
			{
				return false;
			}

			DrawItem = QueryInt("DrawItem");
			DrawNum = QueryInt("DrawNum");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class ThemePresentDrawConfigCategory : ThemeConfigCategory
	{
		public static ThemePresentDrawConfigCategory Instance;

		public override Type ConfigType => typeof(ThemePresentDrawConfig);
		public override string ConfigFile => "Theme/ThemePresentDrawConfig";

		public override void EndInit()
		{
			base.EndInit();
			// Instance is assigned only after base.EndInit returns.
			Instance = this;
		}
	}
}
