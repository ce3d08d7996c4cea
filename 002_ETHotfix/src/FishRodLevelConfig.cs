using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The attributes of a fishing rod level.
	/// </summary>
	[Config(AppType.Server)]
	public class FishRodLevelConfigCategory : ACategory<MultiAttrConfig>
	{
		public static FishRodLevelConfigCategory Instance;

		public override Type ConfigType => typeof(MultiAttrConfig);
		public override string ConfigFile => "Fish/FishRodLevelConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
