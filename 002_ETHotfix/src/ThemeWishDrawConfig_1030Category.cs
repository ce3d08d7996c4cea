/*
 * Registers a server-side category that loads ThemeWishDrawConfig_1030 rows from
 * Theme/ThemeWishDrawConfig_1030 and publishes itself through the static Instance after the base
 * EndInit returns.
 */
using System;

namespace ETHotfix
{
	[ETModel.Config(AppType.Server)]
	public class ThemeWishDrawConfig_1030Category : ThemeConfigCategory
	{
		public static ThemeWishDrawConfig_1030Category Instance;

        public override Type ConfigType
        {
            get
            {
                return typeof(ThemeWishDrawConfig_1030);
            }
        }

        public override string ConfigFile
        {
            get
            {
                return "Theme/ThemeWishDrawConfig_1030";
            }
        }

        public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
