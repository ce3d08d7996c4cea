using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The posts of the yummy display themes.
	/// </summary>
	[Config(AppType.Server)]
	public class YummyDisplayConfigCategory : ThemeAssignConfigCategory
	{
		public static YummyDisplayConfigCategory Instance;

		public override string ConfigFile => "Theme/YummyDisplayConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
