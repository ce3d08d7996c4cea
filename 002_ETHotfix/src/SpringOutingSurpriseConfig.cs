using System;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A surprise of the spring outing surprise theme: playing the game of a function (UnlockKind) hits
	/// it with Rate percent each time, and a hit draws a prize of the prop group No (the theme's
	/// Config2 table).
	/// </summary>
	public class SpringOutingSurpriseConfig : ThemeConfig
	{
		protected int m_No;
		public override int No { get { Initialize(); return m_No; } protected set { m_No = value; } }
		protected int m_UnlockKind;
		public int UnlockKind { get { Initialize(); return m_UnlockKind; } protected set { m_UnlockKind = value; } }
		protected int m_Rate;
		public int Rate { get { Initialize(); return m_Rate; } protected set { m_Rate = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			No = QueryInt("No");
			UnlockKind = QueryInt("UnlockKind");
			Rate = QueryInt("Rate");

			return base.Initialize();
		}
	}

	[Config(-1073741568)]
	public class SpringOutingSurpriseConfigCategory : ThemeConfigCategory
	{
		public static SpringOutingSurpriseConfigCategory Instance;

		public override Type ConfigType => typeof(SpringOutingSurpriseConfig);
		public override string ConfigFile => "Theme/SpringOutingSurpriseConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		/// <summary>The surprise of a function's game, or null.</summary>
		public SpringOutingSurpriseConfig GetGameConfig(int unlockKind)
		{
			return Values.Cast<SpringOutingSurpriseConfig>().FirstOrDefault(c => c.UnlockKind == unlockKind);
		}
	}
}
