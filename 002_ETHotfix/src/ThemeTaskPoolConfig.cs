using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A kind of theme task (Id: the TaskId of a theme task row). A specific kind (IsSpecific) reads
	/// its progress from the role (1001 the run's day, 1003 the role level, ...); the others keep
	/// it in the run, under the theme's int DataKey when it names one, else per task.
	/// </summary>
	public class ThemeTaskPoolConfig : IConfig
	{
		protected string m_DataKey;
		public string DataKey { get { Initialize(); return m_DataKey; } protected set { m_DataKey = value; } }
		protected bool m_IsSpecific;
		public bool IsSpecific { get { Initialize(); return m_IsSpecific; } protected set { m_IsSpecific = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			DataKey = QueryString("DataKey");
			IsSpecific = QueryBoolean("IsSpecific");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class ThemeTaskPoolConfigCategory : ACategory<ThemeTaskPoolConfig>
	{
		public static ThemeTaskPoolConfigCategory Instance;

		public override Type ConfigType => typeof(ThemeTaskPoolConfig);
		public override string ConfigFile => "Theme/ThemeTaskPoolConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
