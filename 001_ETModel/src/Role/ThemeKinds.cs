using System;
using System.Collections.Generic;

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

		public int LastLevel { get { return GetInt("ll", 0); } set { SetInt("ll", value); } }

		/// <summary>The most damage of the step, which moves the difficulty at the next step.</summary>
		public long MaxDamage { get { return GetLong("md", 0); } set { SetLong("md", value); } }
	}

	public class RallyRush : Theme
	{
		public RallyRush(DDomain domain, DData db) : base(domain, db) { }

		/// <summary>The bet per round (1..30), 4 bits each (0..15).</summary>
		public static readonly FragmentValue32 Bettings = new FragmentValue32("bet", 4);

		public int BetCoin { get { return GetInt("bc", 0); } set { SetInt("bc", value); } }

		public int SeniorBetCoin { get { return GetInt("sbc", 0); } set { SetInt("sbc", value); } }

		public int DailyTimes { get { return GetInt("dt", 0); } set { SetInt("dt", value); } }
	}

	public class RallyPuzzle : Theme
	{
		public RallyPuzzle(DDomain domain, DData db) : base(domain, db) { }
	}

	public class BossRelayBattle : Theme
	{
		public BossRelayBattle(DDomain domain, DData db) : base(domain, db) { }

		public int JoinTimes { get { return GetInt("jt", 0); } set { SetInt("jt", value); } }

		public int BuyTimes { get { return GetInt("bt", 0); } set { SetInt("bt", value); } }
	}

	public class BossRiseBattle : Theme
	{
		public BossRiseBattle(DDomain domain, DData db) : base(domain, db) { }
	}

	public class IceSnowHouse : Theme
	{
		public IceSnowHouse(DDomain domain, DData db) : base(domain, db) { }

		/// <summary>The task id in each of the 3 diamond task slots, up to 65535.</summary>
		public static readonly FragmentValue32 DiamondTaskFlag = new FragmentValue32("dtf", 16);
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

		/// <summary>
		/// Clears the codes the role drew today: the progress kept for each task up to maxTaskId.
		/// </summary>
		public void ClearCode(int maxTaskId)
		{
			TaskProgValue.Clear(this, maxTaskId);
		}
	}

	public class ThemeNewSpringSign : Theme
	{
		public ThemeNewSpringSign(DDomain domain, DData db) : base(domain, db) { }

		/// <summary>The days signed, from day 0 (the run's first day).</summary>
		public static readonly BitFlagValue32 DailyValue = new BitFlagValue32("dv", 1, 0);

		/// <summary>The make-up signs left.</summary>
		public int Retroactive { get { return GetInt("rt", 0); } set { SetInt("rt", value); } }

		public bool IsAdd { get { return GetBoolean("ia", false); } set { SetBoolean("ia", value); } }
	}

	public class SpringAppointment : Theme
	{
		public SpringAppointment(DDomain domain, DData db) : base(domain, db) { }
	}

	public class VoidClashBattle : Theme
	{
		public VoidClashBattle(DDomain domain, DData db) : base(domain, db) { }

		public int JoinTimes { get { return GetInt("jt", 0); } set { SetInt("jt", value); } }

		/// <summary>Each team's level reached, storey * 100 + wave.</summary>
		public int NewLevel1 { get { return GetInt("nl1", 0); } set { SetInt("nl1", value); } }

		public int NewLevel2 { get { return GetInt("nl2", 0); } set { SetInt("nl2", value); } }

		public int NewLevel3 { get { return GetInt("nl3", 0); } set { SetInt("nl3", value); } }

		public int NewScore1 { get { return GetInt("ns1", 0); } set { SetInt("ns1", value); } }

		public int NewScore2 { get { return GetInt("ns2", 0); } set { SetInt("ns2", value); } }

		public int NewScore3 { get { return GetInt("ns3", 0); } set { SetInt("ns3", value); } }

		public int MaxScore { get { return GetInt("ms", 0); } set { SetInt("ms", value); } }

		/// <summary>The best sum of the three levels.</summary>
		public int MaxLevel { get { return GetInt("ml", 0); } set { SetInt("ml", value); } }

		// One entry per boss (1..9); the getters answer the stored lists, so set a list again
		// after changing it.
		public List<int> Recommend { get { return GetList<int>("rc"); } set { Set("rc", value); } }

		public List<int> RecommendEx { get { return GetList<int>("rce"); } set { Set("rce", value); } }

		public List<int> Failure { get { return GetList<int>("fl"); } set { Set("fl", value); } }

		public List<int> AutoLevel { get { return GetList<int>("al"); } set { Set("al", value); } }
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

		public static readonly BitFlagValue32 DailyValue = new BitFlagValue32("dv", 1, 0);
	}

	public class ThemeKuroshioJoy : Theme
	{
		public ThemeKuroshioJoy(DDomain domain, DData db) : base(domain, db) { }

		public static readonly BitFlagValue32 DailyValue = new BitFlagValue32("dv", 1, 0);
	}

	public class CarnivalCard : Theme
	{
		public CarnivalCard(DDomain domain, DData db) : base(domain, db) { }

		/// <summary>The finished cards of the board, from 1.</summary>
		public static readonly BitFlagValue32 CardFlag = new BitFlagValue32("cf", 1);

		/// <summary>The card id at each place of the board, from 1, up to 65535.</summary>
		public static readonly FragmentValue32 CardValue = new FragmentValue32("cv", 16);

		/// <summary>Pairs cleared today by card type + 1.</summary>
		public static readonly FragmentValue32 DailyCardNum = new FragmentValue32("dcn", 16);

		/// <summary>Pairs cleared in the run by card type + 1.</summary>
		public static readonly FragmentValue32 TotalCardNum = new FragmentValue32("tcn", 16);

		/// <summary>The level of the round being played, 0 when none is.</summary>
		public int Level { get { return GetInt("lv", 0); } set { SetInt("lv", value); } }

		public int Score { get { return GetInt("sc", 0); } set { SetInt("sc", value); } }

		public int MaxScore { get { return GetInt("ms", 0); } set { SetInt("ms", value); } }

		/// <summary>The pairs matched in a row.</summary>
		public int SerialTimes { get { return GetInt("srt", 0); } set { SetInt("srt", value); } }

		public int MaxSerialTimes { get { return GetInt("msrt", 0); } set { SetInt("msrt", value); } }

		public int BuyTimes { get { return GetInt("bt", 0); } set { SetInt("bt", value); } }

		public int JoinTimes { get { return GetInt("jt", 0); } set { SetInt("jt", value); } }

		public int DailyScore { get { return GetInt("ds", 0); } set { SetInt("ds", value); } }

		public int TotalScore { get { return GetInt("ts", 0); } set { SetInt("ts", value); } }

		public int MaxLevelJoinTimes { get { return GetInt("mljt", 0); } set { SetInt("mljt", value); } }

		/// <summary>When the round started and when it ends.</summary>
		public long PlayTime { get { return GetLong("pt", 0); } set { SetLong("pt", value); } }

		public long OverTime { get { return GetLong("ot", 0); } set { SetLong("ot", value); } }

		/// <summary>
		/// The ranked score of a level-3 round: the score first, then the fewer seconds used
		/// (score * 10000 + 9999 - usedSec, the seconds held in 0..9999).
		/// </summary>
		public static int BuildScore(int score, int usedSec)
		{
			return score * 10000 + 9999 - Math.Clamp(usedSec, 0, 9999);
		}
	}

	/// <summary>A mini-game theme: its plays bought and made today and its scores.</summary>
	public abstract class ThemeMiniGame : Theme
	{
		protected ThemeMiniGame(DDomain domain, DData db) : base(domain, db) { }

		public int BuyTimes { get { return GetInt("bt", 0); } set { SetInt("bt", value); } }

		public int JoinTimes { get { return GetInt("jt", 0); } set { SetInt("jt", value); } }

		public int DailyScore { get { return GetInt("ds", 0); } set { SetInt("ds", value); } }

		public int TotalScore { get { return GetInt("ts", 0); } set { SetInt("ts", value); } }
	}

	public class YummyFlappy : ThemeMiniGame
	{
		public YummyFlappy(DDomain domain, DData db) : base(domain, db) { }
	}

	public class DodgeBall : ThemeMiniGame
	{
		public DodgeBall(DDomain domain, DData db) : base(domain, db) { }
	}

	public class PaperKite : ThemeMiniGame
	{
		public PaperKite(DDomain domain, DData db) : base(domain, db) { }
	}

	/// <summary>A mini-game theme of three level groups: its plays and each group's scores.</summary>
	public abstract class ThemeLevelGame : Theme
	{
		protected ThemeLevelGame(DDomain domain, DData db) : base(domain, db) { }

		public int BuyTimes { get { return GetInt("bt", 0); } set { SetInt("bt", value); } }

		public int JoinTimes { get { return GetInt("jt", 0); } set { SetInt("jt", value); } }

		public int DailyScore1 { get { return GetInt("ds1", 0); } set { SetInt("ds1", value); } }

		public int DailyScore2 { get { return GetInt("ds2", 0); } set { SetInt("ds2", value); } }

		public int DailyScore3 { get { return GetInt("ds3", 0); } set { SetInt("ds3", value); } }

		public int TotalScore1 { get { return GetInt("ts1", 0); } set { SetInt("ts1", value); } }

		public int TotalScore2 { get { return GetInt("ts2", 0); } set { SetInt("ts2", value); } }

		public int TotalScore3 { get { return GetInt("ts3", 0); } set { SetInt("ts3", value); } }

		public int MaxScore1 { get { return GetInt("ms1", 0); } set { SetInt("ms1", value); } }

		public int MaxScore2 { get { return GetInt("ms2", 0); } set { SetInt("ms2", value); } }

		public int MaxScore3 { get { return GetInt("ms3", 0); } set { SetInt("ms3", value); } }
	}

	public class YummySynthesis : ThemeLevelGame
	{
		public YummySynthesis(DDomain domain, DData db) : base(domain, db) { }
	}

	public class BubbleDragon : ThemeLevelGame
	{
		public BubbleDragon(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeJumpMapGame : ThemeLevelGame
	{
		public ThemeJumpMapGame(DDomain domain, DData db) : base(domain, db) { }
	}

	public class RallyMatch : Theme
	{
		public RallyMatch(DDomain domain, DData db) : base(domain, db) { }

		/// <summary>The stars won in each arena, by round * 100 + rank, up to 15.</summary>
		public static readonly FragmentValue32 Arena = new FragmentValue32("ar", 4);

		/// <summary>The weakenings used in each arena, by round * 100 + rank, up to 255.</summary>
		public static readonly FragmentValue32 Weaken = new FragmentValue32("wk", 8);

		public int JoinTimes { get { return GetInt("jt", 0); } set { SetInt("jt", value); } }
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

		public int TotalScore { get { return GetInt("ts", 0); } set { SetInt("ts", value); } }


		/// <summary>The questions answered, by place from 1.</summary>
		public static readonly BitFlagValue32 QuestionFlag = new BitFlagValue32("qf", 1);

		/// <summary>The question id at each place, from 1, up to 65535.</summary>
		public static readonly FragmentValue32 QuestionValue = new FragmentValue32("qv", 16);

		/// <summary>The order of the 4 answers (1..4) of the current question.</summary>
		public static readonly FragmentValue32 RandomList = new FragmentValue32("rl", 4);

		public bool IsBalanced { get { return GetBoolean("ib", false); } set { SetBoolean("ib", value); } }

		public int Score { get { return GetInt("sc", 0); } set { SetInt("sc", value); } }

		public int MaxScore { get { return GetInt("ms", 0); } set { SetInt("ms", value); } }

		public int QuestionIndex { get { return GetInt("qi", 0); } set { SetInt("qi", value); } }

		public int BuyTimes { get { return GetInt("bt", 0); } set { SetInt("bt", value); } }

		public int JoinTimes { get { return GetInt("jt", 0); } set { SetInt("jt", value); } }

		public int DailyScore { get { return GetInt("ds", 0); } set { SetInt("ds", value); } }

		public long PlayTime { get { return GetLong("pt", 0); } set { SetLong("pt", value); } }

		public long OverTime { get { return GetLong("ot", 0); } set { SetLong("ot", value); } }
	}

	public class ThemeGroupTask : Theme
	{
		public ThemeGroupTask(DDomain domain, DData db) : base(domain, db) { }

		public bool NoResetGroupTask { get { return GetBoolean("nrg", false); } set { SetBoolean("nrg", value); } }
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

		/// <summary>The local day of the last daily update.</summary>
		public int Days { get { return GetInt("dy", 0); } set { SetInt("dy", value); } }

		public int VipDrawTimes { get { return GetInt("vdt", 0); } set { SetInt("vdt", value); } }

		/// <summary>Draws made today of the 20 a day.</summary>
		public int DailyDrawTimes { get { return GetInt("ddt", 0); } set { SetInt("ddt", value); } }

		/// <summary>Daily draws carried over from past days.</summary>
		public int LeftDrawTimes { get { return GetInt("ldt", 0); } set { SetInt("ldt", value); } }

		public bool FreeDraw { get { return GetBoolean("fd", false); } set { SetBoolean("fd", value); } }
	}

	public class ThemeWheel : Theme
	{
		public ThemeWheel(DDomain domain, DData db) : base(domain, db) { }

		public int TotalDrawTimes { get { return GetInt("tdt", 0); } set { SetInt("tdt", value); } }

		public int TotalBigRewardTimes { get { return GetInt("tbt", 0); } set { SetInt("tbt", value); } }

		/// <summary>Whether the last big reward came without the guarantee.</summary>
		public bool LastNotTriggeredGuarantee { get { return GetBoolean("lng", false); } set { SetBoolean("lng", value); } }


		/// <summary>Luck by draw type.</summary>
		public DData LuckData { get { return GetData("lk"); } set { SetData("lk", value); } }

		/// <summary>Big rewards drawn by draw id.</summary>
		public DData BigRewardData { get { return GetData("brd"); } set { SetData("brd", value); } }

		public int SelectedRewardId { get { return GetInt("sr", 0); } set { SetInt("sr", value); } }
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

		/// <summary>The stars won on each stage, as bits 0..2.</summary>
		public static readonly FragmentValue32 StarFlagValue = new FragmentValue32("sfv", 4);
	}

	public class ThemeBoss : Theme
	{
		public ThemeBoss(DDomain domain, DData db) : base(domain, db) { }

		public int BattleUse { get { return GetInt("bu", 0); } set { SetInt("bu", value); } }

		public int BattleBuy { get { return GetInt("bb", 0); } set { SetInt("bb", value); } }

		public long BossDamage { get { return GetLong("bd", 0); } set { SetLong("bd", value); } }

		public int BossStep { get { return GetInt("bs", 0); } set { SetInt("bs", value); } }

		public long AccuDamage { get { return GetLong("ad", 0); } set { SetLong("ad", value); } }

		/// <summary>The stages balanced before the run opened, whose share rewards it may claim in full; 0 for none.</summary>
		public int ReceiveStep { get { return GetInt("rs", 0); } set { SetInt("rs", value); } }

		/// <summary>The shared damage of the zone's stage going on, as last synced.</summary>
		public long ServerDamage { get { return GetLong("sd", 0); } set { SetLong("sd", value); } }

		/// <summary>When the zone began the run: its days count the stages' targets.</summary>
		public long ServerTime { get { return GetLong("svt", 0); } set { SetLong("svt", value); } }

		/// <summary>The shared damage the stage going on aims at.</summary>
		public long TargetDamage { get { return GetLong("td", 0); } set { SetLong("td", value); } }
	}

	public class MarketDraw : Theme
	{
		public MarketDraw(DDomain domain, DData db) : base(domain, db) { }

		/// <summary>The exchanges made today of each entry, up to 65535.</summary>
		public static readonly FragmentValue32 ExchangeFlag = new FragmentValue32("ef", 16);
	}

	public class Rift : Theme
	{
		public Rift(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemePresent : Theme
	{
		public ThemePresent(DDomain domain, DData db) : base(domain, db) { }

		/// <summary>The item chosen for each entry, a whole int each.</summary>
		public static readonly FragmentValue32 BonusItemValue = new FragmentValue32("biv", 32);
	}

	public class ThemeDisplay : Theme
	{
		public ThemeDisplay(DDomain domain, DData db) : base(domain, db) { }

		/// <summary>The chapters finished, by chapter Cond.</summary>
		public static readonly BitFlagValue32 FinishFlag = new BitFlagValue32("ff", 1, 0);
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

		/// <summary>Whether the role has chosen its pass (an unchosen pass pays nothing at its end).</summary>
		public bool NewFlag { get { return GetBoolean("nf", false); } set { SetBoolean("nf", value); } }

	}

	public class IceSnowWish : Theme
	{
		public IceSnowWish(DDomain domain, DData db) : base(domain, db) { }

		/// <summary>The wishes chosen, as bits by config id.</summary>
		public int SelectBonus { get { return GetInt("sb", 0); } set { SetInt("sb", value); } }
	}

	public class SpringOutingWish : Theme
	{
		public SpringOutingWish(DDomain domain, DData db) : base(domain, db) { }

		/// <summary>The wishes chosen, as bits by config id.</summary>
		public int SelectBonus { get { return GetInt("sb", 0); } set { SetInt("sb", value); } }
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

		/// <summary>The unit whose pieces the gift gives.</summary>
		public int SelectUnit { get { return GetInt("su", 0); } set { SetInt("su", value); } }
	}

	public class ThemeCustomGift : Theme
	{
		public ThemeCustomGift(DDomain domain, DData db) : base(domain, db) { }

		/// <summary>The pool id chosen for each place, under "{no}_{index}".</summary>
		public DData SelectCustom { get { return GetData("scu"); } set { SetData("scu", value); } }
	}

	public class ThemeLimitedPassShop : Theme
	{
		public ThemeLimitedPassShop(DDomain domain, DData db) : base(domain, db) { }
	}

	public abstract class ThemeWelcomeBackBase : Theme
	{
		public ThemeWelcomeBackBase(DDomain domain, DData db) : base(domain, db) { }

		/// <summary>The day start the return period began, 0 when none is running.</summary>
		public long StartupTime { get { return GetLong("sut", 0); } set { SetLong("sut", value); } }

		/// <summary>The logout that started the last return period.</summary>
		public long DownTime { get { return GetLong("dnt", 0); } set { SetLong("dnt", value); } }
	}

	public abstract class ThemeAssign : Theme
	{
		public ThemeAssign(DDomain domain, DData db) : base(domain, db) { }

		/// <summary>When the output was last counted, and the part of a tick carried over.</summary>
		public int BalanceTime { get { return GetInt("blt", 0); } set { SetInt("blt", value); } }

		public int BalanceValue { get { return GetInt("blv", 0); } set { SetInt("blv", value); } }

		/// <summary>The units (IIDs) assigned to produce; set the list again after changing it.</summary>
		public List<long> Normal { get { return GetList<long>("nm"); } set { Set("nm", value); } }

		/// <summary>The thrones (ids) assigned to produce; set the list again after changing it.</summary>
		public List<int> Thrones { get { return GetList<int>("th"); } set { Set("th", value); } }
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

		/// <summary>The days of the return period the role logged in, from 1.</summary>
		public static readonly BitFlagValue32 LogInFlag = new BitFlagValue32("lif", 1);
	}

	public class ThemeWelcomeBackCharged : ThemeWelcomeBackBase
	{
		public ThemeWelcomeBackCharged(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeWelcomeBackDaily : ThemeWelcomeBackBase
	{
		public ThemeWelcomeBackDaily(DDomain domain, DData db) : base(domain, db) { }

		/// <summary>The days of the return period the role logged in, from 1.</summary>
		public static readonly BitFlagValue32 LogInFlag = new BitFlagValue32("lif", 1);

		/// <summary>The role's battle progress when the return period began.</summary>
		public int BattleChapter { get { return GetInt("bch", 0); } set { SetInt("bch", value); } }

		public int BattleLevel { get { return GetInt("blv", 0); } set { SetInt("blv", value); } }
	}

	public class RallySingleMatch : RallyMatch
	{
		public RallySingleMatch(DDomain domain, DData db) : base(domain, db) { }
	}

	public class ThemeWishDraw : ThemeHeroDraw
	{
		public ThemeWishDraw(DDomain domain, DData db) : base(domain, db) { }

		/// <summary>Draw times by index, up to 65535.</summary>
		public static readonly FragmentValue32 DrawTimesValue = new FragmentValue32("dtv", 16);

		/// <summary>The indexes whose first-item guarantee was given.</summary>
		public static readonly BitFlagValue32 FirstItemGuardValue = new BitFlagValue32("fig", 1, 0);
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
