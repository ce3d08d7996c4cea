/*
 * Binds the edition-15 training-task table to its row type and file, and publishes the loaded
 * table through Instance.
 */
using System;

namespace ETHotfix
{
    /// <summary>
    /// The training-task table of edition 15 (rows ThemeTrainTaskConfig_15).
    /// </summary>
    [ETModel.Config(AppType.Server)]
    public class ThemeTrainTaskConfig_15Category : ThemeTaskConfigCategory
    {
        public static ThemeTrainTaskConfig_15Category Instance;

        public override Type ConfigType => typeof(ThemeTrainTaskConfig_15);

        public override string ConfigFile => "Theme/ThemeTrainTaskConfig_15";

        public override void EndInit()
        {
            base.EndInit();
            // Set after base.EndInit has run, so readers of Instance see the table as the base
            // left it.
            Instance = this;
        }
    }
}
