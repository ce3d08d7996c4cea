using ETModel;
// Placeholders until the config pieces are written; delete each as it is written.
namespace ETHotfix
{
	public class CarnivalDungeonConfigCategory { }
	public class HalloweenWishConfig { }
	public class IThemePresentDrawConfig { }
	public class IceSnowSurpriseConfigCategory { }
	public class IceSnowSurprisePropConfigCategory { }
	public class IceSnowWishConfig { }
	public class RallyMatchConfig { }
	public class SpringAppointmentConfig { }
	public class SpringOutingSurpriseConfigCategory { }
	public class SpringOutingSurprisePropConfigCategory { }
	public class SpringOutingWishConfig { }
	public class ThemeChapterConfigCategory { }
	public class ThemeHeroPrepareConfig { }
	public class ThemePresentGroupConfigCategory { }
	public class ThemeTaskPoolConfig : IConfig { }
	public class ThemeGiftCustomPoolConfig : IConfig { }
	public class ExploreConfig : IConfig { }
	public class ThemeAssignCategory { }
}
