using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A dress item (Id: its class id) and the key under which the role's profile marks it owned.
	/// </summary>
	public class UnitDressConfig : IConfig
	{
		protected int m_SaveKey;
		public int SaveKey { get { Initialize(); return m_SaveKey; } protected set { m_SaveKey = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			SaveKey = QueryInt("SaveKey");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class UnitDressConfigCategory : ACategory<UnitDressConfig>
	{
		public static UnitDressConfigCategory Instance;

		public override Type ConfigType => typeof(UnitDressConfig);
		public override string ConfigFile => "Unit/UnitDressConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
