using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The posts of the rally assign themes.
	/// </summary>
	[Config(AppType.Server)]
	public class RallyAssignConfigCategory : ThemeAssignConfigCategory
	{
		public static RallyAssignConfigCategory Instance;

		public override string ConfigFile => "Theme/RallyAssignConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
