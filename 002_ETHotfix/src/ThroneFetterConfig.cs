using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A throne set (fetter): the ThroneConfig ids of its thrones; its tiers are the
	/// ThroneFetterAttrConfig rows whose Group is its id.
	/// </summary>
	public class ThroneFetterConfig : IConfig
	{
		protected int[] m_Group;
		public int[] Group { get { Initialize(); return m_Group; } protected set { m_Group = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Group = QueryIntArrayS("Group");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class ThroneFetterConfigCategory : ACategory<ThroneFetterConfig>
	{
		public static ThroneFetterConfigCategory Instance;

		public override Type ConfigType => typeof(ThroneFetterConfig);
		public override string ConfigFile => "Throne/ThroneFetterConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
