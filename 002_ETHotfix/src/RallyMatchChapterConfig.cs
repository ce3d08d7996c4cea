using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// An arena of a rally match round (Id: its number, from 1); the largest Id bounds the arenas
	/// whose weakening a role clears.
	/// </summary>
	public class RallyMatchChapterConfig : IConfig
	{
	}

	[Config(AppType.Server)]
	public class RallyMatchChapterConfigCategory : ACategory<RallyMatchChapterConfig>
	{
		public static RallyMatchChapterConfigCategory Instance;

		public override Type ConfigType => typeof(RallyMatchChapterConfig);
		public override string ConfigFile => "Theme/RallyMatchChapterConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
