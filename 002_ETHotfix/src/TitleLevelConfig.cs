/*
 * Loads title-level attributes as generic MultiAttrConfig rows from TitleLevelConfig, with no row
 * class of its own, and publishes the table through Instance.
 */
using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The attributes of a title level.
	/// </summary>
	[Config(AppType.Server)]
	public class TitleLevelConfigCategory : ACategory<MultiAttrConfig>
	{
		public static TitleLevelConfigCategory Instance;

		public override Type ConfigType => typeof(MultiAttrConfig);
		public override string ConfigFile => "TitleLevelConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
