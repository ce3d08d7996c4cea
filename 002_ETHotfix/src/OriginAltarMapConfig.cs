/*
 * Loads the origin altar map's node table and publishes the category as the static Instance after
 * EndInit.
 */
using ETModel;

namespace ETHotfix
{
	[Config(AppType.Server)]
	public class OriginAltarMapConfigCategory : MapNodeConfigCategory
	{
		public static OriginAltarMapConfigCategory Instance;

		public override string ConfigFile => "OriginAltar/OriginAltarMapConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
