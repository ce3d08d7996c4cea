using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The attributes of a collection stele node type.
	/// </summary>
	[Config(AppType.Server)]
	public class CollectionSteleNodeConfigCategory : ACategory<MultiAttrConfig>
	{
		public static CollectionSteleNodeConfigCategory Instance;

		public override Type ConfigType => typeof(MultiAttrConfig);
		public override string ConfigFile => "Collection/CollectionSteleNodeConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
