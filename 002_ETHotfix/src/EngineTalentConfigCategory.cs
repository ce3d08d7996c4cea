/*
 * Registers the server engine talent table, read from EngineTalentConfig and published as Instance
 * once base initialization ends.
 */
using System;
using ETModel;

namespace ETHotfix
{
	[Config(AppType.Server)]
	public class EngineTalentConfigCategory : ACategory<EngineTalentConfig>
	{
		public static EngineTalentConfigCategory Instance;

		public override Type ConfigType => typeof(EngineTalentConfig);
		public override string ConfigFile => "EngineTalentConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
