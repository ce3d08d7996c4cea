namespace ETModel
{
	// The kinds of theme run (ThemesConfig Type): each keeps its own fields beside Theme's.
	public class ThemeSign : Theme
	{
		public ThemeSign(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeVipLogin : Theme
	{
		public ThemeVipLogin(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeStepCharge : Theme
	{
		public ThemeStepCharge(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeFavorLoginPass : Theme
	{
		public ThemeFavorLoginPass(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeHeroGrade : Theme
	{
		public ThemeHeroGrade(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeHeroPlay : Theme
	{
		public ThemeHeroPlay(DDomain domain, DData db) : base(domain, db) { }
	}

	public class CarnivalDungeon : Theme
	{
		public CarnivalDungeon(DDomain domain, DData db) : base(domain, db) { }
	}

	public class RallyRush : Theme
	{
		public RallyRush(DDomain domain, DData db) : base(domain, db) { }
	}

	public class RallyPuzzle : Theme
	{
		public RallyPuzzle(DDomain domain, DData db) : base(domain, db) { }
	}

	public class BossRelayBattle : Theme
	{
		public BossRelayBattle(DDomain domain, DData db) : base(domain, db) { }
	}

	public class BossRiseBattle : Theme
	{
		public BossRiseBattle(DDomain domain, DData db) : base(domain, db) { }
	}

	public class IceSnowHouse : Theme
	{
		public IceSnowHouse(DDomain domain, DData db) : base(domain, db) { }
	}

	public class IceSnowVip : Theme
	{
		public IceSnowVip(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeGodFall : Theme
	{
		public ThemeGodFall(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeLuckyCode : Theme
	{
		public ThemeLuckyCode(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeNewSpringSign : Theme
	{
		public ThemeNewSpringSign(DDomain domain, DData db) : base(domain, db) { }
	}

	public class SpringAppointment : Theme
	{
		public SpringAppointment(DDomain domain, DData db) : base(domain, db) { }
	}

	public class VoidClashBattle : Theme
	{
		public VoidClashBattle(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeMain : Theme
	{
		public ThemeMain(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeRedPacket : Theme
	{
		public ThemeRedPacket(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeDailyCharged : Theme
	{
		public ThemeDailyCharged(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeGiftDailyTask : Theme
	{
		public ThemeGiftDailyTask(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeTask : Theme
	{
		public ThemeTask(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeKuroshio : Theme
	{
		public ThemeKuroshio(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeKuroshioJoy : Theme
	{
		public ThemeKuroshioJoy(DDomain domain, DData db) : base(domain, db) { }
	}

	public class CarnivalCard : Theme
	{
		public CarnivalCard(DDomain domain, DData db) : base(domain, db) { }
	}

	public class YummyFlappy : Theme
	{
		public YummyFlappy(DDomain domain, DData db) : base(domain, db) { }
	}

	public class DodgeBall : Theme
	{
		public DodgeBall(DDomain domain, DData db) : base(domain, db) { }
	}

	public class PaperKite : Theme
	{
		public PaperKite(DDomain domain, DData db) : base(domain, db) { }
	}

	public class YummySynthesis : Theme
	{
		public YummySynthesis(DDomain domain, DData db) : base(domain, db) { }
	}

	public class BubbleDragon : Theme
	{
		public BubbleDragon(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeJumpMapGame : Theme
	{
		public ThemeJumpMapGame(DDomain domain, DData db) : base(domain, db) { }
	}

	public class RallyMatch : Theme
	{
		public RallyMatch(DDomain domain, DData db) : base(domain, db) { }
	}

	public class IceSnowDraw : Theme
	{
		public IceSnowDraw(DDomain domain, DData db) : base(domain, db) { }
	}

	public class SpringOutingDraw : Theme
	{
		public SpringOutingDraw(DDomain domain, DData db) : base(domain, db) { }
	}

	public class HalloweenDraw : Theme
	{
		public HalloweenDraw(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ValentineQuestion : Theme
	{
		public ValentineQuestion(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeGroupTask : Theme
	{
		public ThemeGroupTask(DDomain domain, DData db) : base(domain, db) { }
	}

	public class RedPacketRain : Theme
	{
		public RedPacketRain(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeDaysCharged : Theme
	{
		public ThemeDaysCharged(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeCharged : Theme
	{
		public ThemeCharged(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeHeroDraw : Theme
	{
		public ThemeHeroDraw(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeWheel : Theme
	{
		public ThemeWheel(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeShop : Theme
	{
		public ThemeShop(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeGift : Theme
	{
		public ThemeGift(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeDailyGift : Theme
	{
		public ThemeDailyGift(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeRank : Theme
	{
		public ThemeRank(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeTohnoTower : Theme
	{
		public ThemeTohnoTower(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeBoss : Theme
	{
		public ThemeBoss(DDomain domain, DData db) : base(domain, db) { }
	}

	public class MarketDraw : Theme
	{
		public MarketDraw(DDomain domain, DData db) : base(domain, db) { }
	}

	public class Rift : Theme
	{
		public Rift(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemePresent : Theme
	{
		public ThemePresent(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeDisplay : Theme
	{
		public ThemeDisplay(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeLevelVip : Theme
	{
		public ThemeLevelVip(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeMixed : Theme
	{
		public ThemeMixed(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeShopLevel : Theme
	{
		public ThemeShopLevel(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeGiftTask : Theme
	{
		public ThemeGiftTask(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeHomoTask : Theme
	{
		public ThemeHomoTask(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeBlindBox : Theme
	{
		public ThemeBlindBox(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeTrain : Theme
	{
		public ThemeTrain(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeFreeHero : Theme
	{
		public ThemeFreeHero(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeFavorPass : Theme
	{
		public ThemeFavorPass(DDomain domain, DData db) : base(domain, db) { }
	}

	public class IceSnowWish : Theme
	{
		public IceSnowWish(DDomain domain, DData db) : base(domain, db) { }
	}

	public class SpringOutingWish : Theme
	{
		public SpringOutingWish(DDomain domain, DData db) : base(domain, db) { }
	}

	public class IceSnowSurprise : Theme
	{
		public IceSnowSurprise(DDomain domain, DData db) : base(domain, db) { }
	}

	public class SpringOutingSurprise : Theme
	{
		public SpringOutingSurprise(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeChainGift : Theme
	{
		public ThemeChainGift(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeHeroBoostGift : Theme
	{
		public ThemeHeroBoostGift(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeCustomGift : Theme
	{
		public ThemeCustomGift(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeLimitedPassShop : Theme
	{
		public ThemeLimitedPassShop(DDomain domain, DData db) : base(domain, db) { }
	}

	public abstract class ThemeWelcomeBackBase : Theme
	{
		public ThemeWelcomeBackBase(DDomain domain, DData db) : base(domain, db) { }
	}

	public abstract class ThemeAssign : Theme
	{
		public ThemeAssign(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeWelcomeBack : ThemeWelcomeBackBase
	{
		public ThemeWelcomeBack(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeWelcomeBackOnlyGift : ThemeWelcomeBackBase
	{
		public ThemeWelcomeBackOnlyGift(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeWelcomeBackShop : ThemeWelcomeBackBase
	{
		public ThemeWelcomeBackShop(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeWelcomeBackGift : ThemeWelcomeBackBase
	{
		public ThemeWelcomeBackGift(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeWelcomeBackSign : ThemeWelcomeBackBase
	{
		public ThemeWelcomeBackSign(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeWelcomeBackCharged : ThemeWelcomeBackBase
	{
		public ThemeWelcomeBackCharged(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeWelcomeBackDaily : ThemeWelcomeBackBase
	{
		public ThemeWelcomeBackDaily(DDomain domain, DData db) : base(domain, db) { }
	}

	public class RallySingleMatch : RallyMatch
	{
		public RallySingleMatch(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeWishDraw : ThemeHeroDraw
	{
		public ThemeWishDraw(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeWishDraw3 : ThemeWishDraw
	{
		public ThemeWishDraw3(DDomain domain, DData db) : base(domain, db) { }
	}

	public class CarnivalDisplay : ThemeAssign
	{
		public CarnivalDisplay(DDomain domain, DData db) : base(domain, db) { }
	}

	public class RallyAssign : ThemeAssign
	{
		public RallyAssign(DDomain domain, DData db) : base(domain, db) { }
	}

	public class MarketDisplay : ThemeAssign
	{
		public MarketDisplay(DDomain domain, DData db) : base(domain, db) { }
	}

	public class YummyDisplay : ThemeAssign
	{
		public YummyDisplay(DDomain domain, DData db) : base(domain, db) { }
	}

	/// <summary>A theme whose shop entries sell once.</summary>
	public interface IShopSaleOnce
	{
	}
}
