using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A drone (Id: the drone); the scores only ask whether it is known.
	/// </summary>
	public class DroneConfig : IConfig
	{
	}

	[Config(AppType.Server)]
	public class DroneConfigCategory : ACategory<DroneConfig>
	{
		public static DroneConfigCategory Instance;

		public override Type ConfigType => typeof(DroneConfig);
		public override string ConfigFile => "Drone/DroneConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
