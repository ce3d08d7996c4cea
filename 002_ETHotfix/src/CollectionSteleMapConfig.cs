/*
 * Loads the collection stele map nodes through the map node category and publishes the loaded
 * category as Instance.
 */
using ETModel;

namespace ETHotfix
{
	[Config(AppType.Server)]
	public class CollectionSteleMapConfigCategory : MapNodeConfigCategory
	{
		public static CollectionSteleMapConfigCategory Instance;

		public override string ConfigFile => "Collection/CollectionSteleMapConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
