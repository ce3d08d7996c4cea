/*
 * Loads the server's throne table, ThroneConfig rows from Throne/ThroneConfig, and publishes it
 * through Instance after the base's EndInit.
 */
using System;
using ETModel;

namespace ETHotfix
{
	[Config(AppType.Server)]
	public class ThroneConfigCategory : ACategory<ThroneConfig>
	{
		public static ThroneConfigCategory Instance;

		public override Type ConfigType => typeof(ThroneConfig);
		public override string ConfigFile => "Throne/ThroneConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
