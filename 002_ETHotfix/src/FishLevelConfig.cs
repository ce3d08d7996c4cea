/*
 * Registers the fishing level attribute table, read as MultiAttrConfig rows from
 * Fish/FishLevelConfig, and publishes the category through Instance.
 */
using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The attributes of a fishing level.
	/// </summary>
	[Config(AppType.Server)]
	public class FishLevelConfigCategory : ACategory<MultiAttrConfig>
	{
		public static FishLevelConfigCategory Instance;

		public override Type ConfigType => typeof(MultiAttrConfig);
		public override string ConfigFile => "Fish/FishLevelConfig";

		public override void EndInit()
		{
			base.EndInit();
			// Set after base.EndInit has run.
			Instance = this;
		}
	}
}
