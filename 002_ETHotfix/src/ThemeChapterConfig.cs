using System;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A chapter of a theme's battles (No: its number, from 1) and how long after the run's start
	/// it opens (UnlockDelay, seconds; 0: at once), and whether its battle may be fought again once
	/// won (Repeat). A theme names the table in its Config2 column.
	/// </summary>
	public class ThemeChapterConfig : IConfig
	{
		protected int m_No;
		public int No { get { Initialize(); return m_No; } protected set { m_No = value; } }
		protected int m_UnlockDelay;
		public int UnlockDelay { get { Initialize(); return m_UnlockDelay; } protected set { m_UnlockDelay = value; } }
		protected bool m_Repeat;
		public bool Repeat { get { Initialize(); return m_Repeat; } protected set { m_Repeat = value; } }

		/// <summary>The chapter the row's battle belongs to: its number.</summary>
		public int Chapter => No;

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			No = QueryInt("No");
			UnlockDelay = QueryInt("UnlockDelay");
			Repeat = QueryBoolean("Repeat");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class ThemeChapterConfigCategory : ACategory<ThemeChapterConfig>
	{
		public static ThemeChapterConfigCategory Instance;

		public override Type ConfigType => typeof(ThemeChapterConfig);
		public override string ConfigFile => "Theme/ThemeChapterConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		/// <summary>The row of a battle (its id), or null.</summary>
		public ThemeChapterConfig GetConfig(int cond)
		{
			return Get(cond);
		}

		/// <summary>The seconds after the run's start the chapter opens; 0 for an unknown chapter.</summary>
		public int GetUnlockDelay(int chapter)
		{
			return Values.FirstOrDefault(c => c.No == chapter)?.UnlockDelay ?? 0;
		}

		/// <summary>The chapter after the prog chapters passed; null once all are passed.</summary>
		public ThemeChapterConfig GetNextConfig(int prog)
		{
			return Values.Where(c => c.No > prog).OrderBy(c => c.No).FirstOrDefault();
		}
	}
}
