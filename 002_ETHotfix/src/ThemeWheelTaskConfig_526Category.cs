/*
 * Registers a task-config category for the Manager and Map scenes, with ThemeWheelTaskConfig_526
 * as its row type and "Theme/ThemeWheelTaskConfig_526" as its resource, and exposes it through
 * Instance after base EndInit.
 */
using System;
using ETModel;

namespace ETHotfix
{
	[ConfigAttribute((int)(SceneType.Manager|SceneType.Map))]
	public class ThemeWheelTaskConfig_526Category : ThemeTaskConfigCategory
    {
		public static ThemeWheelTaskConfig_526Category Instance;

		public override Type ConfigType
		{
			get { return typeof(ThemeWheelTaskConfig_526); }
		}

		public override string ConfigFile
		{
			get { return "Theme/ThemeWheelTaskConfig_526"; }
		}

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
