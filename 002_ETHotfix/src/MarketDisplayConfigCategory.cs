using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The posts of the market display themes.
	/// </summary>
	[Config(AppType.Server)]
	public class MarketDisplayConfigCategory : ThemeAssignConfigCategory
	{
		public static MarketDisplayConfigCategory Instance;

		public override string ConfigFile => "Theme/MarketDisplayConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
