using ETModel;

namespace ETHotfix
{
	[Config(-1073741568)]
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
