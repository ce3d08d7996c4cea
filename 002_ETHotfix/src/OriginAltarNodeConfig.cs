using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The attributes of an origin altar node type.
	/// </summary>
	[Config(AppType.Server)]
	public class OriginAltarNodeConfigCategory : ACategory<MultiAttrConfig>
	{
		public static OriginAltarNodeConfigCategory Instance;

		public override Type ConfigType => typeof(MultiAttrConfig);
		public override string ConfigFile => "OriginAltar/OriginAltarNodeConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
