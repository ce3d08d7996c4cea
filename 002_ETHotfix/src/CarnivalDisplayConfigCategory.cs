using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The posts of the carnival display themes.
	/// </summary>
	[Config(AppType.Server)]
	public class CarnivalDisplayConfigCategory : ThemeAssignConfigCategory
	{
		public static CarnivalDisplayConfigCategory Instance;

		public override string ConfigFile => "Theme/CarnivalDisplayConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
