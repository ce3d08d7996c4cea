using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A fishing rod star (Id: the star + 1): the percent it adds to the fishing and rod attributes.
	/// </summary>
	public class FishRodStarConfig : IConfig
	{
		protected Fix64 m_AttrValue;
		public Fix64 AttrValue { get { Initialize(); return m_AttrValue; } protected set { m_AttrValue = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			AttrValue = QueryFix64("AttrValue");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class FishRodStarConfigCategory : ACategory<FishRodStarConfig>
	{
		public static FishRodStarConfigCategory Instance;

		public override Type ConfigType => typeof(FishRodStarConfig);
		public override string ConfigFile => "Fish/FishRodStarConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
