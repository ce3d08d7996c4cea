/*
 * Registers the loader category for the ThemeWheelConfig_2 row type, read from
 * "Theme/ThemeWheelConfig_2", and exposes the loaded category through the static Instance once
 * base.EndInit has finished.
 */
using System;

namespace ETHotfix
{
    [ETModel.Config(AppType.Server)]
    public class ThemeWheelConfig_2Category : ThemeConfigCategory
    {
        public static ThemeWheelConfig_2Category Instance;

        public override Type ConfigType
        {
            get { return typeof (ThemeWheelConfig_2); }
        }
        
        public override string ConfigFile
        {
            get { return "Theme/ThemeWheelConfig_2"; }
        }

        public override void EndInit()
        {
            base.EndInit();
            Instance = this;
        }
    }
}
