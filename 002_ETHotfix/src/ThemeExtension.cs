/*
 * Extension methods that run the lifecycle and bookkeeping of timed activities ("themes") owned by
 * a role. The lifecycle hooks OnStart, OnStop and OnStep, and UpdateDaily through OnDaily, switch
 * on the theme's runtime type to set up, tear down or reset per-activity state on the theme and on
 * its Domain role: teams, special units, items and mail. Most state is stored on the theme through
 * shared accessors such as Theme.BonusFlag, Theme.TaskBonusFlag, Theme.TaskProgValue and
 * ProgFragValue. The progress, bonus and task helpers further down read that state back.
 * GetTaskProg and IsTaskFinish route task progress either to a per-activity GetTaskProgValue
 * overload or to the generic one keyed by pool id. The rest holds helpers for single activities:
 * card and question matching rounds, rally betting and arenas, the three-lane void clash with its
 * saved team layouts, wheel luck, welcome-back periods and week-card mail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ETModel;
using UnityEngine;

namespace ETHotfix
{
    /// <summary>
    /// Every member extends Theme, a Theme subtype, Role, Player or TeamEns. Where a method
    /// switches on the theme's type, the first matching case wins, so a subtype must be listed
    /// before any base type it derives from.
    /// </summary>
    public static class ThemeExtension
    {
        #region Event

        #region Start

        /// <summary>
        /// Runs one-time setup when a theme begins; themes with no matching case get no setup.
        /// Several cases seed ProgValue, so whatever the role already did before the start counts
        /// toward the new run.
        /// </summary>
        public static void OnStart(this Theme self)
        {
            // Type patterns are tested top to bottom. Grouped labels such as the four sign-style
            // types share one body.
            switch (self)
            {
                case ThemeSign _:
                case ThemeVipLogin _:
                case ThemeStepCharge _:
                case ThemeFavorLoginPass _:
                    // Progress for these sign-style themes starts at the local day number of the
                    // theme's StartTime, the day counter that DateMgr.Game.GetLocalDay returns for
                    // that moment.
                    self.ProgValue = DateMgr.Game.GetLocalDay(self.StartTime);
                    break;
                case ThemeHeroGrade _:
                {
                    // RefConfig is the default record key. When a hero favor config exists for the
                    // theme's GroupId, the first hero in its HeroList replaces it.
                    var config = GetConfig(self);
                    var refId = config.RefConfig;
                    var favor = ThemeHeroFavorConfigCategory.Instance.Get(config.GroupId);
                    if (favor != null)
                    {
                        refId = favor.HeroList[0];
                    }

                    // Progress is seeded from the role's record 1507 under refId at start time.
                    // Grade progress therefore reflects the hero's state as it already stands.
                    self.ProgValue = self.Domain.GetRecord(1507, refId);
                    break;
                }
                case ThemeHeroPlay playTheme:
                {
                    // Tops up the cost item before anything else; see the ThemeHeroPlay OnDaily
                    // overload, which fills the stack up to 5.
                    playTheme.OnDaily();
                    playTheme.ProgValue3 = 0;

                    // 移除特殊的id
                    var heroList = self.Domain.SpecialUnit.GetUnitEnsList(UnitEnsType.ThemeHero);
                    // Special units of type ThemeHero left from an earlier run are removed before
                    // new ones are granted, so these units do not pile up across runs. The same
                    // reason string is used when adding and removing.
                    if (heroList != null)
                    {
                        foreach (var unit in heroList)
                        {
                            self.Domain.RemoveSpecialUnit(unit.IID, "新英雄活动");
                        }
                    }

                    // pos and autoEns record the unit that is put into the team automatically. A
                    // pos of 0 means no slot was configured and suppresses the placement further
                    // down.
                    int pos = 0;
                    UnitEns autoEns = null;

                    // CheckGroups guards GetGroups. Only the value of the first entry returned by
                    // GetGroups is used as the prepare config.
                    if (ThemeHeroPrepareConfigCategory.Instance.CheckGroups(playTheme))
                    {
                        ThemeHeroPrepareConfig config = ThemeHeroPrepareConfigCategory.Instance.GetGroups(playTheme).First().Value;
                        if (config != null)
                        {
                            foreach (var unitID in config.Units)
                            {
                                long IID = 0;
                                // IID starts at 0 and is filled through the ref argument. GetUnit
                                // then looks the new unit up by that id.
                                self.Domain.AddSpecialUnit(ref IID, unitID, 1, "新英雄活动", quality: config.Quality);
                                var ens = self.Domain.GetUnit(IID);
                                // Only a unit that actually came back with type ThemeHero gets its
                                // level forced to config.Level. A null or different unit keeps its
                                // level.
                                if (ens != null && ens.Type == (int) UnitEnsType.ThemeHero)
                                {
                                    ens.Level = config.Level;
                                }

                                // When the granted unit id equals AutoUnit, that unit and its slot
                                // AutoUnitSolt are remembered. If Units lists the id twice, the
                                // unit created last is the one remembered.
                                if (config.AutoUnit == unitID)
                                {
                                    autoEns = ens;
                                    pos = config.AutoUnitSolt;
                                }
                            }
                        }
                    }

                    TeamEns teamEns = null;

                    // The team is created only when the role has none of this type. An existing
                    // ThemeHero team is left as it is, and the auto unit is not placed into it.
                    if (self.Domain.ExistTeam((int) TeamType.ThemeHero) == false)
                    {
                        teamEns = self.Domain.Teams.Create((int) TeamType.ThemeHero);
                        // Placement needs both a unit and a non-zero slot, so a config whose
                        // AutoUnit is absent from Units places nothing.
                        if (autoEns != null && pos != 0)
                        {
                            teamEns.UnitUp(pos, autoEns);
                        }
                    }

                    break;
                }
                case CarnivalDungeon _:
                {
                    // Progress starts at the level that the carnival power config maps to the
                    // role's MaxPower. ResetStep later moves it up or down within 0 to 9.
                    self.ProgValue =
                        CarnivalDungeonPowerConfigCategory.Instance.GetPowerToLevel(self.Domain.MaxPower);
                    break;
                }
                // A rush starts with 6 bet coins, the same value that ResetDaily restores every
                // step.
                case RallyRush _:
                    ((RallyRush) self).BetCoin = 6;
                    break;
                case RallyPuzzle _:
                    // The theme's item is removed at start if the role still holds any, so no
                    // stock is carried in from an earlier run.
                    var itemId = GetConfig(self).GetItem();
                    var ownNum = self.Domain.GetItemNum(itemId);
                    if (ownNum > 0)
                    {
                        self.Domain.DropItem(itemId, "活动过期");
                    }

                    break;
                case BossRelayBattle _:
                {
                    // Each role team config tied to this theme id gets its own team. OnStop drops
                    // the same set through GetConfigsByTheme.
                    var teamConfigs = RoleTeamConfigCategory.Instance.GetConfigsByTheme(self.ID);
                    if (teamConfigs != null)
                    {
                        foreach (var config in teamConfigs)
                        {
                            self.Domain.Teams.Create(config.Id);
                        }
                    }

                    break;
                }
                case BossRiseBattle _:
                    // Team 40 is created once and reused. OnStop has an empty BossRiseBattle case,
                    // so the team outlives the theme.
                    if (self.Domain.ExistTeam(40) == false)
                    {
                        self.Domain.Teams.Create(40);
                    }

                    break;
                case IceSnowHouse house:
                {
                    // Fills diamond task slots 1 to 3 with random task ids. GetRandomTask(0) gives
                    // weight 0 to every id already in a slot, so each pick avoids the ones made
                    // before it. Unlike OnDaily, the slots are not cleared first here, so ids
                    // already stored are avoided as well.
                    for (int i = 1; i <= 3; i++)
                    {
                        IceSnowHouse.DiamondTaskFlag.Set(self, i, house.GetRandomTask(0).Item2);
                    }

                    break;
                }
                case IceSnowVip _:
                {
                    // The null-conditional stops the whole case when the theme config or its
                    // secondary category is missing, and ProgValue is then left untouched.
                    var category = self.GetConfig()?.GetCategory2<ThemeConfigCategory>();
                    if (category != null)
                    {
                        var config = category.GetConfig(0, 0);
                        // Start progress is one daily amount per step reached so far, counting the
                        // current one. Example: a first-bonus amount of 50 at Step 2 gives 150.
                        // OnDaily then adds 50 each day.
                        self.ProgValue = config.GetFirstBonus().Amount * (self.Step + 1);
                    }

                    break;
                }
                case ThemeGodFall godFallTheme:
                {
                    var config = godFallTheme.GetConfig();
                    // Joining the area happens only when the theme is unlocked for the role and
                    // the role has not joined yet, so a restart does not join twice.
                    if (config.IsUnlock(self.Domain) == true && self.Domain.GodFallInfo.IsJoin() == false)
                    {
                        self.Domain.Player.JoinAreaGodFall();
                    }

                    break;
                }
                case ThemeLuckyCode _:
                    // Lucky code progress starts at 100. ResetDaily later replaces it with the
                    // role's LastActive value.
                    self.ProgValue = 100;
                    break;
                case ThemeWelcomeBackBase backBase:
                    // Start uses the same routine as a step: it continues an open welcome-back
                    // period or tries to open a new one.
                    backBase.OnDailyUpdateWelcomeBack();
                    break;
                case ThemeNewSpringSign sign:
                    // Retroactive is set to 3 before OnSign marks today's flag.
                    sign.Retroactive = 3;
                    sign.OnSign();
                    break;
                case SpringAppointment appointment:
                    // day counts whole days of elapsed seconds since StartTime, not calendar days.
                    // Example: a start 30 hours ago gives day 1.
                    var day = (DateMgr.Game.Now - appointment.StartTime) / TimeUtils.OneDaySecond;
                    foreach (var config in GetConfigs(appointment))
                    {
                        // Configs under key 0 are skipped. Only the numbered groups have task
                        // lists to seed.
                        if (config.Key != 0)
                        {
                            var appointmentConfig = config.Value as SpringAppointmentConfig;
                            var taskConfigs = appointment.GetTaskCategory().GetTasks(config.Key);
                            // The seed comes from AddProg at index day. A null array, or a day
                            // outside the array, gives 0. Example: AddProg [10, 20] gives 20 on
                            // day 1 and 0 from day 2 on.
                            var progValue = appointmentConfig.AddProg != null && appointmentConfig.AddProg.Length > day && day >= 0 ? appointmentConfig.AddProg[day] : 0;

                            foreach (var taskConfig in taskConfigs)
                            {
                                // The seed is added, not set, and capped at each task's Cond.
                                // Example: a Cond of 15 with a seed of 20 adds 15.
                                appointment.AddTaskProgress(taskConfig.Id, Math.Min(taskConfig.Cond, progValue), taskConfig.Task);
                            }
                        }
                    }

                    break;
                case VoidClashBattle battle: // 魔渊鏖战
                    // Resets the void clash run; see StartVoidClash.
                    battle.StartVoidClash();
                    break;
            }
        }

        #endregion

        #region Stop

        /// <summary>
        /// Tears down per-type state when a theme ends. RemoveTheme calls it before the theme
        /// leaves the role's collection. Types with no case keep their teams and items.
        /// </summary>
        public static void OnStop(this Theme self)
        {
            switch (self)
            {
                case ThemeMain _:
                {
                    var config = self.GetConfig();
                    // Items listed in the main theme's config are turned into compensation before
                    // they are dropped. Items the role does not hold are skipped.
                    if (config.Items != null)
                    {
                        var bonus = BonusInfos.Create();

                        foreach (var itemId in config.Items)
                        {
                            var num = self.Domain.GetItemNum(itemId);
                            if (num > 0)
                            {
                                // With an expired-item config, each held item converts to ItemNum
                                // of ItemId; without one, each held item becomes one gold.
                                // Example: 3 held with ItemNum 20 give 60 of ItemId.
                                var expiredItemConfig = ExpiredItemConfigCategory.Instance.Get(itemId);
                                if (expiredItemConfig != null)
                                {
                                    bonus.AddToClass(expiredItemConfig.ItemId, num * expiredItemConfig.ItemNum);
                                }
                                else
                                {
                                    bonus.AddToClass(Player.Gold, num);
                                }

                                // The item is dropped right after its compensation is added, so it
                                // cannot be converted twice.
                                self.Domain.DropItem(itemId, "活动过期");
                            }
                        }

                        // Mail goes out only when at least one held item was converted. Title and
                        // content are built from the theme config's Name.
                        if (!bonus.IsEmpty)
                        {
                            var mail = Mail.Personal.Create(ActivitiesConfig.GetMailExpiredTitle(config.Name),
                                    ActivitiesConfig.GetMailExpiredContent(config.Name), null)
                                .SetAttach(bonus.ToArray(), "活动过期", false);
                            // The mail is posted to the role's Guid. The attachment list is built
                            // from everything collected across all items.
                            MailComponentSystem.Post(mail, self.Domain.Guid);
                        }
                    }

                    break;
                }
                case ThemeHeroPlay _:
                    // The ThemeHero team created at start is dropped. The special units are only
                    // removed at the next start.
                    self.Domain.Teams.Drop((int) TeamType.ThemeHero);
                    break;
                case ThemeRedPacket _:
                {
                    // Every key of the theme category is treated as an item id and dropped, held
                    // or not.
                    var category = self.GetCategory();
                    foreach (var itemId in category.Keys)
                    {
                        self.Domain.DropItem(itemId, "活动过期");
                    }

                    break;
                }
                case BossRelayBattle _:
                {
                    // Drops every team created for this theme in OnStart.
                    var teamConfigs = RoleTeamConfigCategory.Instance.GetConfigsByTheme(self.ID, false);
                    if (teamConfigs != null)
                    {
                        foreach (var config in teamConfigs)
                        {
                            self.Domain.Teams.Drop(config.Id);
                        }
                    }

                    break;
                }
                case BossRiseBattle _:
                    // Explicitly does nothing, so team 40 created at start stays with the role.
                    break;
                case ThemeGodFall godFallTheme:
                    // The expiry bonus is attempted only for roles that joined the area.
                    if (godFallTheme.Domain.GodFallInfo.IsJoin() == true)
                    {
                        godFallTheme.Domain.GodFallInfo.TryDoExpireBonus();
                    }

                    break;
                case VoidClashBattle _:
                {
                    // Drops the void clash item, the same step StartVoidClash takes at the start
                    // of a run.
                    var itemId = self.GetConfig().GetItem();
                    if (self.Domain.GetItemNum(itemId) > 0)
                    {
                        self.Domain.DropItem(itemId, "魔渊鏖战");
                    }

                    break;
                }
            }
        }

        #endregion

        #region Step

        /// <summary>
        /// Per-step resets. Which themes reset here and which in OnDaily differs by type;
        /// ThemeDailyCharged, for example, resets only here.
        /// </summary>
        public static void OnStep(this Theme self)
        {
            switch (self)
            {
                // Clears today's charged amount and every bonus flag up to the theme's max No.
                case ThemeDailyCharged _:
                    self.ProgValue = 0;
                    self.ClearBonused();
                    break;
                case ThemeGiftDailyTask _:
                    self.ProgValue = 0;
                    self.ClearTaskBonused();
                    break;
                // ResetDailyTask clears only tasks marked Reset == 1; other tasks keep progress
                // and claim flags across steps.
                case ThemeTask _:
                    self.ResetDailyTask();
                    break;
                case ThemeKuroshio _:
                case ThemeKuroshioJoy _:
                    self.ResetDailyTask();
                    break;
                case CarnivalCard card:
                    card.ResetDaily();
                    break;
                case YummyFlappy flappyBird:
                    flappyBird.ResetDaily();
                    break;
                case RallyRush rallyRush:
                    // RecycleRushCoin must run before ResetDaily. It converts the coins left from
                    // the step into ranking score, and ResetDaily then restores BetCoin to 6. In
                    // the other order, the fresh 6 coins would always be recycled.
                    rallyRush.RecycleRushCoin();
                    rallyRush.ResetDaily();
                    break;
                case RallyMatch rallyMatch:
                    rallyMatch.ResetDaily();
                    break;
                case IceSnowDraw iceSnowDraw:
                    iceSnowDraw.ResetDaily();
                    break;
                case HalloweenDraw halloweenDraw:
                    halloweenDraw.ResetDaily();
                    break;
                case SpringOutingDraw outingDraw:
                    outingDraw.ResetDaily();
                    break;
                case ValentineQuestion valentine:
                    valentine.ResetDaily();
                    break;
                case ThemeGroupTask groupTask:
                    groupTask.ResetDaily();
                    break;
                case CarnivalDungeon carnivalDungeon:
                    // The carnival dungeon has a step routine instead of a daily one; it adjusts
                    // difficulty from the step's damage.
                    carnivalDungeon.ResetStep();
                    break;
                case YummySynthesis yummySynthesis:
                    yummySynthesis.ResetDaily();
                    break;
                case DodgeBall dodgeBall:
                    dodgeBall.ResetDaily();
                    break;
                case BubbleDragon bubbleFish:
                    bubbleFish.ResetDaily();
                    break;
                case ThemeWelcomeBackBase welcomeBack:
                    // Welcome-back themes advance their period on each step, the same routine used
                    // at start.
                    welcomeBack.OnDailyUpdateWelcomeBack();
                    break;
                case ThemeJumpMapGame jumpMapGame: //跳台阶
                    jumpMapGame.ResetDaily();
                    break;
                case PaperKite paperKite:
                    paperKite.ResetDaily();
                    break;
            }
        }

        #endregion

        #region Daily

        /// <summary>
        /// Daily refresh for all of a role's themes: each value is cast to Theme and sent through
        /// OnDaily, then week-card mail is settled once for the role.
        /// </summary>
        public static void UpdateDaily(this ThemeContainer self)
        {
            // Themes are handled one at a time in the container's enumeration order; no theme's
            // reset reads another's state.
            foreach (var value in self.Values)
            {
                ((Theme) value).OnDaily();
            }

            // Runs after the theme loop so it settles every full day up to today's start in one
            // pass.
            self.Domain.BalanceWeekCard();
        }

        /// <summary>
        /// Calls to it are compiled only with UNITY_CLIENT defined.
        /// </summary>
        [System.Diagnostics.Conditional("UNITY_CLIENT")]
        private static void OnDailyClient(this Theme self)
        {
            // Mirrors the server reset types that the client also tracks, so displayed counters
            // drop to zero at the day change.
            switch (self)
            {
                case ThemeDailyCharged _:
                    self.ProgValue = 0;
                    self.ClearBonused();
                    break;
                case ThemeGiftDailyTask _:
                    self.ProgValue = 0;
                    self.ClearTaskBonused();
                    break;
                case ThemeTask _:
                    self.ResetDailyTask();
                    break;
                case CarnivalCard card:
                    card.ResetDaily();
                    break;
                case RallyRush rallyRush:
                    rallyRush.ResetDaily();
                    break;
                case YummyFlappy flappyBird:
                    flappyBird.ResetDaily();
                    break;
                case ValentineQuestion valentine:
                    valentine.ResetDaily();
                    break;
                case ThemeGroupTask groupTask:
                    groupTask.ResetDaily();
                    break;
                case YummySynthesis yummySynthesis:
                    yummySynthesis.ResetDaily();
                    break;
                case DodgeBall dodgeBall:
                    dodgeBall.ResetDaily();
                    break;
                case RedPacketRain _:
                    self.ProgValue = 0;
                    break;
                case BubbleDragon bubbleFish:
                    bubbleFish.ResetDaily();
                    break;
                case ThemeJumpMapGame jumpMapGame:
                    jumpMapGame.ResetDaily();
                    break;
                case PaperKite paperKite:
                    paperKite.ResetDaily();
                    break;
            }
        }

        /// <summary>
        /// Server daily reset per type. Themes that also reset in OnStep are handled there; this
        /// switch covers the day-based ones.
        /// </summary>
        private static void OnDaily(this Theme self)
        {
            switch (self)
            {
                case ThemeMain _:
                    // Only an opening main theme pushes its active window (start, end and
                    // configured Duration) to the gift pack component.
                    if (self.IsOpening())
                    {
                        SingleComponent<GiftPackComponent>.Instance.TryPushActiveDate(self.Domain, self, self.ID,
                            self.StartTime, self.EndTime, self.GetConfig().Duration);
                    }

                    break;
                // Intentionally empty: daily charged progress and flags are cleared in OnStep.
                case ThemeDailyCharged _:
                    break;
                case ThemeDaysCharged _:
                    // ProgValue2 is the current day index. If yesterday's index is finished it
                    // advances by one, then today's amount and flag 0 are cleared. Example:
                    // ProgValue2 2 with ProgValue at or above Cond(2) moves to 3; otherwise the
                    // same day stays current.
                    if (self.IsFinish(self.ProgValue2))
                    {
                        self.ProgValue2++;
                    }

                    self.ProgValue = 0;
                    self.SetBonused(0, false);
                    break;
                case ThemeCharged _:
                    // Only bonus flag 0 is cleared; other bonus flags persist across days.
                    self.SetBonused(0, false);
                    break;
                case ThemeHeroDraw heroDraw:
                    heroDraw.OnDaily();
                    break;
                case ThemeWheel _:
                    self.ResetDaily();
                    break;
                case ThemeShop _:
                case ThemeGift _:
                    self.ResetDaily();
                    break;
                case ThemeDailyGift _:
                    // The VIP state is dropped before purchase counters are zeroed, so VIP status
                    // must be bought again each day.
                    self.IsVip = false;
                    self.IsBuyVip = false;
                    self.ResetDaily();
                    break;
                case ThemeHeroPlay heroPlay:
                    heroPlay.OnDaily();
                    break;
                case ThemeRank _:
                    self.ProgValue = 0;
                    break;
                case ThemeTohnoTower _:
                    self.ProgValue = 0;
                    self.ProgValue2 = 0;
                    break;
                case ThemeBoss boss:
                    boss.BattleUse = 0;
                    boss.BattleBuy = 0;
                    break;
                // Every exchange counter of the market draw is zeroed by its config No.
                case MarketDraw marketDraw:
                    foreach (var config in marketDraw.GetCategory().Values)
                    {
                        MarketDraw.ExchangeFlag.Set(marketDraw, config.No, 0);
                    }

                    break;
                case Rift _:
                    self.ResetDailyTask();
                    break;
                case IceSnowHouse iceSnowHouse:
                    iceSnowHouse.OnDaily();
                    break;
                case IceSnowVip iceSnowVip:
                    iceSnowVip.OnDaily();
                    break;
                case RedPacketRain _:
                    self.ProgValue = 0;
                    break;
                case BossRelayBattle relayBattle:
                    relayBattle.ResetDaily();
                    break;
                case ThemeLuckyCode luckyCode:
                    luckyCode.ResetDaily();
                    break;
                // Marks today as signed; see OnSign.
                case ThemeNewSpringSign sign:
                    sign.OnSign();
                    break;
            }
        }

        /// <summary>
        /// Zeroes the per-entry purchase counter of every config marked Reset == 1. No 0 is skipped
        /// because AddProgress sends no 0 to ProgValue instead of ProgFragValue.
        /// </summary>
        private static void ResetDaily(this Theme self)
        {
            var configs = self.GetConfigs();
            if (configs != null)
            {
                foreach (var config in configs.Values)
                {
                    if (config.Reset == 1 && config.No != 0)
                    {
                        self.ProgFragValue.Set(self, config.No, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the claim flag and progress of each task marked Reset == 1. Progress is cleared
        /// where AddTaskProgress writes it: under the pool's DataKey if one is set, otherwise in
        /// TaskProgValue under the task id. Tasks sharing a DataKey therefore reset together.
        /// </summary>
        public static void ResetDailyTask(this Theme self)
        {
            var tasks = self.GetTasks();
            if (tasks != null)
            {
                foreach (var config in tasks.Values)
                {
                    if (config.Reset == 1)
                    {
                        self.SetTaskBonused(config.Id, false);
                        var pool = config.Task;
                        if (!string.IsNullOrEmpty(pool.DataKey))
                        {
                            self.SetInt(pool.DataKey, 0);
                        }
                        else
                        {
                            Theme.TaskProgValue.Set(self, config.Id, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears ProgValue and the claim flags of every task id in group 0's bounds. If GetBounds
        /// returns a min above its max, the loop runs zero times.
        /// </summary>
        private static void ResetStepTask(this Theme self)
        {
            self.ProgValue = 0;
            var (minId, maxId) = self.GetTaskCategory().GetBounds(0);
            for (int i = minId; i <= maxId; i++)
            {
                self.SetTaskBonused(i, false);
            }
        }

        /// <summary>
        /// NoResetGroupTask keeps group task progress and claims across days.
        /// </summary>
        private static void ResetDaily(this ThemeGroupTask self)
        {
            if (!self.NoResetGroupTask)
            {
                self.ResetStepTask();
            }
        }

        /// <summary>
        /// Zeroes the daily purchase, join and score counters, then clears the claim flags of the
        /// group 0 tasks.
        /// </summary>
        private static void ResetDaily(this DodgeBall self)
        {
            self.BuyTimes = 0;
            self.JoinTimes = 0;
            self.DailyScore = 0;

            var (minId, maxId) = self.GetTaskCategory().GetBounds(0);
            for (int i = minId; i <= maxId; i++)
            {
                self.SetTaskBonused(i, false);
            }
        }

        /// <summary>
        /// Restores the free daily attempts; GetMaxTimes counts 5 plus BuyTimes.
        /// </summary>
        public static void ResetDaily(this BossRelayBattle self)
        {
            self.JoinTimes = 0;
            self.BuyTimes = 0;
        }

        /// <summary>
        /// Progress is taken from the role's LastActive value. Task claims and the codes up to the
        /// highest task id are cleared.
        /// </summary>
        public static void ResetDaily(this ThemeLuckyCode self)
        {
            self.ProgValue = self.Domain.Profile.LastActive;
            self.ClearTaskBonused();
            self.ClearCode(self.GetMaxTaskId());
        }

        /// <summary>
        /// Both draw counters return to 0; ProgValue3, which task progress reads, is kept.
        /// </summary>
        private static void ResetDaily(this IceSnowDraw self)
        {
            self.ProgValue = 0;
            self.ProgValue2 = 0;
        }

        private static void ResetDaily(this HalloweenDraw self)
        {
            self.ProgValue = 0;
            self.ResetStepTask();
        }

        private static void ResetDaily(this SpringOutingDraw self)
        {
            self.ProgValue = 0;
            self.ProgValue2 = 0;
        }

        /// <summary>
        /// day is the number of whole calendar days between the theme's first day start and
        /// today's. Example: a theme started two day starts ago sets flag 2. Day 0 is the first
        /// day, and a negative day (before the start) sets nothing.
        /// </summary>
        private static void OnSign(this ThemeNewSpringSign sign)
        {
            sign.IsAdd = false;
            int today = DateMgr.Game.GetDayStartTime();
            int start = DateMgr.Game.GetDayStartTime(sign.StartTime);
            int day = (today - start) / TimeUtils.OneDaySecond;
            if (day >= 0)
            {
                ThemeNewSpringSign.DailyValue.Set(sign, day, true);
            }
        }

        /// <summary>
        /// Same daily reset as DodgeBall: counters to 0 and group 0 task claims cleared.
        /// </summary>
        private static void ResetDaily(this PaperKite self)
        {
            self.BuyTimes = 0;
            self.JoinTimes = 0;
            self.DailyScore = 0;

            var (minId, maxId) = self.GetTaskCategory().GetBounds(0);
            for (int i = minId; i <= maxId; i++)
            {
                self.SetTaskBonused(i, false);
            }
        }

        #endregion

        #endregion

        #region Manage

        public static void SetStep(this Theme self, int step)
        {
            self.Step = step;
        }

        /// <summary>
        /// OnStop runs first, while the theme is still in Themes under its Index.
        /// </summary>
        public static void RemoveTheme(this Role self, Theme theme)
        {
            theme.OnStop();
            self.Themes.Remove(theme.Index);
        }

        /// <summary>
        /// No 0 addresses the theme-wide ProgValue; any other No addresses that entry's counter in
        /// ProgFragValue. Example: AddProgress(3, 2) adds 2 to entry 3 only.
        /// </summary>
        public static void AddProgress(this Theme self, int no, int num = 1)
        {
            if (no == 0)
            {
                self.ProgValue += num;
            }
            else
            {
                self.ProgFragValue.Add(self, no, num);
            }
        }

        /// <summary>
        /// The ProgValue path floors at 0. Example: ProgValue 1 minus 3 gives 0.
        /// </summary>
        public static void SubProgress(this Theme self, int no, int num = 1)
        {
            if (no == 0)
            {
                self.ProgValue = Math.Max(0, self.ProgValue - num);
            }
            else
            {
                self.ProgFragValue.Sub(self, no, num);
            }
        }

        /// <summary>
        /// Adds straight to ProgValue, whatever entry would otherwise be addressed.
        /// </summary>
        public static void AddProgressValue(this Theme self, int value)
        {
            self.ProgValue += value;
        }

        /// <summary>
        /// A pool with a DataKey keeps one shared int under that key; otherwise progress is kept
        /// per task id. Example: a stored 5 plus a value of 3 writes 8.
        /// </summary>
        public static void AddTaskProgress(this Theme self, int key, int value, ThemeTaskPoolConfig config)
        {
            if (!string.IsNullOrEmpty(config.DataKey))
            {
                value += self.GetInt(config.DataKey);
                self.SetInt(config.DataKey, value);
            }
            else
            {
                Theme.TaskProgValue.Add(self, key, value);
            }
        }

        /// <summary>
        /// Delegates to the theme component, which decides which themes receive the progress for id
        /// and arg.
        /// </summary>
        public static void AddThemeProg(this Role self, int id, int value = 1, int arg = 0)
        {
            SingleComponent<ThemeComponent>.Instance.AddTaskProg(self, id, value, arg);
        }

        /// <summary>
        /// No 0 is ignored. The bit is set on a local copy and assigned back, so the property
        /// setter runs with the changed value.
        /// </summary>
        public static void SetBuyGroupVip(this Theme self, int no)
        {
            if (no != 0)
            {
                var buyGroupVip = self.BuyGroupVip;
                buyGroupVip.SetBit(no);
                self.BuyGroupVip = buyGroupVip;
            }
        }

        /// <summary>
        /// Same read, set bit and write-back pattern as SetBuyGroupVip, on GroupVip.
        /// </summary>
        public static void SetGroupVip(this Theme self, int no)
        {
            if (no != 0)
            {
                var groupVip = self.GroupVip;
                groupVip.SetBit(no);
                self.GroupVip = groupVip;
            }
        }

        #endregion

        #region ItemContainer

        /// <summary>
        /// Credits a theme-bound item as theme progress instead of inventory. Only the first listed
        /// theme the role actually has receives it; if the role has none of them, nothing is added
        /// or logged.
        /// </summary>
        public static void AddThemeItem(this Role self, int classId, int amount, string logFrom, int magicType = 0)
        {
            var themeIds = ThemesConfigCategory.Instance.GetIDByItem(classId);
            if (themeIds != null)
            {
                foreach (var id in themeIds)
                {
                    var theme = self.GetTheme(id);
                    if (theme != null)
                    {
                        // The amount goes to ProgValue, and the logged balance is the new
                        // ProgValue.
                        theme.ProgValue += amount;
                        var progValue = theme.ProgValue;
                        self.AddReward(classId, amount, magicType);
                        LogUtil.LogItem(self, classId, progValue, amount, logFrom, true);
                        // Stops after the first matching theme, so an item bound to several themes
                        // is counted once.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Non-positive amounts do nothing. Each card becomes its own item entry with num 1 and a
        /// start day of today's Daily.Day. Example: amount 3 creates 3 entries.
        /// </summary>
        public static void AddWeekCard(this Role self, int classId, int amount, string logFrom, int magicType = 0)
        {
            if (amount > 0)
            {
                int now = self.Daily.Day;
                for (int i = 0; i < amount; i++)
                {
                    var itemInfo = self.Items.Add(self.BuildGUID(), new DData("ClassId", classId, "num", 1));
                    itemInfo.SetWeekCardStartTime(now);
                }

                self.AddReward(classId, amount, magicType);
                LogUtil.LogItem(self, classId, self.GetItemNum(classId), amount, logFrom, true);
            }
        }

        #endregion

        #region ThemeWishDraw

        public static void SetDrawTimes(this ThemeWishDraw self, int index, int times)
        {
            // Per-index draw counter, stored through the shared DrawTimesValue accessor.
            ThemeWishDraw.DrawTimesValue.Set(self, index, times);
        }

        public static int GetDrawTimes(this ThemeWishDraw self, int index)
        {
            return ThemeWishDraw.DrawTimesValue.Get(self, index);
        }

        public static void SetFirstItemGuard(this ThemeWishDraw self, int index)
        {
            // The first-item guard is a one-way flag per index; these methods have no way to unset
            // it.
            ThemeWishDraw.FirstItemGuardValue.Set(self, index, true);
        }

        public static bool CheckFirstItemGuard(this ThemeWishDraw self, int index)
        {
            return ThemeWishDraw.FirstItemGuardValue.Check(self, index);
        }

        #endregion

        #region CarnivalCard

        #region Manage

        /// <summary>
        /// Extends a card round by time seconds, capped at 1800 seconds after PlayTime. Example:
        /// PlayTime 1000 and OverTime 2795 plus 10 gives 2800. Once OverTime has reached the cap,
        /// nothing changes.
        /// </summary>
        public static void TryAddTime(this CarnivalCard self, int time)
        {
            var extendLimit = self.PlayTime + 1800;
            var overTime = self.OverTime;
            if (overTime >= extendLimit)
            {
                return;
            }

            overTime += time;
            if (overTime > extendLimit)
            {
                overTime = extendLimit;
            }

            self.OverTime = overTime;
        }

        /// <summary>
        /// Ends a card round. Unless force is set, an unfinished round is settled only after its
        /// deadline. Level 3 is scored and ranked; lower levels pay their one-time bonus only when
        /// every card is finished in time. State is cleared in both cases, and the method returns
        /// false when no round is active, or when the round is unfinished, not past its deadline
        /// and not forced.
        /// </summary>
        public static bool TryBalance(this CarnivalCard self, bool force = false)
        {
            // Level 0 or below means no round is running, the same test IsBalanced uses.
            var level = self.Level;
            if (level <= 0)
            {
                return false;
            }

            // num is the card count of this level; it bounds the flags that are counted and
            // cleared.
            var num = CommonConfig.CarnivalCardLevelNum[level];
            int now = DateMgr.Game.Now;
            var overTime = self.OverTime;

            // Keeps an unfinished round open while its deadline has not passed, unless force is
            // set.
            if (now < overTime && !force && self.GetCardTotalFinish(num) < num)
            {
                return false;
            }

            if (level == 3)
            {
                var score = self.Score;
                if (score > 0)
                {
                    if (score > self.MaxScore)
                    {
                        self.MaxScore = score;
                    }

                    // Time used is the elapsed time if the round ended before its deadline,
                    // otherwise the whole window. Example: PlayTime 1000 and OverTime 1120 give 60
                    // when now is 1060 and 120 once now reaches 1120.
                    var playTime = self.PlayTime;
                    var usedSec = 0;
                    if (now > playTime && now < overTime)
                    {
                        usedSec = (int) (now - playTime);
                    }
                    else
                    {
                        usedSec = (int) (overTime - playTime);
                    }

                    // The raw score and the seconds used are combined by BuildScore before being
                    // stored and ranked.
                    score = CarnivalCard.BuildScore(score, usedSec);

                    self.ProgValue = score;
                    // The rank is updated only on a new best in ProgValue2; ProgValue always holds
                    // the latest run.
                    if (score > self.ProgValue2)
                    {
                        self.ProgValue2 = score;
                        SingleComponent<ThemeComponent>.Instance.TryInsertRank(self.Domain, self, score);
                    }
                }
            }
            else
            {
                // A lower level pays out only once, and only if every card was finished by the
                // deadline. A forced or late settle clears the round with no bonus.
                if (!self.IsBonused(level) && now <= overTime && self.GetCardTotalFinish(num) >= num)
                {
                    SingleComponent<ThemeComponent>.Instance.DoBonus(self.Domain, self.ID, level);
                }
            }

            // Runs on every path past the early exits, so the round state is always cleared once
            // settled.
            self.Cleanup(num);
            return true;
        }

        /// <summary>
        /// Clears the round fields and the finished flags and card values for the first num
        /// positions.
        /// </summary>
        public static void Cleanup(this CarnivalCard self, int num)
        {
            self.Level = 0;
            self.Score = 0;
            self.PlayTime = 0;
            self.OverTime = 0;
            self.SerialTimes = 0;

            CarnivalCard.CardFlag.Clear(self, num);
            CarnivalCard.CardValue.Clear(self, num);
        }

        /// <summary>
        /// Deals a new set only after every card of the current set is finished. Each new set adds
        /// 10 seconds within the 1800-second cap, and no new set is dealt once that time is gone.
        /// </summary>
        public static bool TryContinue(this CarnivalCard self)
        {
            var level = self.Level;
            var num = CommonConfig.CarnivalCardLevelNum[level];
            if (self.GetCardTotalFinish(num) < num)
            {
                return false;
            }

            self.TryAddTime(10);
            if (DateMgr.Game.Now >= self.OverTime)
            {
                return false;
            }

            self.Generate();
            return true;
        }

        /// <summary>
        /// Starts a round at level: ProgValue is zeroed and the deadline is set from the level's
        /// configured play time.
        /// </summary>
        public static void Generate(this CarnivalCard self, int level)
        {
            int now = DateMgr.Game.Now;
            self.Level = level;
            self.ProgValue = 0;
            self.PlayTime = now;
            self.OverTime = now + CommonConfig.CarnivalCardPlayTime[level];

            self.Generate();
        }

        /// <summary>
        /// Level 3 draws from the final weights, other levels from the normal ones. Cards are
        /// stored at positions 1 to num.
        /// </summary>
        public static void Generate(this CarnivalCard self)
        {
            var level = self.Level;
            var num = CommonConfig.CarnivalCardLevelNum[level];
            var weights = level != 3 ? CommonConfig.CarnivalCardNormalProp : CommonConfig.CarnivalCardFinalProp;
            var cards = GenerateCards(num, weights);

            CarnivalCard.CardFlag.Clear(self, 1);
            for (int i = 0; i < num; i++)
            {
                self.SetCardValue(i + 1, cards[i]);
            }
        }

        /// <summary>
        /// Simulates an auto round: only draws card pairs and counts each non-timed card type once
        /// per pair in the daily and total tallies. MaxSerialTimes is raised to at least num / 2;
        /// example: 12 cards give 6.
        /// </summary>
        public static void AddAutoCardNum(this CarnivalCard self, int level)
        {
            var num = CommonConfig.CarnivalCardLevelNum[level];
            var weights = level != 3 ? CommonConfig.CarnivalCardNormalProp : CommonConfig.CarnivalCardFinalProp;
            var pairs = GenerateCardPairs(num, weights);

            foreach (var pair in pairs)
            {
                // The property pattern matches only a non-null config whose IsTiming is false.
                var config = CarnivalCardPoolConfigCategory.Instance.Get(pair);
                if (config is {IsTiming: false})
                {
                    self.AddDailyCardNum(config.Type, 1);
                    self.AddTotalCardNum(config.Type, 1);
                }
            }

            self.MaxSerialTimes = Math.Max(self.MaxSerialTimes, num / 2);
        }

        /// <summary>
        /// Each drawn id is appended a second time, so every card has a match, then the list is
        /// shuffled. Example: num 4 draws [a, b], which becomes [a, b, a, b] in random order.
        /// </summary>
        private static List<int> GenerateCards(int num, int[] weights)
        {
            var pairs = GenerateCardPairs(num, weights);
            for (int i = 0, iCount = num / 2; i < iCount; i++)
            {
                pairs.Add(pairs[i]);
            }

            RandomX.I.Disorder(pairs);
            return pairs;
        }

        /// <summary>
        /// Draws num / 2 pool types by weight. Any type asked for more times than it has configs is
        /// capped at its config count, and the surplus moves to type 0. Example: type 2 drawn 4
        /// times with 3 configs keeps 3 and adds 1 to type 0.
        /// </summary>
        private static List<int> GenerateCardPairs(int num, int[] weights)
        {
            var dict = RandomX.I.SelectMulti(weights, num / 2);
            var addNum = 0;
            List<int> list;
            foreach (var pair in dict)
            {
                var configNum = CarnivalCardPoolConfigCategory.Instance.GetConfigs(pair.Key).Count;
                if (pair.Value > configNum)
                {
                    addNum += pair.Value - configNum;
                    dict[pair.Key] = configNum;
                }
            }

            if (addNum > 0)
            {
                dict.AddValue(0, addNum);
            }

            list = new List<int>(num);
            foreach (var pair in dict)
            {
                var configList = CarnivalCardPoolConfigCategory.Instance.GetConfigs(pair.Key);
                // SelectItems appends pair.Value ids from that type's configs to the shared list.
                RandomX.I.SelectItems(configList, pair.Value, list);
            }

            return list;
        }

        #endregion

        #region Card

        /// <summary>
        /// Card positions are 1-based, as Generate writes them.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void SetCardValue(this CarnivalCard self, int index, int card)
        {
            CarnivalCard.CardValue.Set(self, index, card);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetCardValue(this CarnivalCard self, int index)
        {
            return CarnivalCard.CardValue.Get(self, index);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void SetCardFinish(this CarnivalCard self, int index)
        {
            CarnivalCard.CardFlag.Set(self, index, true);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsCardFinish(this CarnivalCard self, int index)
        {
            return CarnivalCard.CardFlag.Check(self, index);
        }

        /// <summary>
        /// Counts finished flags among the first num positions.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetCardTotalFinish(this CarnivalCard self, int num)
        {
            return CarnivalCard.CardFlag.TotalTrue(self, num);
        }

        /// <summary>
        /// Level 0 marks a settled round, because Cleanup writes it.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsBalanced(this CarnivalCard self)
        {
            return self.Level <= 0;
        }

        /// <summary>
        /// A round is timed out only strictly after OverTime.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsTimeout(this CarnivalCard self)
        {
            return self.OverTime < DateMgr.Game.Now;
        }

        /// <summary>
        /// Positions must be positive. A match means both positions hold the same card id.
        /// </summary>
        public static bool IsMatch(this CarnivalCard self, int lhs, int rhs)
        {
            if (lhs <= 0 || rhs <= 0)
            {
                return false;
            }

            return self.GetCardValue(lhs) == self.GetCardValue(rhs);
        }

        /// <summary>
        /// The next level is the first one whose bonus is unclaimed. Once every level is claimed,
        /// FirstUnBonus gives -1 and the final level 3 is returned.
        /// </summary>
        public static int GetNextLevel(this CarnivalCard self)
        {
            var level = self.FirstUnBonus();
            if (level <= 0)
            {
                return 3;
            }

            return level;
        }

        public static int GetMaxTimes(this CarnivalCard self)
        {
            // Three free rounds per day plus the rounds bought; ResetDaily zeroes BuyTimes.
            return 3 + self.BuyTimes;
        }

        public static bool IsAutoChallengeUnlocked(this CarnivalCard self)
        {
            // Auto play needs a non-null theme, all lower levels claimed, and at least 3 joins of
            // the final level.
            return self != null && self.GetNextLevel() == 3 && self.MaxLevelJoinTimes >= 3;
        }

        public static long GetJoinLimitTime(this CarnivalCard self)
        {
            // Joining closes 10800 seconds, three hours, before EndTime.
            return self.EndTime - 10800;
        }

        /// <summary>
        /// Types are stored under type + 1, so type 0 has a key of 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void AddDailyCardNum(this CarnivalCard self, int type, int value)
        {
            CarnivalCard.DailyCardNum.Add(self, type + 1, value);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetDailyCardNum(this CarnivalCard self, int type)
        {
            return CarnivalCard.DailyCardNum.Get(self, type + 1);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ClearDailyCardNum(this CarnivalCard self)
        {
            CarnivalCard.DailyCardNum.Clear(self);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void AddTotalCardNum(this CarnivalCard self, int type, int value)
        {
            CarnivalCard.TotalCardNum.Add(self, type + 1, value);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetTotalCardNum(this CarnivalCard self, int type)
        {
            return CarnivalCard.TotalCardNum.Get(self, type + 1);
        }

        private static void ResetDaily(this CarnivalCard self)
        {
            self.BuyTimes = 0;
            self.JoinTimes = 0;
            self.DailyScore = 0;
            self.ClearDailyCardNum();

            var (minId, maxId) = self.GetTaskCategory().GetBounds(0);
            for (int i = minId; i <= maxId; i++)
            {
                self.SetTaskBonused(i, false);
            }
        }

        /// <summary>
        /// Maps pool ids to this theme's own counters. Card-count pools use the task's TaskArg as
        /// the card type, and unknown ids give 0.
        /// </summary>
        private static int GetTaskProgValue(this CarnivalCard self,
            ThemeTaskConfig task, ThemeTaskPoolConfig config)
        {
            switch (config.Id)
            {
                case 38:
                    return self.GetDailyCardNum(task.TaskArg);
                case 39:
                    return self.DailyScore;
                case 43:
                    return self.TotalScore;
                case 40:
                    return self.GetTotalCardNum(task.TaskArg);
                case 41:
                    return self.MaxSerialTimes;
            }

            return 0;
        }

        #endregion

        #region Weekly

        /// <summary>
        /// Mails one week-card reward per whole day not yet paid, per config. Payment runs up to
        /// the earlier of the deadline and today's start, and the balance mark is then moved to
        /// that point so the days are not paid twice.
        /// </summary>
        private static void BalanceWeekCard(this Role role)
        {
            int now = DateMgr.Game.GetDayStartTime();
            foreach (var config in ThemeWeekCardConfigCategory.Instance.Values)
            {
                var deadline = role.Charge.GetWeekCardDeadLine(config.DeadLine);
                if (deadline > 0)
                {
                    var end = deadline;
                    // end is capped at today's start so today's reward is not paid early.
                    if (now < end)
                    {
                        end = now;
                    }

                    var start = role.Charge.GetWeekCardBalance(config.Balance);
                    if (start < end)
                    {
                        // day is the card's day number at the balance mark, counting 7 days back
                        // from the deadline. Example: a deadline 5 days after start gives day 2,
                        // so the mails carry days 3, 4 and so on.
                        int day = 7 - (int) ((deadline - start) / TimeUtils.OneDaySecond);
                        role.Charge.SetWeekCardBalance(config.Balance, end);
                        // Example: a balance mark S with today at S + 2 days gives 2 mails, sent
                        // at S + 1 day and S + 2 days.
                        var times = (end - start) / TimeUtils.OneDaySecond;
                        for (int j = 1; j <= times; j++)
                        {
                            var mail = Mail.Personal.Create(
                                    ActivitiesConfig.GetMailDailyTitle(config.Name),
                                    ThemesConfig.GetMailWeekCard(config.Name, day + j), null)
                                .SetAttach(BonusInfo.Build(config.Item, config.Daily, 0), config.Name, false)
                                .SetSendTime(start + j * TimeUtils.OneDaySecond);
                            MailComponentSystem.Post(mail, role.Guid);
                        }
                    }
                }
            }
        }

        #endregion

        #endregion

        #region CarnivalDungeon

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static long GetResetTime(this CarnivalDungeon self)
        {
            return self.GetNextStepTime();
        }

        /// <summary>
        /// The old ProgValue2 is kept in LastLevel, and the new step starts at 1. Difficulty in
        /// ProgValue moves by the degree for the step's best damage and is clamped to 0 to 9;
        /// example: 8 plus 3 gives 9. A step with no damage leaves the difficulty unchanged.
        /// </summary>
        private static void ResetStep(this CarnivalDungeon self)
        {
            self.LastLevel = self.ProgValue2;
            self.ProgValue2 = 1;
            if (self.MaxDamage > 0)
            {
                var degree = (self.GetCategory() as CarnivalDungeonConfigCategory).GetNextDegree(self.MaxDamage);
                self.ProgValue += degree;
                self.ProgValue = Mathf.Clamp(self.ProgValue, 0, 9);
            }

            // Damage and bonus flags are cleared after the difficulty has been read from them.
            self.MaxDamage = 0;
            self.ClearBonused();
        }

        #endregion

        #region ThemeKuroshioJoy

        public static void SetKuroshioJoyDailyValue(this ThemeKuroshioJoy self, int index)
        {
            ThemeKuroshioJoy.DailyValue.Set(self, index, true);
        }

        #endregion

        #region Kuroshio

        public static void SetKuroshioDailyValue(this ThemeKuroshio self, int index)
        {
            ThemeKuroshio.DailyValue.Set(self, index, true);
        }

        #endregion

        #region ThemePresent

        public static void SetDrawBonus(this ThemePresent self, int index, int item)
        {
            ThemePresent.BonusItemValue.Set(self, index, item);
        }

        /// <summary>
        /// Counts claimed config entries; CheckPresentDraw uses the result to pick the next draw
        /// config.
        /// </summary>
        public static int GetDrawCount(this ThemePresent self)
        {
            int count = 0;
            foreach (var config in self.GetConfigs().Values)
            {
                count += self.IsBonused(config.No) ? 1 : 0;
            }

            return count;
        }

        /// <summary>
        /// Returns an error key or null. Checks run in order: opening, draws left, a choice made
        /// wherever a group offers more than one item, then the cost of draw number count + 1.
        /// Example: 2 draws done reads draw config 3.
        /// </summary>
        public static string CheckPresentDraw(this ThemePresent self)
        {
            if (self == null || self.IsOpening() == false)
            {
                return "Activity_Expired";
            }

            var count = self.GetDrawCount();
            var drawCategory = self.GetConfig().GetCategory3<ThemeConfigCategory>();
            if (count >= drawCategory.Count)
            {
                return "Theme_AllBonused";
            }

            var configs = self.GetConfigs();
            var groupCategory = self.GetConfig().GetCategory2<ThemePresentGroupConfigCategory>();
            foreach (var config in configs.Values)
            {
                if (groupCategory.GetConfigs(config.Group).Count > 1 && ThemePresent.BonusItemValue.Get(self, config.No) <= 0)
                {
                    return "Theme_Bonus_NoSelected";
                }
            }

            var drawConfig = drawCategory.Get(count + 1) as IThemePresentDrawConfig;
            if (!self.Domain.CheckCost(drawConfig.DrawItem, drawConfig.DrawNum))
            {
                return "Theme_TrainPoint_NotEnough";
            }

            return null;
        }

        public static int GetDrawBonus(this ThemePresent self, int index)
        {
            return ThemePresent.BonusItemValue.Get(self, index);
        }

        #endregion

        #region RallyRush

        /// <summary>
        /// Counts both coin pools together.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasBetCoin(this RallyRush self)
        {
            return self.BetCoin + self.SeniorBetCoin > 0;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetTotalBetCoin(this RallyRush self)
        {
            return self.BetCoin + self.SeniorBetCoin;
        }

        #endregion

        #region RallyRush

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void SetBetting(this RallyRush self, int round, int value)
        {
            RallyRush.Bettings.Set(self, round, value);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetBetting(this RallyRush self, int round)
        {
            return RallyRush.Bettings.Get(self, round);
        }

        /// <summary>
        /// Counts non-zero bets among rounds up to 30, the same bound that ClearBetting uses.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetTotalBetting(this RallyRush self)
        {
            return RallyRush.Bettings.GetNonZeroCount(self, 30);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ClearBetting(this RallyRush self)
        {
            RallyRush.Bettings.Clear(self, 30);
        }

        /// <summary>
        /// Each coin left at the end of the step adds 400 to the ranking score in ProgValue2, and
        /// the rank is refreshed. Example: 6 unused coins add 2400.
        /// </summary>
        public static void RecycleRushCoin(this RallyRush self)
        {
            if (self.BetCoin >= 0)
            {
                self.ProgValue2 += self.BetCoin * 400;
                SingleComponent<ThemeComponent>.Instance.TryInsertRank(self.Domain, self, self.ProgValue2);
            }
        }

        /// <summary>
        /// BetCoin returns to the same 6 granted at start, and bets and daily counters are cleared.
        /// </summary>
        private static void ResetDaily(this RallyRush self)
        {
            self.BetCoin = 6;
            self.ProgValue = 0;
            self.DailyTimes = 0;
            self.ClearBetting();

            var (minId, maxId) = self.GetTaskCategory().GetBounds(0);
            for (int i = minId; i <= maxId; i++)
            {
                self.SetTaskBonused(i, false);
            }
        }

        #endregion

        #region RallyMatch

        /// <summary>
        /// A round's stars are the sum over arenas 1 to 7 of that round.
        /// </summary>
        public static int GetMatchRoundStar(this RallyMatch self, int round)
        {
            var star = 0;
            for (int r = 1; r <= 7; r++)
            {
                star += self.GetArena(round, r);
            }

            return star;
        }

        private static void ResetDaily(this RallyMatch self)
        {
            self.ProgValue2 = 0;
            self.ProgValue3 = 0;

            var (minId, maxId) = self.GetTaskCategory().GetBounds(0);
            for (int i = minId; i <= maxId; i++)
            {
                self.SetTaskBonused(i, false);
            }
        }

        #endregion

        #region RallyMatch

        /// <summary>
        /// Weaken counters share the round * 100 + rank key with arenas.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void AddWeaken(this RallyMatch self, int round, int rank, int amount = 1)
        {
            var key = GetArenaKey(round, rank);
            RallyMatch.Weaken.Add(self, key, amount);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetWeaken(this RallyMatch self, int round, int rank)
        {
            var key = GetArenaKey(round, rank);
            return RallyMatch.Weaken.Get(self, key);
        }

        /// <summary>
        /// Clears weaken counters up to the chapter config's MaxId.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ClearWeaken(this RallyMatch self, int rank)
        {
            RallyMatch.Weaken.Clear(self, RallyMatchChapterConfigCategory.Instance.MaxId);
        }

        /// <summary>
        /// Example: round 3, rank 5 gives 305. Ranks must stay under 100 so that keys from
        /// different rounds do not collide.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetArenaKey(int round, int rank)
        {
            return round * 100 + rank;
        }

        /// <summary>
        /// Only a higher star value is stored, so an arena keeps its best result.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void SetArena(this RallyMatch self, int round, int rank, int value)
        {
            var star = self.GetArena(round, rank);
            if (value > star)
            {
                var key = GetArenaKey(round, rank);
                RallyMatch.Arena.Set(self, key, value);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetArena(this RallyMatch self, int round, int rank)
        {
            var key = GetArenaKey(round, rank);
            return RallyMatch.Arena.Get(self, key);
        }

        /// <summary>
        /// The cost is indexed by today's joins, and the last entry repeats after that. Example:
        /// costs [0, 10, 20] and JoinTimes 5 give 20.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetChallengeCost(this RallyMatch self)
        {
            if (self.JoinTimes >= CommonConfig.RallyMatchCost.Length)
            {
                return CommonConfig.RallyMatchCost[CommonConfig.RallyMatchCost.Length - 1];
            }
            else
            {
                return CommonConfig.RallyMatchCost[self.JoinTimes];
            }
        }

        /// <summary>
        /// An amount of 0 means the stored count under "wt" is used. The cost is clamped to the
        /// last entry like the challenge cost.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetWeakenCost(this RallyMatch self, int amount = 0)
        {
            if (amount == 0)
            {
                amount = self.GetInt("wt");
            }

            if (amount >= CommonConfig.RallyMatchCard.Length)
            {
                return CommonConfig.RallyMatchCard[CommonConfig.RallyMatchCard.Length - 1];
            }
            else
            {
                return CommonConfig.RallyMatchCard[amount];
            }
        }

        /// <summary>
        /// A round opens after config.Day days from StartTime and only when the previous round has
        /// at least config.Star stars.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool CheckRoundUnlock(this RallyMatch self, int round)
        {
            var lastRoundStar = self.GetMatchRoundStar(round - 1);
            var config = self.GetConfig().GetCategory().Get(round) as RallyMatchConfig;
            if (DateMgr.Game.Now < self.StartTime + config.Day * TimeUtils.OneDaySecond)
            {
                return false;
            }
            else if (config.Star > lastRoundStar)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Every match that is not a RallySingleMatch counts as a cross match.
        /// </summary>
        public static bool IsCrossMatch(this RallyMatch self)
        {
            return !(self is RallySingleMatch);
        }

        #endregion

        #region ValentineQuestion

        #region QuestionValue

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void SetQuestionValue(this ValentineQuestion self, int index, int card)
        {
            ValentineQuestion.QuestionValue.Set(self, index, card);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetQuestionValue(this ValentineQuestion self, int index)
        {
            return ValentineQuestion.QuestionValue.Get(self, index);
        }

        #endregion

        #region QuestionFlag

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void SetQuestionFinish(this ValentineQuestion self, int index)
        {
            ValentineQuestion.QuestionFlag.Set(self, index, true);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsQuestionFinish(this ValentineQuestion self, int index)
        {
            return ValentineQuestion.QuestionFlag.Check(self, index);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetQuestionTotalFinish(this ValentineQuestion self, int num)
        {
            return ValentineQuestion.QuestionFlag.TotalTrue(self, num);
        }

        #endregion

        #region RandomList

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void SetRandomList(this ValentineQuestion self, int index, int random)
        {
            ValentineQuestion.RandomList.Set(self, index, random);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetRandomList(this ValentineQuestion self, int index)
        {
            return ValentineQuestion.RandomList.Get(self, index);
        }

        #endregion

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsTimeout(this ValentineQuestion self)
        {
            return self.OverTime < DateMgr.Game.Now;
        }

        public static bool IsMatch(this ValentineQuestion self, int lhs, int rhs)
        {
            if (lhs <= 0 || rhs <= 0)
            {
                return false;
            }

            return self.GetQuestionValue(lhs) == self.GetQuestionValue(rhs);
        }

        /// <summary>
        /// One free run plus the runs bought.
        /// </summary>
        public static int GetMaxTimes(this ValentineQuestion self)
        {
            return 1 + self.BuyTimes;
        }

        public static long GetJoinLimitTime(this ValentineQuestion self)
        {
            return self.EndTime - 10800;
        }
        
        /// <summary>
        /// Settles a quiz once: IsBalanced blocks a second settle until GenerateAll clears it. The
        /// best score is ranked with the step time, and the bonus task runs unless init is set.
        /// </summary>
        public static bool TryBalance(this ValentineQuestion self, bool init = false)
        {
            if (self.IsBalanced == true)
            {
                return false;
            }

            int score = self.Score;

            if (score > 0)
            {
                if (score > self.MaxScore)
                {
                    self.MaxScore = score;
                }

                self.ProgValue = score;
                if (score > self.ProgValue2)
                {
                    self.ProgValue2 = score;
                    var config = self.GetConfig();
                    var time = config.GetStepTime(self);
                    SingleComponent<ThemeComponent>.Instance.TryInsertRank(self.Domain, self, score, time);
                }
            }

            // CheckBonusTask returning null means the bonus task for the current StepDays is
            // allowed, the same null-means-ok convention as the Check methods here.
            if (init == false && SingleComponent<ThemeComponent>.Instance.CheckBonusTask(self.Domain, self.ID, self.StepDays) == null)
            {
                SingleComponent<ThemeComponent>.Instance.GetHandler(self.ID).DoBonusTask(self.Domain, self.StepDays);
            }

            // The questions are cleared up to the highest question index configured for this
            // theme.
            self.Cleanup(ThemeQuestionPoolConfigCategory.Instance.GetMaxIndex(self.ID));
            self.IsBalanced = true;
            return true;
        }

        public static void Cleanup(this ValentineQuestion self, int num)
        {
            self.QuestionIndex = 1;
            self.Score = 0;
            self.PlayTime = 0;
            self.OverTime = 0;

            ValentineQuestion.QuestionFlag.Clear(self, num);
            ValentineQuestion.QuestionValue.Clear(self, num);
        }

        /// <summary>
        /// index is the question just reached and max the question count. While fewer than 10 are
        /// finished, each answer resets the timer to 11 seconds. Question 10 is a gate that needs a
        /// score of at least 130 and gives 9 seconds; later questions get 6.
        /// </summary>
        public static bool TryContinue(this ValentineQuestion self, int index, int max)
        {
            if (index >= max)
            {
                return false;
            }

            if (self.GetQuestionTotalFinish(max) < 10)
            {
                // TryAddTime here sets OverTime to now plus time rather than adding to it.
                // Example: after the 4th finished question, 11 seconds from now.
                self.TryAddTime(11);
            }
            else if (index == 10)
            {
                if (self.Score < 130)
                {
                    return false;
                }

                self.TryAddTime(9);
            }
            else
            {
                self.TryAddTime(6);
            }

            if (DateMgr.Game.Now >= self.OverTime)
            {
                return false;
            }

            // Each returned index plus one goes into positions 1 to 4, so every question gets a
            // fresh choice order.
            var indices = RandomX.I.SelectNFromM(4, 4);
            for (int i = 0; i < indices.Length; i++)
            {
                self.SetRandomList(i + 1, indices[i] + 1);
            }

            return true;
        }

        #region Manage

        /// <summary>
        /// Opens a new quiz: IsBalanced is cleared so TryBalance can settle it again, and the first
        /// question gets 10 seconds.
        /// </summary>
        public static void GenerateAll(this ValentineQuestion self)
        {
            int now = DateMgr.Game.Now;
            self.QuestionIndex = 1;
            self.IsBalanced = false;
            self.ProgValue = 0;
            self.PlayTime = now;
            self.OverTime = 10 + now;
            self.Generate();
        }

        /// <summary>
        /// All of the theme's question ids are shuffled into positions 1 to num, and the finished
        /// flags are cleared.
        /// </summary>
        public static void Generate(this ValentineQuestion self)
        {
            var ids = ThemeQuestionPoolConfigCategory.Instance.GetGroupKeys(self.ID);
            var num = ids.Count;
            RandomX.I.Disorder(ids);
            ValentineQuestion.QuestionFlag.Clear(self, 1);
            for (int i = 0; i < num; i++)
            {
                self.SetQuestionValue(i + 1, ids[i]);
            }

            var indices = RandomX.I.SelectNFromM(4, 4);
            for (int i = 0; i < indices.Length; i++)
            {
                self.SetRandomList(i + 1, indices[i] + 1);
            }
        }

        /// <summary>
        /// Sets the deadline relative to now instead of extending it, unlike the CarnivalCard
        /// version.
        /// </summary>
        public static void TryAddTime(this ValentineQuestion self, int time)
        {
            self.OverTime = DateMgr.Game.Now + time;
        }

        #endregion

        /// <summary>
        /// Only pool 88 has a counter here, today's joins; other pools give 0.
        /// </summary>
        private static int GetTaskProgValue(this ValentineQuestion self,
            ThemeTaskConfig task, ThemeTaskPoolConfig config)
        {
            if (config.Id == 88)
            {
                return self.JoinTimes;
            }

            return 0;
        }

        #endregion

        #region ThemeHeroDraw

        #region Custom

        public static bool GetLastGuarantee(this ThemeHeroDraw self)
        {
            return self.GetBoolean("p8");
        }

        public static void SetLastGuarantee(this ThemeHeroDraw self, bool value)
        {
            self.SetBoolean("p8", value);
        }

        #endregion

        #endregion

        #region ThemeAssign

        /// <summary>
        /// Only the four display types have a group category. Any other ThemeAssign gives null.
        /// </summary>
        public static ThemeAssignCategory GetGroupCategory(this ThemeAssign self)
        {
            switch (self)
            {
                case CarnivalDisplay _:
                    return CarnivalDisplayConfigCategory.Instance.GetGroup(self.ID);
                case RallyAssign _:
                    return RallyAssignConfigCategory.Instance.GetGroup(self.ID);
                case MarketDisplay _:
                    return MarketDisplayConfigCategory.Instance.GetGroup(self.ID);
                case YummyDisplay _:
                    return YummyDisplayConfigCategory.Instance.GetGroup(self.ID);
                default:
                {
                    return null;
                }
            }
        }

        public static int GetProduct(this ThemeAssign self)
        {
            return ThemeAssignConfig.CalcProduct(self.Domain, GetGroupCategory(self), self.Normal, self.Thrones);
        }

        /// <summary>
        /// Extension methods bind by static type, so a MarketDisplay passed as ThemeAssign would
        /// not reach its own overload; the type test sends it there.
        /// </summary>
        public static bool Balance(this ThemeAssign self, bool update = true)
        {
            if (self is MarketDisplay display)
            {
                return display.Balance(update);
            }

            var product = self.GetProduct();
            return self.Balance(product, update);
        }

        public static bool Balance(this MarketDisplay self, bool update = true)
        {
            var product = self.GetProduct();
            return self.Balance(product, update);
        }

        /// <summary>
        /// Yield is credited to ProgValue only when positive. An exception is logged and reported
        /// as false, so nothing is credited.
        /// </summary>
        public static bool Balance(this ThemeAssign self, int product, bool update = true)
        {
            try
            {
                var value = self.DoBalance(product, update);
                if (value > 0)
                {
                    self.ProgValue += value;
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }

            return false;
        }

        /// <summary>
        /// Works out the yield since the last balance from the stored BalanceValue and BalanceTime.
        /// When update is false, the stored state is not changed.
        /// </summary>
        private static int DoBalance(this ThemeAssign self, int product, bool update)
        {
            int now = DateMgr.Game.Now;
            TimeFactory factory = new TimeFactory(self.BalanceValue, self.BalanceTime, true);
            // If the stored time is still ahead of now, there is no yield. With update, the stored
            // time is pulled back to now.
            if (now < factory.Time)
            {
                if (update)
                {
                    self.BalanceTime = now;
                }

                return 0;
            }

            // Yield is counted in 60-second units.
            int interval = 60;
            int current = 0;

            if (product <= 0) // 产量为0
            {
                current = factory.Balance(interval, 0, 0, now);
            }
            else
            {
                current = factory.Balance(interval, interval, TimeUtils.OneDaySecond, now);
                // factory.Balance's result is divided by 60 and multiplied by product. Example:
                // 180 with product 5 gives 3 units, which is 15.
                current = current / interval * product;
            }

            // With a yield, both time and value are saved. With none, only a changed time is
            // saved, so partial progress in the factory value is not overwritten.
            if (update)
            {
                if (current > 0)
                {
                    self.BalanceTime = factory.Time;
                    self.BalanceValue = factory.Value;
                }
                else if (factory.Time != self.BalanceTime)
                {
                    self.BalanceTime = factory.Time;
                }
            }

            return current;
        }

        #endregion

        public static bool GetKuroshioJoyDailyValue(this ThemeKuroshioJoy self, int index)
        {
            return ThemeKuroshioJoy.DailyValue.Check(self, index);
        }

        public static bool GetKuroshioDailyValue(this ThemeKuroshio self, int index)
        {
            return ThemeKuroshio.DailyValue.Check(self, index);
        }

        /// <summary>
        /// The rift level never drops below the configured start level of the current step.
        /// </summary>
        public static int GetRiftStepLevel(this Rift self)
        {
            return Math.Max(CommonConfig.RiftStartLevel[self.Step], self.ProgValue);
        }

        /// <summary>
        /// The gift window closes 3 hours before the next step.
        /// </summary>
        public static bool CheckGiftInBattleTime(this Theme self)
        {
            long now = DateMgr.Game.Now;
            long overTime = self.GetNextStepTime() - 3 * 60 * 60;
            return now < overTime;
        }

        public static bool CheckTowerCompetitionInTime(this Theme self)
        {
            long now = DateMgr.Game.Now;
            long overTime = self.GetNextStepTime() - 3 * 60 * 60;
            return now < overTime;
        }

        /// <summary>
        /// True only in the final 3 hours before the next step, and only while Step is below 2.
        /// </summary>
        public static bool CheckTowerCompetitionInNextTime(this Theme self)
        {
            long now = DateMgr.Game.Now;
            long endTime = self.GetNextStepTime();
            long overTime = endTime - 3 * 60 * 60;
            return now >= overTime && now < endTime && self.Step < 2;
        }

        public static int GetMaxTimes(this YummyFlappy self)
        {
            return 3 + self.BuyTimes;
        }

        public static long GetJoinLimitTime(this YummyFlappy self)
        {
            return self.EndTime - 10800;
        }

        /// <summary>
        /// Daily counters and group 0 task claims are cleared together.
        /// </summary>
        private static void ResetDaily(this YummyFlappy self)
        {
            self.BuyTimes = 0;
            self.JoinTimes = 0;
            self.DailyScore = 0;

            var (minId, maxId) = self.GetTaskCategory().GetBounds(0);
            for (int i = minId; i <= maxId; i++)
            {
                self.SetTaskBonused(i, false);
            }
        }

        /// <summary>
        /// Pools 55 to 57 map to joins, today's score and total score; others give 0.
        /// </summary>
        private static int GetTaskProgValue(this YummyFlappy self,
            ThemeTaskConfig task, ThemeTaskPoolConfig config)
        {
            switch (config.Id)
            {
                case 55:
                    return self.JoinTimes;
                case 56:
                    return self.DailyScore;
                case 57:
                    return self.TotalScore;
            }

            return 0;
        }

        #region ThemeTohnoTower

        /// <summary>
        /// An entry unlocks Cond whole days after StartTime. A missing config stays locked.
        /// </summary>
        public static bool CheckTohnoTowerUnlock(this Theme self, int no)
        {
            var config = self.GetConfig(no);
            if (config == null)
            {
                return false;
            }

            return DateMgr.Game.Now - self.StartTime >= config.Cond * TimeUtils.OneDaySecond;
        }

        public static int GetTohnoTowerFlagValue(this Theme self, int no)
        {
            return ThemeTohnoTower.StarFlagValue.Get(self, no);
        }

        public static void SetTohnoTowerFlagValue(this Theme self, int no, int flagValue)
        {
            ThemeTohnoTower.StarFlagValue.Set(self, no, flagValue);
        }

        /// <summary>
        /// A sweep needs 3 stars (set bits in the entry's flag value) and fewer than 10 sweeps
        /// today, and the diamond cost is indexed by the number of sweeps so far.
        /// </summary>
        public static string CheckTohnoTowerSweep(this Theme self, int no)
        {
            var star = self.GetTohnoTowerFlagValue(no).GetBitsCount(true);
            if (star < 3)
            {
                return "Theme_TohnoTower_NoFullStar";
            }

            if (self.ProgValue >= 10)
            {
                return "Theme_TohnoTower_NoCount";
            }

            int cost = CommonConfig.ThemeTohnoTowerCost[self.ProgValue];
            if (!self.Domain.CheckDiamond(cost))
            {
                return "NotEnough_Diamond";
            }

            return null;
        }

        #endregion

        #region YummySynthesis

        public static int GetMaxTimes(this YummySynthesis self)
        {
            return 3 + self.BuyTimes;
        }

        private static int GetTaskProgValue(this YummySynthesis self,
            ThemeTaskConfig task, ThemeTaskPoolConfig config)
        {
            switch (config.Id)
            {
                case 60:
                    return self.JoinTimes;
                case 61:
                    // Three score lanes are summed for both the daily and the total pools.
                    return self.DailyScore1 + self.DailyScore2 + self.DailyScore3;
                case 62:
                    return self.TotalScore1 + self.TotalScore2 + self.TotalScore3;
            }

            return 0;
        }

        public static long GetJoinLimitTime(this YummySynthesis self)
        {
            return self.EndTime - 10800;
        }

        private static void ResetDaily(this YummySynthesis self)
        {
            self.BuyTimes = 0;
            self.JoinTimes = 0;
            self.DailyScore1 = 0;
            self.DailyScore2 = 0;
            self.DailyScore3 = 0;

            var (minId, maxId) = self.GetTaskCategory().GetBounds(0);
            for (int i = minId; i <= maxId; i++)
            {
                self.SetTaskBonused(i, false);
            }
        }

        /// <summary>
        /// An entry is claimable when it is unclaimed, configured, and its group's best score
        /// reaches config.Score. Unknown groups are not claimable.
        /// </summary>
        public static bool CheckCanBonus(this YummySynthesis self, int id)
        {
            if (self.IsBonused(id))
            {
                return false;
            }

            var config = YummySynthesisLevelConfigCategory.Instance.Get(id);
            if (config == null)
            {
                return false;
            }

            switch (config.Group)
            {
                case 1:
                    return self.MaxScore1 >= config.Score;
                case 2:
                    return self.MaxScore2 >= config.Score;
                case 3:
                    return self.MaxScore3 >= config.Score;
                default:
                    return false;
            }
        }

        #endregion

        #region ThemeBoss

        public static int GetMaxTimes(this ThemeBoss self)
        {
            return 3 + self.BattleBuy;
        }

        /// <summary>
        /// now 0 means the current time. The day span plus one makes the start day day 1.
        /// </summary>
        public static int GetPassDay(this ThemeBoss self, int now = 0)
        {
            if (now == 0)
            {
                now = DateMgr.Game.Now;
            }

            return DateMgr.Game.GetDaySpan(self.StartTime, now) + 1;
        }

        /// <summary>
        /// Clears the boss progress and the daily battle counts, then the group 0 task claims and
        /// ProgValue.
        /// </summary>
        public static void ResetStage(this ThemeBoss self)
        {
            self.BossDamage = 0;
            self.BossStep = 0;
            self.BattleUse = 0;
            self.BattleBuy = 0;
            self.AccuDamage = 0;

            self.ResetStepTask();
        }

        #endregion

        #region BossRiseBattle

        /// <summary>
        /// state is 1-based into the config's BossId and BossLevel arrays. A missing config gives
        /// (0, 0).
        /// </summary>
        public static (int BossId, int Level) GetBossRiseBattleData(this BossRiseBattle self, int state)
        {
            var config = BossRiseBattleConfigCategory.Instance.Get(self.ID);

            if (config != null)
            {
                return (config.BossId[state - 1], config.BossLevel[state - 1]);
            }

            return (0, 0);
        }

        #endregion

        #region BubbleDragon

        /// <summary>
        /// Same reset as YummySynthesis: counters, three score lanes and group 0 claims.
        /// </summary>
        private static void ResetDaily(this BubbleDragon self)
        {
            self.BuyTimes = 0;
            self.JoinTimes = 0;
            self.DailyScore1 = 0;
            self.DailyScore2 = 0;
            self.DailyScore3 = 0;

            var (minId, maxId) = self.GetTaskCategory().GetBounds(0);
            for (int i = minId; i <= maxId; i++)
            {
                self.SetTaskBonused(i, false);
            }
        }

        public static int GetMaxTimes(this BubbleDragon self)
        {
            return 3 + self.BuyTimes;
        }

        private static int GetTaskProgValue(this BubbleDragon self,
            ThemeTaskConfig task, ThemeTaskPoolConfig config)
        {
            switch (config.Id)
            {
                case 89:
                    return self.JoinTimes;
                case 90:
                    return self.DailyScore1 + self.DailyScore2 + self.DailyScore3;
                case 91:
                    return self.TotalScore1 + self.TotalScore2 + self.TotalScore3;
            }

            return 0;
        }

        public static long GetJoinLimitTime(this BubbleDragon self)
        {
            return self.EndTime - 10800;
        }

        public static bool CheckCanBonus(this BubbleDragon self, int id)
        {
            if (self.IsBonused(id))
            {
                return false;
            }

            var config = HalloweenBubbleLevelConfigCategory.Instance.Get(id);
            if (config == null)
            {
                return false;
            }

            switch (config.Group)
            {
                case 1:
                    return self.MaxScore1 >= config.Score;
                case 2:
                    return self.MaxScore2 >= config.Score;
                case 3:
                    return self.MaxScore3 >= config.Score;
                default:
                    return false;
            }
        }

        #endregion

        /// <summary>
        /// Five free runs plus the runs bought.
        /// </summary>
        public static int GetMaxTimes(this BossRelayBattle self)
        {
            return 5 + self.BuyTimes;
        }

        #region ThemeJumpMapGame

        public static int GetMaxTimes(this ThemeJumpMapGame self)
        {
            return 3 + self.BuyTimes;
        }

        private static int GetTaskProgValue(this ThemeJumpMapGame self,
            ThemeTaskConfig task, ThemeTaskPoolConfig config)
        {
            switch (config.Id)
            {
                case 96:
                    return self.JoinTimes;
                case 97:
                    return self.DailyScore1 + self.DailyScore2 + self.DailyScore3;
                case 98:
                    return self.TotalScore1 + self.TotalScore2 + self.TotalScore3;
            }

            return 0;
        }

        public static long GetJoinLimitTime(this ThemeJumpMapGame self)
        {
            return self.EndTime - 10800;
        }

        private static void ResetDaily(this ThemeJumpMapGame self)
        {
            self.BuyTimes = 0;
            self.JoinTimes = 0;
            self.DailyScore1 = 0;
            self.DailyScore2 = 0;
            self.DailyScore3 = 0;

            var (minId, maxId) = self.GetTaskCategory().GetBounds(0);
            for (int i = minId; i <= maxId; i++)
            {
                self.SetTaskBonused(i, false);
            }
        }

        public static bool CheckCanBonus(this ThemeJumpMapGame self, int id)
        {
            if (self.IsBonused(id))
            {
                return false;
            }

            var config = JumpMapGameLevelConfigCategory.Instance.Get(id);
            if (config == null)
            {
                return false;
            }

            switch (config.Group)
            {
                case 1:
                    return self.MaxScore1 >= config.Score;
                case 2:
                    return self.MaxScore2 >= config.Score;
                case 3:
                    return self.MaxScore3 >= config.Score;
                default:
                    return false;
            }
        }

        #endregion

        #region ThemeNewSpringSign

        /// <summary>
        /// A day counts as signed when its flag is set, or when the role was created on a later
        /// day, so days from before the role existed cannot be missed. Example: created on theme
        /// day 3 credits days 0 to 2.
        /// </summary>
        public static bool CheckDailyReward(this ThemeNewSpringSign sign, int day)
        {
            var value = ThemeNewSpringSign.DailyValue.Check(sign, day);
            if (!value)
            {
                var startTime = sign.StartTime + day * TimeUtils.OneDaySecond;
                if (DateMgr.Game.GetDayStartTime(sign.Domain.CreateTime) > startTime)
                {
                    return true;
                }
            }

            return value;
        }

        /// <summary>
        /// Counts days 0 to maxNo - 1 that are signed, credited or claimed; claim flags are
        /// 1-based, hence i + 1. It returns true once that count reaches day.
        /// </summary>
        public static bool CheckStepReward(this ThemeNewSpringSign sign, int day)
        {
            var num = 0;
            var maxNo = sign.GetCategory().GetMaxNo(0);
            for (var i = 0; i < maxNo; i++)
            {
                if (CheckDailyReward(sign, i) || sign.IsBonused(i + 1))
                {
                    num++;
                }
            }

            return num >= day;
        }

        #endregion

        #region ThemeLuckyCode

        /// <summary>
        /// From server day 4 on, joining needs a MaxPower of at least 600000.
        /// </summary>
        public static bool CanJoin(this ThemeLuckyCode self)
        {
            if (self.Domain.Daily.ServerDay >= 4)
            {
                if (self.Domain.MaxPower < 600000)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region VoidClashBattle

        /// <summary>
        /// Resets a void clash run: it records the previous stage, drops the item, makes sure the
        /// three lane teams exist, resets lane levels and scores, builds the nine boss
        /// recommendations, and restores the team layout saved for the current stage.
        /// </summary>
        public static void StartVoidClash(this VoidClashBattle voidClashBattle)
        {
            var rankHandler = SingleComponent<ThemeComponent>.Instance.GetRankHandler(voidClashBattle.ID);
            if (rankHandler == null)
            {
                // Without a rank handler the run is not initialised and an error is logged;
                // nothing else changes.
                Log.Error($"玩家：{voidClashBattle.Domain.Guid}：魔渊鏖战/{voidClashBattle.ID}初始化失败：{DateMgr.Game.NowFormat}");
                return;
            }

            // The rank handler is used as a Theme_VoidClashBattle; its Stage drives ShareProgValue
            // and the restore below.
            var configHandler = rankHandler as Theme_VoidClashBattle;

            // 记录上一期进度
            voidClashBattle.ShareProgValue = configHandler.Stage;

            // 移除药剂
            var itemId = voidClashBattle.GetConfig().GetItem();
            // Same item drop as OnStop, so no item carries over between runs.
            if (voidClashBattle.Domain.GetItemNum(itemId) > 0)
            {
                voidClashBattle.Domain.DropItem(itemId, "魔渊鏖战");
            }

            // 创建上中下的队伍
            if (voidClashBattle.Domain.ExistTeam((int) TeamType.VoidClashUp) == false)
            {
                // Each lane team is created only if missing, so existing layouts survive a
                // restart.
                voidClashBattle.Domain.Teams.Create((int) TeamType.VoidClashUp);
            }

            if (voidClashBattle.Domain.ExistTeam((int) TeamType.VoidClashMiddle) == false)
            {
                voidClashBattle.Domain.Teams.Create((int) TeamType.VoidClashMiddle);
            }

            if (voidClashBattle.Domain.ExistTeam((int) TeamType.VoidClashDown) == false)
            {
                voidClashBattle.Domain.Teams.Create((int) TeamType.VoidClashDown);
            }

            // Levels are encoded as storey * 100 + wave, so 100 is storey 1, wave 0. MaxLevel 300
            // is the sum of three fresh lanes.
            voidClashBattle.NewLevel1 = 100;
            voidClashBattle.NewLevel2 = 100;
            voidClashBattle.NewLevel3 = 100;
            voidClashBattle.NewScore1 = 0;
            voidClashBattle.NewScore2 = 0;
            voidClashBattle.NewScore3 = 0;
            voidClashBattle.MaxScore = 0;
            voidClashBattle.MaxLevel = 300;

            // The four lists are rebuilt with one entry per boss 1 to 9.
            voidClashBattle.Recommend = new List<int>();
            voidClashBattle.RecommendEx = new List<int>();
            voidClashBattle.Failure = new List<int>();
            voidClashBattle.AutoLevel = new List<int>();

            // Defaults to the level of the highest config id. The first config whose Id is at
            // least the role's TowerLevel overrides it.
            int newLevel = VoidClashBattleLevelConfigCategory.Instance.Get(VoidClashBattleLevelConfigCategory.Instance.MaxId).Level;
            foreach (var config in VoidClashBattleLevelConfigCategory.Instance.Values)
            {
                if (voidClashBattle.Domain.Profile.TowerLevel <= config.Id)
                {
                    newLevel = config.Level;
                    break;
                }
            }

            // A boss with record 1089 below 2 gets a recommendation of half of (newLevel - 1),
            // kept only if at least 120 and 0 otherwise. Any other record is halved. Example:
            // newLevel 301 gives 150, newLevel 200 gives 99 and thus 0, and a record of 40 gives
            // 20.
            for (int i = 1; i <= 9; i++)
            {
                int level = voidClashBattle.Domain.GetRecord(1089, voidClashBattle.GetVoidClashBossId(i));
                if ((level == 0) || (level / 2 == 0))
                {
                    int rl = (newLevel - 1) / 2;
                    voidClashBattle.Recommend.Add(rl >= 120 ? rl : 0);
                }
                else
                {
                    voidClashBattle.Recommend.Add(level / 2);
                }

                // RecommendEx starts as a copy of Recommend, each Failure at 0 and each AutoLevel
                // at 50.
                voidClashBattle.RecommendEx.Add(voidClashBattle.Recommend[i - 1]);
                voidClashBattle.Failure.Add(0);
                voidClashBattle.AutoLevel.Add(50);
            }

            // The lists were filled in place after assignment, so each is assigned to itself to
            // run the property setters again.
            voidClashBattle.Recommend = voidClashBattle.Recommend;
            voidClashBattle.RecommendEx = voidClashBattle.RecommendEx;
            voidClashBattle.Failure = voidClashBattle.Failure;
            voidClashBattle.AutoLevel = voidClashBattle.AutoLevel;

            // Restores the lane layouts saved under this stage's boss ids; see
            // RestoreVoidClashTeams.
            RestoreVoidClashTeams(voidClashBattle, configHandler.Stage);
        }

        // 保存主界面上中下的队伍配置到DData
        public static void SaveVoidClashTeams(this VoidClashBattle battle)
        {
            // Saving happens only while the theme is open and the stage is neither 0 nor 4.
            if (battle == null || battle.IsOpening() == false)
            {
                return;
            }

            var rankHandler = SingleComponent<ThemeComponent>.Instance.GetRankHandler(battle.ID);
            if (rankHandler == null)
            {
                return;
            }

            // Stages 0 and 4 are skipped, matching the restore side.
            var configHandler = rankHandler as Theme_VoidClashBattle;
            if (configHandler.Stage == 0 || configHandler.Stage == 4)
            {
                return;
            }

            Role role = battle.Domain;
            Player player = role?.Player;
            // Without a player profile there is nowhere to store the layout.
            if (player?.Profile == null)
            {
                return;
            }

            // Existing saved data is reused, so layouts saved under boss ids of other stages are
            // kept.
            DData configData = player.Profile.VoidClashTeam;
            if (configData == null)
            {
                configData = new DData();
            }

            for (int i = 1; i <= 3; i++)
            {
                // Lane i of the current stage is keyed by its boss id; a lane with no boss is not
                // saved.
                int bossId = battle.GetVoidClashBossId(configHandler.Stage, i);
                if (bossId <= 0)
                {
                    continue;
                }

                // Lane 1 maps to VoidClashUp, lanes 2 and 3 to the next two enum values.
                TeamType teamType = (TeamType) ((int) TeamType.VoidClashUp + i - 1);
                TeamEns teamEns = role.GetTeam(teamType);
                if (teamEns == null)
                {
                    continue;
                }

                // 构建队伍数据
                DData teamData = new DData();
                // A layout holds the team's shape and one IID and Slot pair per filled slot.
                teamData.SetInt("Shape", teamEns.Shape);

                System.Collections.Generic.List<DData> slotInfos = new System.Collections.Generic.List<DData>();
                var allSlotInfos = teamEns.GetSlotInfos();
                if (allSlotInfos != null)
                {
                    foreach (var slotInfo in allSlotInfos)
                    {
                        slotInfos.Add(new DData("IID", slotInfo.QueryLong("IID"), "Slot", slotInfo.QueryInt("Slot")));
                    }
                }

                teamData.Set("SlotInfos", slotInfos);

                // 使用 bossId 作为唯一 key
                configData.Set(bossId.ToString(), teamData);
            }

            // The data is assigned back so the profile setter runs, even when the same object was
            // changed in place.
            player.Profile.VoidClashTeam = configData;
        }

        // 从DData恢复上中下的队伍配置
        public static void RestoreVoidClashTeams(this VoidClashBattle battle, int stage)
        {
            // Restoring needs an open theme and a stage other than 0 and 4.
            if (battle == null || battle.IsOpening() == false)
            {
                return;
            }

            if (stage == 0 || stage == 4)
            {
                return;
            }


            Role role = battle.Domain;
            Player player = role?.Player;
            DData configData = player?.Profile?.VoidClashTeam;
            // Nothing is restored when no layout has ever been saved.
            if (configData == null || configData.Count <= 0)
            {
                return;
            }

            // 恢复上中下三个队伍
            for (int i = 1; i <= 3; i++)
            {
                // 获取bossId，如果没有boss则跳过
                int bossId = battle.GetVoidClashBossId(stage, i);
                // A lane without a boss, or without saved data for that boss, keeps its current
                // team.
                if (bossId <= 0)
                {
                    continue;
                }

                // 使用 bossId 作为key获取配置
                DData teamData = configData.QueryData(bossId.ToString());
                if (teamData == null || teamData.Count <= 0)
                {
                    continue;
                }

                // 获取目标队伍
                TeamType teamType = (TeamType) ((int) TeamType.VoidClashUp + i - 1);
                // The same lane to team mapping as SaveVoidClashTeams.
                TeamEns teamEns = role.GetTeam(teamType);
                if (teamEns == null)
                {
                    continue;
                }

                // 1. 先清空队伍所有槽位
                System.Collections.Generic.List<int> allSlots = new System.Collections.Generic.List<int>(teamEns.IID2Slot.Values);
                // The slots are copied before the loop so it stays valid even if UnitDown changes
                // IID2Slot; the team is emptied before units are placed again.
                for (int s = 0; s < allSlots.Count; s++)
                {
                    teamEns.UnitDown(allSlots[s]);
                }

                // 2. 恢复队形
                teamEns.SetShape(teamData.QueryInt("Shape"));

                // 3. 恢复单位到指定槽位
                System.Collections.Generic.List<DData> slotInfos = teamData.QueryDataList("SlotInfos");
                // Units go up in ascending slot order, sorted by the saved Slot values.
                if (slotInfos != null)
                {
                    slotInfos.Sort((a, b) => a.QueryInt("Slot").CompareTo(b.QueryInt("Slot")));
                    foreach (var slotInfo in slotInfos)
                    {
                        long iid = slotInfo.QueryLong("IID");
                        int slot = slotInfo.QueryInt("Slot");
                        // Entries with a zero id or slot are skipped, and so are units the player
                        // no longer has.
                        if (iid > 0 && slot > 0)
                        {
                            var unitEns = player.GetUnit(iid);
                            if (unitEns != null)
                            {
                                teamEns.UnitUp(slot, unitEns);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The boss list is flat, three per stage. Example: stage 2, lane 3 reads BossId[5]. An
        /// index or stage of 0 gives 0.
        /// </summary>
        public static int GetVoidClashBossId(this VoidClashBattle battle, int stage, int index)
        {
            if (index == 0 || stage == 0)
            {
                return 0;
            }

            var config = VoidClashBattleConfigCategory.Instance.Get(battle.ID);
            if (config != null)
            {
                return config.BossId[(stage - 1) * 3 + index - 1];
            }

            return 0;
        }

        /// <summary>
        /// index is 1-based over the whole flat list, 1 to 9 as StartVoidClash uses it.
        /// </summary>
        public static int GetVoidClashBossId(this VoidClashBattle battle, int index)
        {
            var config = VoidClashBattleConfigCategory.Instance.Get(battle.ID);
            if (config != null)
            {
                return config.BossId[index - 1];
            }

            return 0;
        }

        /// <summary>
        /// Splits a lane's encoded level into (storey, wave). Example: 203 gives (2, 3). Lanes
        /// other than 1 to 3 give (0, 0).
        /// </summary>
        public static (int, int) GetVoidClashNewLevel(this VoidClashBattle battle, int index)
        {
            var data = (0, 0);

            switch (index)
            {
                case 1:
                    data = (battle.NewLevel1 / 100, battle.NewLevel1 % 100);
                    break;
                case 2:
                    data = (battle.NewLevel2 / 100, battle.NewLevel2 % 100);
                    break;
                case 3:
                    data = (battle.NewLevel3 / 100, battle.NewLevel3 % 100);
                    break;
            }

            return data;
        }

        /// <summary>
        /// A fresh lane (storey 1, wave 0, no score) starts at the recommended storey for this
        /// stage and lane when that is higher. Example: a recommendation of 150 gives (150, 0).
        /// </summary>
        public static (int, int) GetVoidClashNewBattleLevel(this VoidClashBattle battle, int stage, int index)
        {
            var currentLevel = battle.GetVoidClashNewLevel(index);
            var targetIndex = (stage - 1) * 3 + index - 1;

            if (currentLevel.Item1 == 1 && currentLevel.Item2 == 0 && battle.GetVoidClashNewScore(index) == 0
                                        && battle.Recommend[targetIndex] > currentLevel.Item1)
            {
                return (battle.Recommend[targetIndex], 0);
            }
            else
            {
                return currentLevel;
            }
        }

        /// <summary>
        /// Wave 5 completes the storey and moves to the next one at wave 0. Example: storey 4 wave
        /// 5 gives 500; storey 4 wave 2 gives 402.
        /// </summary>
        public static void AddVoidClashNewLevel(this VoidClashBattle battle, int index, int wave, int storey)
        {
            switch (index)
            {
                case 1:
                    if (wave == 5)
                    {
                        battle.NewLevel1 = (storey + 1) * 100;
                    }
                    else
                    {
                        battle.NewLevel1 = storey * 100 + wave;
                    }

                    break;
                case 2:
                    if (wave == 5)
                    {
                        battle.NewLevel2 = (storey + 1) * 100;
                    }
                    else
                    {
                        battle.NewLevel2 = storey * 100 + wave;
                    }

                    break;
                case 3:
                    if (wave == 5)
                    {
                        battle.NewLevel3 = (storey + 1) * 100;
                    }
                    else
                    {
                        battle.NewLevel3 = storey * 100 + wave;
                    }

                    break;
            }
        }

        public static int GetVoidClashNewScore(this VoidClashBattle battle, int index)
        {
            switch (index)
            {
                case 1:
                    return battle.NewScore1;
                case 2:
                    return battle.NewScore2;
                case 3:
                    return battle.NewScore3;
                default:
                    return 0;
            }
        }

        public static int GetVoidClashNewScore(this VoidClashBattle battle)
        {
            return battle.NewScore1 + battle.NewScore2 + battle.NewScore3;
        }

        /// <summary>
        /// Sets one lane's score. It returns true only when the sum of the three lanes beats
        /// MaxScore, which is then raised to it.
        /// </summary>
        public static bool SetVoidClashNewScore(this VoidClashBattle battle, int index, int score)
        {
            switch (index)
            {
                case 1:
                    battle.NewScore1 = score;
                    if (battle.MaxScore < (battle.NewScore1 + battle.NewScore2 + battle.NewScore3))
                    {
                        battle.MaxScore = battle.NewScore1 + battle.NewScore2 + battle.NewScore3;
                        return true;
                    }

                    break;
                case 2:
                    battle.NewScore2 = score;
                    if (battle.MaxScore < (battle.NewScore1 + battle.NewScore2 + battle.NewScore3))
                    {
                        battle.MaxScore = battle.NewScore1 + battle.NewScore2 + battle.NewScore3;
                        return true;
                    }

                    break;
                case 3:
                    battle.NewScore3 = score;
                    if (battle.MaxScore < (battle.NewScore1 + battle.NewScore2 + battle.NewScore3))
                    {
                        battle.MaxScore = battle.NewScore1 + battle.NewScore2 + battle.NewScore3;
                        return true;
                    }

                    break;
            }

            return false;
        }

        /// <summary>
        /// The larger of the current lane sum and MaxLevel, decoded as (storey, wave). Example:
        /// lanes 302, 200 and 101 sum to 603, which gives (6, 3).
        /// </summary>
        public static (int, int) GetVoidClashMaxLevel(this VoidClashBattle battle)
        {
            var data = (0, 0);
            var newSum = battle.NewLevel1 + battle.NewLevel2 + battle.NewLevel3;
            if (newSum > battle.MaxLevel)
            {
                data = (newSum / 100, newSum % 100);
            }
            else
            {
                data = (battle.MaxLevel / 100, battle.MaxLevel % 100);
            }

            return data;
        }

        /// <summary>
        /// The best known total: MaxScore, or the current lane sum if it is higher.
        /// </summary>
        public static int GetVoidClashMaxScore(this VoidClashBattle battle)
        {
            var newSum = battle.NewScore1 + battle.NewScore2 + battle.NewScore3;
            if (battle.MaxScore > newSum)
            {
                return battle.MaxScore;
            }

            return newSum;
        }

        /// <summary>
        /// Copies the shop configs of group index into a new list; a missing group gives an empty
        /// list.
        /// </summary>
        public static List<ThemeConfig> GetVoidClashShops(this VoidClashBattle battle, int index)
        {
            var list = new List<ThemeConfig>();
            var dic = battle.GetCategory().GetConfigs(index);
            if (dic != null)
            {
                foreach (var config in dic.Values)
                {
                    list.Add(config);
                }
            }

            return list;
        }

        /// <summary>
        /// Returns an error key, or null once every check passes. A zero quantity or a locked entry
        /// gives an empty string rather than a key.
        /// </summary>
        public static string VoidClashCheckShop(this VoidClashBattle theme, Role role, int no, int num, int rank = 0)
        {
            if (theme == null || theme.IsOpening() == false)
            {
                return "Activity_Expired";
            }

            var config = theme.GetCategory().Get(no);
            if (num <= 0 || !config.IsUnlock(role, theme))
            {
                return string.Empty;
            }

            if (!config.IsNoLimit())
            {
                var quantity = theme.GetQuantity(no);
                if (quantity >= config.Cond)
                {
                    return "Activity_Shopout";
                }

                // A purchase that would pass the limit is refused whole. Example: Cond 5 with 3
                // bought refuses num 3.
                if (quantity + num > config.Cond)
                {
                    return "Activity_ShopLimit";
                }
            }

            // BuyLimet 1 needs a rank between 1 and BuyLimetValue. BuyLimet 2 needs at least
            // BuyLimetValue of item 1336.
            int flag = config.QueryInt("BuyLimet");

            if (flag == 1)
            {
                if (rank == 0)
                {
                    return "Data_Error";
                }

                if (rank > config.QueryInt("BuyLimetValue"))
                {
                    return "Data_Error";
                }
            }
            else if (flag == 2)
            {
                if (role.GetItemNum(1336) < config.QueryInt("BuyLimetValue"))
                {
                    return "Draw_NotEnough_RaceToken";
                }
            }

            var costItemIds = config.CostItems;
            var costItemNums = config.CostNums;
            string error = null;
            // Each cost is multiplied by num, and the first failing cost's error is returned.
            for (int i = 0; i < costItemIds.Length; i++)
            {
                error = role.CheckCostX(costItemIds[i], costItemNums[i] * num);
                if (error != null)
                {
                    return error;
                }
            }

            // The last check is whether the role can receive the bonus.
            return role.CheckBonus(config.GetFinalBonusInfos());
        }

        #region

        /// <summary>
        /// Pool 108 is today's joins. Pool 109 is the higher of the lane level sum and MaxLevel.
        /// </summary>
        public static int GetTaskProgValue(this VoidClashBattle self, int task)
        {
            switch (task)
            {
                case 108:
                    return self.JoinTimes;
                case 109:
                    var sum = self.NewLevel1 + self.NewLevel2 + self.NewLevel3;
                    return sum >= self.MaxLevel ? sum : self.MaxLevel;
            }

            return 0;
        }

        /// <summary>
        /// Three storeys are subtracted because every lane starts at storey 1. Example: a sum of
        /// 603 gives (3, 3), and a fresh run at 300 gives (0, 0).
        /// </summary>
        public static (int, int) GetScoreTaskProg(this VoidClashBattle self)
        {
            var levelSum = self.GetTaskProgValue(109);
            return (levelSum / 100 - 3, levelSum % 100);
        }


        #endregion

        /// <summary>
        /// 检查阵容
        /// </summary>
        /// <param name="teamEns">队伍</param>
        /// <param name="isUp">谁上阵？true：玩家；false：巡查者</param>
        public static string CheckVoidClashRule(this TeamEns teamEns, bool isUp)
        {
            // The lane is found by comparing the team's Index with each lane team's key. Teams
            // outside the three lanes pass with null.
            int teamIndex = 0;
            if (teamEns.Index == TeamConfig.GetTeam(TeamType.VoidClashUp).ToString())
            {
                teamIndex = 1;
            }
            else if (teamEns.Index == TeamConfig.GetTeam(TeamType.VoidClashMiddle).ToString())
            {
                teamIndex = 2;
            }
            else if (teamEns.Index == TeamConfig.GetTeam(TeamType.VoidClashDown).ToString())
            {
                teamIndex = 3;
            }

            if (teamIndex == 0)
            {
                return null;
            }

            VoidClashBattle voidClash = teamEns.Domain.GetVoidClash();
            if (voidClash == null || voidClash.IsOpening() == false)
            {
                return null;
            }

            // Once a lane has a score its lineup is locked; isUp only chooses which message key is
            // returned.
            if (voidClash.GetVoidClashNewScore(teamIndex) > 0)
            {
                if (!isUp)
                {
                    return "VoidClash_Unit";
                }
                else
                {
                    return "VoidClash_UnitEx";
                }
            }

            return null;
        }

        #region

        public static int GetVoidClashTaskCond(this VoidClashBattle self, ThemeTaskConfig config)
        {
            // balance is the average starting recommendation of the task group's three lanes.
            // Below 120, the configured Cond is used.
            var balance = (self.RecommendEx[(config.Group - 1) * 3] + self.RecommendEx[(config.Group - 1) * 3 + 1] + self.RecommendEx[(config.Group - 1) * 3 + 2]) / 3;
            if (balance < 120)
            {
                return config.Cond;
            }

            // Example: balance 160 gives a step of (200 - 80) / 12 * 3 = 30 and a base of 80 * 3 =
            // 240, so SubId 3 needs 270. A result of 0 or less falls back to Cond.
            var sup = (int) ((balance * 1.25f - balance / 2) / 12f * 3);
            var cond = balance / 2 * 3 + (config.QueryInt("SubId") - 2) * sup;
            return cond <= 0 ? config.Cond : cond;
        }

        #endregion

        #region

        public static int GetVoidClashAutoLevel(this VoidClashBattle self, int index)
        {
            // index is 1-based over the nine entries that StartVoidClash creates.
            return self.AutoLevel[index - 1];
        }

        #endregion

        #endregion

        #region ThemeHeroPlay

        /// <summary>
        /// Tops the cost item up to 5 a day without ever removing any. Example: holding 2 adds 3,
        /// and holding 7 adds nothing.
        /// </summary>
        private static void OnDaily(this ThemeHeroPlay self)
        {
            var config = self.GetConfig();
            var itemId = config.GetCostItem();
            if (itemId > 0)
            {
                var num = self.Domain.GetItemNum(itemId);
                if (num < 5)
                {
                    self.Domain.AddItem(itemId, 5 - num, config.Name, 1);
                }
            }
        }

        /// <summary>
        /// The delay is in seconds from StartTime. A delay of 0 or less means the chapter is always
        /// open.
        /// </summary>
        public static bool IsChapterUnlock(this ThemeHeroPlay self, int chapter)
        {
            var delay = self.GetConfig().GetCategory2<ThemeChapterConfigCategory>().GetUnlockDelay(chapter);
            if (delay > 0 && DateMgr.Game.Now < self.StartTime + delay)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds the drop weights of the team's units that have a drop config and caps the total at
        /// 100.
        /// </summary>
        public static int GetDropItemProp(this ThemeHeroPlay self)
        {
            int prop = 0;
            var teamEns = self.Domain.GetTeam(TeamType.ThemeHero);
            if (teamEns != null)
            {
                var drops = ThemeHeroDropConfigCategory.Instance.GetGroups(self);
                if (drops != null)
                {
                    foreach (var unitId in teamEns.ID2Unit.Keys)
                    {
                        if (drops.TryGetValue(unitId, out var drop))
                        {
                            prop += drop.Weight;
                        }
                    }
                }
            }

            return Math.Min(prop, 100);
        }

        #endregion

        #region ThemeHeroDraw

        /// <summary>
        /// Days holds the last local day processed, and 0 disables catch-up. VIP adds 10 per day
        /// passed. The day just ended carries its unused share of 20, and each further missed day
        /// adds 20, with the carried total capped at 140. Example: 3 days passed, 5 draws used and
        /// 30 banked give 45, then 85.
        /// </summary>
        private static void OnDaily(this ThemeHeroDraw self)
        {
            var day = self.Days;
            if (day > 0)
            {
                var now = DateMgr.Game.GetLocalDay();
                var span = (now - day);
                if (span > 0)
                {
                    self.Days = now;
                    if (self.IsVip)
                    {
                        self.VipDrawTimes += 10 * span;
                    }

                    var num = 20 - self.DailyDrawTimes;
                    if (num > 0)
                    {
                        self.LeftDrawTimes = Math.Min(num + self.LeftDrawTimes, 140);
                    }

                    span--;
                    if (span > 0)
                    {
                        self.LeftDrawTimes = Math.Min(self.LeftDrawTimes + span * 20, 140);
                    }
                }
            }

            // Today's counters reset whether or not catch-up ran.
            self.DailyDrawTimes = 0;
            self.FreeDraw = false;
            self.ResetDaily();
        }

        /// <summary>
        /// ThemeWishDraw3 has no draw budget. Others add the banked draws, the VIP draws and what
        /// is left of today's 20.
        /// </summary>
        public static int GetLeftDrawTimes(this ThemeHeroDraw self)
        {
            if (self is ThemeWishDraw3)
            {
                return 0;
            }

            return self.LeftDrawTimes + self.VipDrawTimes + (20 - self.DailyDrawTimes);
        }

        public static int GetVipBonusDrawTimes(this ThemeHeroDraw self)
        {
            // 10 per day since the start, counting the start day. Example: the third day gives 30.
            // Before the start, 0.
            var drawDay = DateMgr.Game.GetLocalDay() - DateMgr.Game.GetLocalDay(self.StartTime);
            if (drawDay >= 0)
            {
                return (drawDay + 1) * 10;
            }

            return 0;
        }

        #endregion

        #region DodgeBall

        public static int GetMaxTimes(this DodgeBall self)
        {
            return 3 + self.BuyTimes;
        }

        private static int GetTaskProgValue(this DodgeBall self,
            ThemeTaskConfig task, ThemeTaskPoolConfig config)
        {
            // Pools 74 to 76 map to joins, today's score and total score.
            switch (config.Id)
            {
                case 74:
                    return self.JoinTimes;
                case 75:
                    return self.DailyScore;
                case 76:
                    return self.TotalScore;
            }

            return 0;
        }

        public static long GetJoinLimitTime(this DodgeBall self)
        {
            return self.EndTime - 10800;
        }

        #endregion

        #region IceSnowWish

        /// <summary>
        /// A lockable entry is locked until it is selected. Entries without a lock, or of other
        /// config types, are never locked.
        /// </summary>
        public static bool CheckBonusLock(this IceSnowWish self, int id)
        {
            bool has = false;
            var config = self.GetCategory().Get(id);
            switch (config)
            {
                case IceSnowWishConfig iceWish:
                    has = iceWish.HasLock;
                    break;
                case HalloweenWishConfig halloweenWish:
                    has = halloweenWish.HasLock;
                    break;
            }

            if (!has)
            {
                return false;
            }

            return self.SelectBonus.CheckBit(id) == false;
        }

        public static bool CheckBonusSelect(this IceSnowWish self, int id)
        {
            return self.SelectBonus.CheckBit(id);
        }

        public static void SetBonusSelect(this IceSnowWish self, int id, bool flag)
        {
            var value = self.SelectBonus;
            value.SetBit(id, flag);
            self.SelectBonus = value;
        }

        /// <summary>
        /// One pick, plus one more once the role's daily activity reaches 100.
        /// </summary>
        public static int GetSelectBonusCount(this IceSnowWish self)
        {
            int num = 1;
            num += self.Domain.Daily.Active < 100 ? 0 : 1;
            return num;
        }

        /// <summary>
        /// Counts selected entries that are not lockable, so lockable picks do not use up the
        /// allowance.
        /// </summary>
        public static int GetSelectedCount(this IceSnowWish self)
        {
            int num = 0;
            foreach (var pair in self.GetConfigs())
            {
                switch (pair.Value)
                {
                    case IceSnowWishConfig iceWish:
                        num += iceWish.HasLock ? 0 : self.SelectBonus.CheckBit(pair.Key) ? 1 : 0;
                        break;
                    case HalloweenWishConfig halloweenWish:
                        num += halloweenWish.HasLock ? 0 : self.SelectBonus.CheckBit(pair.Key) ? 1 : 0;
                        break;
                }
            }

            return num;
        }

        /// <summary>
        /// All selections are cleared at once.
        /// </summary>
        private static void ResetDaily(this IceSnowWish self)
        {
            self.SelectBonus = 0;
        }

        #endregion

        #region IceSnowHouse

        public static void ClearDiamondTaskProg(this IceSnowHouse self, int id)
        {
            Theme.TaskProgValue.Set(self, id, 0);
        }

        /// <summary>
        /// Returns the slot that currently holds id, or 0 if none does, together with a random
        /// group 0 task id held in no slot. For id 0, the last empty slot is the one returned.
        /// </summary>
        public static (int, int) GetRandomTask(this IceSnowHouse self, int id)
        {
            int slot = 0;

            var tasks = new List<int>();
            for (int i = 1; i <= 3; i++)
            {
                var task = IceSnowHouse.DiamondTaskFlag.Get(self, i);
                tasks.Add(task);
                if (task == id)
                {
                    slot = i;
                }
            }

            var configs = self.GetTaskCategory().GetTasks(0);
            // A task already in any slot gets weight 0, so the three slots never repeat an id.
            var config = RandomX.I.Select(configs, (v, w) => tasks.Contains(v.Id) ? 0 : 1);
            return (slot, config.Id);
        }

        private static void OnDaily(this IceSnowHouse self)
        {
            // The slots are cleared first so yesterday's ids do not block today's picks.
            IceSnowHouse.DiamondTaskFlag.Clear(self, 3);
            for (int i = 1; i <= 3; i++)
            {
                IceSnowHouse.DiamondTaskFlag.Set(self, i, self.GetRandomTask(0).Item2);
            }

            // Daily tasks reset, then every task claim is cleared, including tasks not marked for
            // reset.
            self.ResetDailyTask();
            self.ClearTaskBonused();
        }

        #endregion

        #region IceSnowVip

        private static void OnDaily(this IceSnowVip self)
        {
            var category = self.GetConfig()?.GetCategory2<ThemeConfigCategory>();
            if (category != null)
            {
                var config = category.GetConfig(0, 0);
                // Adds one first-bonus amount per day, continuing the count seeded at start.
                self.ProgValue += config.GetFirstBonus().Amount;
            }
        }

        #endregion

        #region IceSnowSurprise

        /// <summary>
        /// Makes count rolls against config.Rate, then spends the successes on a weighted
        /// multi-select of props. Each selected prop pays Num per time it was selected. A missing
        /// game config gives an empty bonus.
        /// </summary>
        public static BonusInfos GetSurpriseBonus(this IceSnowSurprise self, int unlockKind, int count)
        {
            var bonus = BonusInfos.Create();
            var config = (self.GetCategory() as IceSnowSurpriseConfigCategory)?.GetGameConfig(unlockKind);
            if (config == null)
            {
                return bonus;
            }

            int value = 0;
            for (int i = 0; i < count; i++)
            {
                // A roll succeeds when the drawn value is at most Rate.
                if (RandomX.I.Next(100) <= config.Rate)
                {
                    value += 1;
                }
            }

            if (value > 0)
            {
                var propCategory = self.GetConfig().GetCategory2<IceSnowSurprisePropConfigCategory>();
                var configs = propCategory.GetConfigs(config.No);
                var list = propCategory.GetWeights(config.No);
                foreach (var pair in RandomX.I.SelectMulti(list, value))
                {
                    // Example: 2 successes that both land on the same prop pay ItemId at 2 * Num.
                    var propConfig = configs[pair.Key];
                    bonus.AddToClass(propConfig.ItemId, pair.Value * propConfig.Num);
                }
            }

            return bonus;
        }

        #endregion

        #region SpringOutingSurprise

        /// <summary>
        /// Same procedure as the IceSnowSurprise version, using the spring outing config
        /// categories.
        /// </summary>
        public static BonusInfos GetSurpriseBonus(this SpringOutingSurprise self, int unlockKind, int count)
        {
            var bonus = BonusInfos.Create();
            var config = (self.GetCategory() as SpringOutingSurpriseConfigCategory)?.GetGameConfig(unlockKind);
            if (config == null)
            {
                return bonus;
            }

            int value = 0;
            for (int i = 0; i < count; i++)
            {
                if (RandomX.I.Next(100) <= config.Rate)
                {
                    value += 1;
                }
            }

            if (value > 0)
            {
                var propCategory = self.GetConfig().GetCategory2<SpringOutingSurprisePropConfigCategory>();
                var configs = propCategory.GetConfigs(config.No);
                var list = propCategory.GetWeights(config.No);
                foreach (var pair in RandomX.I.SelectMulti(list, value))
                {
                    var propConfig = configs[pair.Key];
                    bonus.AddToClass(propConfig.ItemId, pair.Value * propConfig.Num);
                }
            }

            return bonus;
        }

        #endregion

        #region SpringOutingWish

        /// <summary>
        /// Only SpringOutingWishConfig entries can be locked.
        /// </summary>
        public static bool CheckBonusLock(this SpringOutingWish self, int id)
        {
            bool has = false;
            var config = self.GetCategory().Get(id);
            if (config is SpringOutingWishConfig wish)
            {
                has = wish.HasLock;
            }

            if (!has)
            {
                return false;
            }

            return self.SelectBonus.CheckBit(id) == false;
        }

        public static bool CheckBonusSelect(this SpringOutingWish self, int id)
        {
            return self.SelectBonus.CheckBit(id);
        }

        public static void SetBonusSelect(this SpringOutingWish self, int id, bool flag)
        {
            var value = self.SelectBonus;
            value.SetBit(id, flag);
            self.SelectBonus = value;
        }

        public static int GetSelectBonusCount(this SpringOutingWish self)
        {
            int num = 1;
            num += self.Domain.Daily.Active < 100 ? 0 : 1;
            return num;
        }

        /// <summary>
        /// Counts selected entries that are not lockable.
        /// </summary>
        public static int GetSelectedCount(this SpringOutingWish self)
        {
            int num = 0;
            foreach (var pair in self.GetConfigs())
            {
                if (pair.Value is SpringOutingWishConfig wishConfig)
                {
                    num += wishConfig.HasLock ? 0 : self.SelectBonus.CheckBit(pair.Key) ? 1 : 0;
                }
            }

            return num;
        }

        private static void ResetDaily(this SpringOutingWish self)
        {
            self.SelectBonus = 0;
        }

        #endregion

        #region PaperKite

        public static int GetMaxTimes(this PaperKite self)
        {
            return 3 + self.BuyTimes;
        }

        public static long GetJoinLimitTime(this PaperKite self)
        {
            return self.EndTime - 10800;
        }

        private static int GetTaskProgValue(this PaperKite self,
            ThemeTaskConfig task, ThemeTaskPoolConfig config)
        {
            // Pools 104 to 106 map to joins, today's score and total score.
            switch (config.Id)
            {
                case 104:
                    return self.JoinTimes;
                case 105:
                    return self.DailyScore;
                case 106:
                    return self.TotalScore;
            }

            return 0;
        }

        #endregion

        #region ValentineQuestion

        #region ValentineQuestion

        /// <summary>
        /// The quiz's daily counters and both progress values return to 0.
        /// </summary>
        private static void ResetDaily(this ValentineQuestion self)
        {
            self.BuyTimes = 0;
            self.JoinTimes = 0;
            self.DailyScore = 0;
            self.ProgValue = 0;
            self.ProgValue2 = 0;
        }

        #endregion

        #endregion

        #region ThemeWheel

        /// <summary>
        /// Creates the luck data on first use so writes always have an object.
        /// </summary>
        private static DData GetWheelLuckData(this ThemeWheel self)
        {
            var data = self.LuckData;
            if (data == null)
            {
                data = new DData();
                self.LuckData = data;
            }

            return data;
        }

        private static DData GetWheelBigRewardData(this ThemeWheel self)
        {
            var data = self.BigRewardData;
            if (data == null)
            {
                data = new DData();
                self.BigRewardData = data;
            }

            return data;
        }

        public static int GetWheelLuck(this ThemeWheel self, int type)
        {
            if (type <= 0)
            {
                return 0;
            }

            // A type of 0 or less, or missing data, reads as 0.
            return self.LuckData?.QueryInt(type.ToString()) ?? 0;
        }

        public static void SetWheelLuck(this ThemeWheel self, int type, int value)
        {
            if (type <= 0)
            {
                return;
            }

            // The data is changed in place, then LuckData is assigned to itself so its setter
            // runs.
            self.GetWheelLuckData().SetInt(type.ToString(), value);
            self.LuckData = self.LuckData;
        }

        /// <summary>
        /// A positive max caps the new luck value. Example: luck 9 plus 1 with max 9 stays 9.
        /// </summary>
        public static int AddWheelLuck(this ThemeWheel self, int type, int value = 1, int max = 0)
        {
            var luck = self.GetWheelLuck(type) + value;
            if (max > 0)
            {
                luck = Math.Min(luck, max);
            }

            self.SetWheelLuck(type, luck);
            return luck;
        }

        public static int GetBigRewardTimes(this ThemeWheel self, int drawId)
        {
            if (drawId <= 0)
            {
                return 0;
            }

            return self.BigRewardData?.QueryInt(drawId.ToString()) ?? 0;
        }

        /// <summary>
        /// Same write-back pattern as SetWheelLuck, on BigRewardData.
        /// </summary>
        public static int AddBigRewardTimes(this ThemeWheel self, int drawId, int value = 1)
        {
            var times = self.GetBigRewardTimes(drawId) + value;
            self.GetWheelBigRewardData().SetInt(drawId.ToString(), times);
            self.BigRewardData = self.BigRewardData;
            return times;
        }

        /// <summary>
        /// An id of 0 or less means no reward is selected.
        /// </summary>
        public static ThemeWheelDrawConfig GetSelectedRewardConfig(this ThemeWheel self)
        {
            if (self.SelectedRewardId <= 0)
            {
                return null;
            }

            return ThemeWheelDrawConfigCategory.Instance.Get(self.SelectedRewardId);
        }

        /// <summary>
        /// The wheel config is entry 0 of the selected reward's group.
        /// </summary>
        public static ThemeConfig GetSelectedWheelConfig(this ThemeWheel self)
        {
            var drawConfig = self.GetSelectedRewardConfig();
            if (drawConfig == null)
            {
                return null;
            }

            return self.GetWheelConfigCategory()?.GetConfig(drawConfig.Group, 0);
        }

        /// <summary>
        /// The limit is Cond2 of the group's entry 0. A missing config or a limit of 0 means
        /// unlimited.
        /// </summary>
        public static int GetBigRewardLimit(this ThemeWheel self, int drawId)
        {
            var drawConfig = ThemeWheelDrawConfigCategory.Instance.Get(drawId);
            if (drawConfig == null)
            {
                return 0;
            }

            return self.GetWheelConfigCategory()?.GetConfig(drawConfig.Group, 0)?.Cond2 ?? 0;
        }

        public static bool IsBigRewardLimited(this ThemeWheel self, int drawId)
        {
            var limit = self.GetBigRewardLimit(drawId);
            return limit > 0 && self.GetBigRewardTimes(drawId) >= limit;
        }

        /// <summary>
        /// True as soon as any big reward of any wheel group is still under its limit.
        /// </summary>
        public static bool HasSelectableBigReward(this ThemeWheel self)
        {
            var configs = self.GetWheelConfigCategory()?.GetConfigs(self);
            if (configs == null)
            {
                return false;
            }

            foreach (var pair in configs)
            {
                var rewards = ThemeWheelDrawConfigCategory.Instance.GetBigRewards(pair.Key);
                if (rewards != null)
                {
                    foreach (var reward in rewards)
                    {
                        if (!self.IsBigRewardLimited(reward.Id))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public static ThemeConfigCategory GetWheelConfigCategory(this ThemeWheel self)
        {
            return self.GetConfig().GetCategory2<ThemeConfigCategory>();
        }

        public static ThemeWheelDrawConfigCategory GetWheelDrawConfigCategory(this ThemeWheel self)
        {
            return self.GetConfig().GetCategory3<ThemeWheelDrawConfigCategory>();
        }

        #endregion

        /// <summary>
        /// A training theme's progress is the role's count of its config item. All other themes use
        /// ProgValue whatever no is.
        /// </summary>
        public static int GetProgress(this Theme self, int no)
        {
            if (self is ThemeTrain)
            {
                var config = self.GetConfig();
                return self.Domain.GetItemNum(config.GetItem());
            }

            return self.ProgValue;
        }

        public static bool IsFinish(this Theme self, int no)
        {
            switch (self)
            {
                case ThemeHeroGrade _:
                    // Hero grade compares qualities rather than plain numbers.
                    return self.GetProgress(no).IsQualityGreaterOrEqual(self.GetCondition(no));
                case ThemeDaysCharged _:
                    // ThemeDaysCharged finishes days before the current index. The current one
                    // finishes once ProgValue reaches its Cond, and later days are unfinished.
                    // Example: with index 3, day 2 is true and day 4 is false.
                    if (no >= self.ProgValue2)
                    {
                        return self.ProgValue2 == no && !(self.ProgValue < self.GetCondition(no));
                    }
                    else
                    {
                        return true;
                    }

                case ThemeWishDraw3 _:
                    // A no is finished once ProgValue3 reaches it.
                    return self.ProgValue3 >= no;
                case ThemeDisplay _:
                {
                    // A display entry is finished by the flag indexed by its config's Cond, not by
                    // no.
                    var config = self.GetConfig()?.GetCategory()?.GetConfig(no, 0);
                    if (config == null)
                    {
                        return false;
                    }

                    return ThemeDisplay.FinishFlag.Check(self, config.Cond);
                }
                case ThemeWelcomeBackSign _:
                    return ThemeWelcomeBackSign.LogInFlag.Check(self, no);
                case ThemeLevelVip levelVip:
                {
                    var group = levelVip.GetVipGroup(no);
                    var entryNo = levelVip.GetVipNo(no);
                    // No packs a level and an entry number as level * 1000 + entry. A missing
                    // entry leaves passConfig null.
                    levelVip.GetConfig().GetCategory2<ThemeVipPassGroupConfigCategory>().GetConfigs(group).TryGetValue(entryNo, out var passConfig);
                    return passConfig != null && self.GetProgress(no) >= passConfig.Cond;
                }

                default:
                    // A missing config gives int.MaxValue from GetCondition, so it never counts as
                    // finished.
                    return self.GetProgress(no) >= self.GetCondition(no);
            }
        }

        public static int GetQuantity(this Theme self, int no)
        {
            return self.ProgFragValue.Get(self, no);
        }

        /// <summary>
        /// Mixed themes keep their shop limit in Cond2; other themes use Cond.
        /// </summary>
        public static int GetShopLimit(this Theme self, int no)
        {
            if (self is ThemeMixed mixed)
            {
                return mixed.GetCondition2(no);
            }

            return self.GetCondition(no);
        }

        public static string CheckShopLimitExt(this Theme self, int no)
        {
            switch (self)
            {
                // The shop level is the first unclaimed task, or MaxId + 1 once all are claimed.
                // Example: with all 10 tasks claimed, level 11 may buy entries that need 11.
                case ThemeShopLevel shopLevel:
                    var needLevel = shopLevel.GetCondition2(no);
                    var currentLevel = shopLevel.FirstUnBonusTask();
                    if (currentLevel == -1)
                    {
                        currentLevel = shopLevel.GetTaskCategory().MaxId + 1;
                    }

                    if (needLevel > currentLevel)
                    {
                        return "Activity_ShopLevel";
                    }

                    break;
                case ThemeWelcomeBackBase back:
                    // Welcome-back shop entries can be bought only during the startup period.
                    if (!back.IsInStartupState())
                    {
                        return "Activity_Expired";
                    }

                    break;
            }

            return null;
        }

        /// <summary>
        /// 卖光了？
        /// </summary>
        public static bool IsSellout(this Theme self, int no)
        {
            // Sell-once themes count as sold out by their bonus flag. Otherwise the purchase
            // counter is compared with the limit, and -1 means no limit.
            if (self.IsSellOnce())
            {
                return Theme.BonusFlag.Check(self, no);
            }

            var limit = self.GetShopLimit(no);
            if (limit == -1)
            {
                return false;
            }

            return self.ProgFragValue.Get(self, no) >= limit;
        }

        /// <summary>
        /// 只能购买一次的礼包
        /// </summary>
        public static bool IsSellOnce(this Theme self)
        {
            return self is IShopSaleOnce;
        }
        
        public static bool IsSelloutWithBonus(this Theme self, int no)
        {
            if (self.IsSellout(no))
            {
                return true;
            }

            // An entry is also treated as sold out if any of its rewards is a dress the role
            // already owns.
            foreach (var item in self.GetBonusInfos(no))
            {
                var config = UnitDressConfigCategory.Instance.Get(item.ClassId);
                if (config != null && self.Domain.Profile.GetHaveDress(config.SaveKey))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool DidNotJoin(this Theme self)
        {
            // Untouched means no bonus flag is set and, for mixed themes, no purchase counter has
            // been used.
            var maxNo = self.GetMaxNo();
            if (Theme.BonusFlag.TotalTrue(self, maxNo) > 0)
            {
                return false;
            }

            if (self is ThemeMixed mixed)
            {
                return mixed.ProgFragValue.IsEmpty(mixed, maxNo);
            }

            return true;
        }

        public static bool IsBonused(this Theme self, int no)
        {
            return Theme.BonusFlag.Check(self, no);
        }

        public static bool IsAllBonused(this Theme self)
        {
            var maxNo = self.GetMaxNo();
            // All bonused when the count of set flags reaches maxNo, so a maxNo of 0 is all
            // bonused.
            return Theme.BonusFlag.TotalTrue(self, maxNo) >= maxNo;
        }

        /// <summary>
        /// Favor pass and hero grade keep the loop type in ProgValue2. Others cycle Loops through
        /// MaxLoops. Example: 5 loops with MaxLoops 3 gives 2.
        /// </summary>
        public static int GetLoopsType(this Theme self)
        {
            if (self is ThemeFavorPass || self is ThemeHeroGrade)
            {
                return self.ProgValue2;
            }

            if (self.Loops == 0)
            {
                return 0;
            }

            return self.Loops % self.GetCategory().MaxLoops;
        }

        public static long GetStepTime(this Theme self)
        {
            return self.GetConfig().GetStepTime(self);
        }

        public static long GetNextStepTime(this Theme self)
        {
            return self.GetConfig().GetNextStepTime(self);
        }

        public static string GetUnfinishError(this Theme self, int no)
        {
            return "Activity_NotFinish";
        }

        public static string GetRepeatChargeError(this Theme self)
        {
            return "Activity_Sellout";
        }

        public static void SetFreeBonused(this Theme self, int no,
            bool flag = true)
        {
            Theme.FreeBonusFlag.Set(self, no, flag);
        }

        public static bool IsFreeBonused(this Theme self, int no)
        {
            return Theme.FreeBonusFlag.Check(self, no);
        }

        /// <summary>
        /// -1 means no unclaimed entry. Any index past maxNo is turned into -1. A maxNo of -1 means
        /// the theme's own max No.
        /// </summary>
        public static int FirstUnBonusFree(this Theme self, int maxNo = -1)
        {
            if (maxNo == -1)
            {
                maxNo = self.GetMaxNo();
            }

            var index = Theme.FreeBonusFlag.FirstFalse(self, maxNo);
            return maxNo >= index ? index : -1;
        }

        public static void SetBonused(this Theme self, int no, bool flag = true)
        {
            Theme.BonusFlag.Set(self, no, flag);
        }

        public static void SetVipBonused(this Theme self, int no, bool flag = true)
        {
            Theme.VipBonusFlag.Set(self, no, flag);
        }

        public static bool IsVipBonused(this Theme self, int no)
        {
            return Theme.VipBonusFlag.Check(self, no);
        }

        public static bool IsAllVipBonused(this Theme self)
        {
            var maxNo = self.GetMaxNo();
            return Theme.VipBonusFlag.TotalTrue(self, maxNo) >= maxNo;
        }

        public static int TotalBonused(this Theme self)
        {
            return Theme.BonusFlag.TotalTrue(self, self.GetMaxNo());
        }

        public static int TotalBonused(this Theme self, int maxNo)
        {
            return Theme.BonusFlag.TotalTrue(self, maxNo);
        }

        public static int FirstUnBonus(this Theme self, int maxNo = -1)
        {
            if (maxNo == -1)
            {
                maxNo = self.GetMaxNo();
            }

            var index = Theme.BonusFlag.FirstFalse(self, maxNo);
            return maxNo >= index ? index : -1;
        }

        public static int FirstUnBonusVip(this Theme self)
        {
            var maxNo = self.GetMaxNo();

            var index = Theme.VipBonusFlag.FirstFalse(self, maxNo);
            return maxNo >= index ? index : -1;
        }

        /// <summary>
        /// 0 claimable, 1 claimed, 2 not finished.
        /// </summary>
        public static int GetBonusState(this Theme self, int no)
        {
            int state;
            if (self.IsFinish(no))
            {
                state = self.IsBonused(no) ? 1 : 0;
            }
            else
            {
                state = 2;
            }

            return state;
        }

        /// <summary>
        /// 1 claimed, 4 claimable when isRed, 0 claimable otherwise, 2 not finished.
        /// </summary>
        public static int GetTaskBonusState(this Theme self, int no, bool isRed = true)
        {
            int state;
            if (self.IsTaskFinish(no))
            {
                state = self.IsTaskBonused(no) ? 1 : isRed ? 4 : 0;
            }
            else
            {
                state = 2;
            }

            return state;
        }

        public static bool HasBonus(this Theme self, int no)
        {
            return !self.IsBonused(no) && self.IsFinish(no);
        }

        public static bool HasVipBonus(this Theme self, int no)
        {
            // VIP rewards need current VIP status as well as being unclaimed and finished.
            return self.IsVip && !self.IsVipBonused(no) && self.IsFinish(no);
        }

        public static void ClearBonused(this Theme self)
        {
            Theme.BonusFlag.Clear(self, self.GetMaxNo());
        }

        private static void ClearVipBonused(this Theme self)
        {
            Theme.VipBonusFlag.Clear(self, self.GetMaxNo());
        }

        public static List<BonusInfo> GetBonusInfos(this Theme self, int no)
        {
            return self.GetConfig(no).GetBonusInfos();
        }

        /// <summary>
        /// Open means configured and enabled, inside the time window, and unlocked for the role.
        /// </summary>
        public static bool IsOpening(this Theme self)
        {
            var themeConfig = ThemesConfigCategory.Instance.Get(self.ID);
            if (themeConfig == null || themeConfig.Disable)
            {
                return false;
            }
            else if (self.IsExpired())
            {
                return false;
            }
            else if (!themeConfig.IsUnlock(self.Domain))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A zero StartTime or EndTime leaves that side unbounded. EndTime equal to now already
        /// counts as expired.
        /// </summary>
        public static bool IsExpired(this Theme self)
        {
            var now = DateMgr.Game.Now;
            if (self.StartTime > 0 && now < self.StartTime)
            {
                return true;
            }

            if (self.EndTime > 0 && self.EndTime <= now)
            {
                return true;
            }

            return false;
        }

        public static bool CanUpgrade(this Theme self)
        {
            return ThemesConfigCategory.Instance.CanUpgrade(self.ID);
        }

        /// <summary>
        /// Each non-free entry gets its progress raised by 1, and its rewards are collected into
        /// one exported list.
        /// </summary>
        public static List<BonusInfo> GetUpgradeBonus(this Theme self)
        {
            var bonus = BonusInfos.Create();
            foreach (var pair in self.GetConfigs())
            {
                if (!pair.Value.IsFree())
                {
                    self.AddProgress(pair.Value.No);
                    bonus.Add(pair.Value.GetBonusInfos());
                }
            }

            return bonus.Export();
        }

        /// <summary>
        /// A missing config gives int.MaxValue, so finish checks fail. GetCondition2 gives 1 for a
        /// missing config.
        /// </summary>
        public static int GetCondition(this Theme self, int no)
        {
            var config = self.GetConfig(no);
            if (config != null)
            {
                return config.Cond;
            }

            return int.MaxValue;
        }

        public static int GetCondition2(this Theme self, int no)
        {
            var config = self.GetConfig(no);
            if (config != null)
            {
                return config.Cond2;
            }

            return 1;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ThemeConfigCategory GetCategory(this Theme self)
        {
            return ThemesConfigCategory.Instance.Get(self.ID).GetCategory();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ThemesConfig GetConfig(this Theme self)
        {
            return ThemesConfigCategory.Instance.Get(self.ID);
        }

        /// <summary>
        /// Null when the theme has no category.
        /// </summary>
        public static ThemeConfig GetConfig(this Theme self, int no)
        {
            var category = self.GetCategory();
            return category?.GetConfig(self, no);
        }

        public static ThemeConfig GetFirstConfig(this Theme self)
        {
            var category = self.GetCategory();
            return category?.GetFirst(self);
        }

        public static ThemeConfig GetLastConfig(this Theme self)
        {
            var category = self.GetCategory();
            return category?.GetLast(self);
        }

        public static Dictionary<int, ThemeConfig> GetConfigs(this Theme self)
        {
            var category = self.GetCategory();
            return category?.GetConfigs(self);
        }

        /// <summary>
        /// Themes without a category report 0 entries.
        /// </summary>
        public static int GetMaxNo(this Theme self)
        {
            var category = self.GetCategory();
            if (category != null)
            {
                return category.GetMaxNo(self);
            }

            return 0;
        }

        #region Task

        /// <summary>
        /// Task progress by theme type. Most minigames have their own GetTaskProgValue overload,
        /// and the default uses the generic pool mapping. A missing task config gives 0 in those
        /// branches.
        /// </summary>
        public static int GetTaskProg(this Theme self, int taskId)
        {
            switch (self)
            {
                case ThemeGiftTask _:
                case ThemeHomoTask _:
                case ThemeShopLevel _:
                case ThemeBlindBox _:
                    return self.ProgValue;
                case ThemeStepCharge _:
                    // Step charge task progress is the number of claimed entries.
                    return self.TotalBonused();
                case ThemeRush _:
                    return self.ShareProgValue;
                case RallyMatch _:
                {
                    var config = self.GetTaskConfig(taskId);
                    return self.GetTaskProgValue(config, config.Task);
                }
                case CarnivalCard card:
                {
                    var config = self.GetTaskConfig(taskId);
                    return config != null ? card.GetTaskProgValue(config, config.Task) : 0;
                }
                case ValentineQuestion valentine:
                {
                    var config = self.GetTaskConfig(taskId);
                    return config != null ? valentine.GetTaskProgValue(config, config.Task) : 0;
                }
                case YummyFlappy flappyBird:
                {
                    var config = self.GetTaskConfig(taskId);
                    return config != null ? flappyBird.GetTaskProgValue(config, config.Task) : 0;
                }
                case IceSnowDraw _:
                case SpringOutingDraw _:
                    return self.ProgValue3;
                case ThemeGroupTask _:
                    // Group 0 tasks read ProgValue, grouped tasks ProgValue2.
                    return self.GetTaskConfig(taskId).Group != 0 ? self.ProgValue2 : self.ProgValue;
                case YummySynthesis yummySynthesis:
                {
                    var config = self.GetTaskConfig(taskId);
                    return config != null ? yummySynthesis.GetTaskProgValue(config, config.Task) : 0;
                }
                case DodgeBall dodgeBall:
                {
                    var config = self.GetTaskConfig(taskId);
                    return config != null ? dodgeBall.GetTaskProgValue(config, config.Task) : 0;
                }
                case PaperKite paperKite:
                {
                    var config = self.GetTaskConfig(taskId);
                    return config != null ? paperKite.GetTaskProgValue(config, config.Task) : 0;
                }
                case BubbleDragon bubbleFish:
                {
                    var config = self.GetTaskConfig(taskId);
                    return config != null ? bubbleFish.GetTaskProgValue(config, config.Task) : 0;
                }
                case ThemeJumpMapGame jumpMapGame:
                {
                    var config = self.GetTaskConfig(taskId);
                    return config != null ? jumpMapGame.GetTaskProgValue(config, config.Task) : 0;
                }
                default:
                {
                    var config = self.GetTaskConfig(taskId);
                    return config != null ? self.GetTaskProgValue(config, config.Task) : 0;
                }
            }
        }

        /// <summary>
        /// Specific pools read role-wide state; other pools read theme counters by pool id.
        /// Anything unmapped falls back to the stored per-task progress.
        /// </summary>
        private static int GetTaskProgValue(this Theme self,
            ThemeTaskConfig task, ThemeTaskPoolConfig config)
        {
            if (config.IsSpecific)
            {
                switch (config.Id)
                {
                    case 1001:
                        return self.StepDays;
                    case 1002:
                        return self.Domain.TotalPassLevel;
                    case 2010:
                        return self.Domain.VipLevel;
                    case 1003:
                        return self.Domain.Level;
                    case 1011:
                        // Reports the role's TowerLevel minus one.
                        return self.Domain.Profile.TowerLevel - 1;
                    case 1014:
                        return self.Domain.GetRecord(1518, task.TaskArg);
                    case 1028:
                        return self.Domain.SecretMapInfo.GetFinishValue(task.TaskArg);
                    case 2003:
                        return self.Domain.PowerChip.Level;
                    case 2001:
                        return self.Domain.GetRecord(1051);
                    case 2002:
                        return 0;
                    case 2004:
                        return self.Domain.Profile.IsExercisePveBeginnerFinish() ? 1 : 0;
                    case 2005:
                        return self.Domain.Profile.IsExercisePveAdvanceFinish() ? 1 : 0;
                    case 2006:
                        return self.Domain.Profile.IsExercisePvpBeginnerFinish() ? 1 : 0;
                    case 2007:
                        return self.Domain.Profile.IsExercisePvpAdvanceFinish() ? 1 : 0;
                    case 2008:
                        return self.Domain.Legion.IsJoin ? 1 : 0;
                    case 2009:
                        return self.Domain.EngineTalentInfo.Level;
                    default:
                        return 0;
                }
            }

            switch (config.Id)
            {
                case 1:
                    return 1;
                case 18:
                    // 0 on the first step day, 1 afterwards.
                    return self.StepDays <= 1 ? 0 : 1;
                case 20:
                {
                    var maxId = self.GetTaskCategory().MaxId;
                    // Progress is the number of claimed tasks up to the category's MaxId.
                    return Theme.TaskBonusFlag.TotalTrue(self, maxId);
                }
                case 19:
                case 114:
                    return self.Domain.IsInSeasonCard(0) ? 1 : 0;
                case 21:
                case 113:
                    return self.Domain.IsInMonthCard(0) ? 1 : 0;
                case 30:
                case 32:
                    return self.ProgLong3 <= 0 ? 0 : 1;
                case 31:
                case 33:
                    // The long is clamped to int.MaxValue instead of overflowing.
                    if (self.ProgLong2 < int.MaxValue)
                    {
                        return (int) self.ProgLong2;
                    }

                    return int.MaxValue;
                case 34:
                {
                    // Counts claimed tasks in the TaskArg group's id range: the claimed ones
                    // before the first unclaimed, plus any claimed after it. Example: ids 10 to 15
                    // with 10, 11 and 13 claimed give 2 + 1 = 3.
                    var (minId, maxId) = self.GetTaskCategory().GetBounds(task.TaskArg);
                    var first = Theme.TaskBonusFlag.FirstFalse(self, maxId, minId);
                    var count = first - minId;
                    for (int i = first + 1; i <= maxId; i++)
                    {
                        if (Theme.TaskBonusFlag.Check(self, i))
                        {
                            count++;
                        }
                    }

                    return count;
                }
                case 51:
                    return self.ProgValue3;
                case 49:
                    return self.ProgValue2;
                case 50:
                case 69:
                    return self.ProgValue;
                case 63:
                    return self.Domain.GetDailyRecord(1021);
                case 64:
                    return self.Domain.GetDailyTaskProg(20);
                case 65:
                    return self.Domain.GetDailyTaskProg(21);
                case 66:
                    return self.Domain.GetDailyTaskProg(22);
                case 70:
                    // 1 only when ProgValue3 holds today's day start.
                    return self.ProgValue3 != DateMgr.Game.GetDayStartTime() ? 0 : 1;
                case 71:
                    // ProgValue counts only while Step equals TaskArg.
                    return self.Step != task.TaskArg ? 0 : self.ProgValue;
                case 72:
                case 94:
                    return self.ProgValue <= 0 ? 0 : 1;
                case 73:
                case 95:
                    return self.ProgValue;
                case 77:
                case 112:
                    return self.ProgValue2;
                case 87:
                    return self.Domain.GetDailyRecord(1022);
                case 111:
                    return self.Domain.GetDailyRecord(1027);
                case 93:
                    return self.ProgValue2;
                case 92:
                    return self.Domain.GetDailyRecord(1028);
                case 99:
                    return self.ProgValue;
                default:
                {
                    // Training themes key stored progress by TaskId, other themes by task Id. A
                    // DataKey, when set, overrides both.
                    var id = task.Id;
                    if (self is ThemeTrain)
                    {
                        id = task.TaskId;
                    }

                    if (string.IsNullOrEmpty(config.DataKey))
                    {
                        return Theme.TaskProgValue.Get(self, id);
                    }

                    return self.GetInt(config.DataKey);
                }
            }
        }

        /// <summary>
        /// Compares the progress of each theme type with the task's Cond. A missing task config is
        /// never finished.
        /// </summary>
        public static bool IsTaskFinish(this Theme self, int taskId)
        {
            var config = self.GetTaskConfig(taskId);
            if (config == null)
            {
                return false;
            }

            switch (self)
            {
                case ThemeGiftTask _:
                case ThemeHomoTask _:
                case ThemeShopLevel _:
                case ThemeBlindBox _:
                    return self.ProgValue >= config.Cond;
                case ThemeRush _:
                    return self.ShareProgValue >= config.Cond;
                case ThemeHeroPlay _:
                case ThemeStepCharge _:
                    // Hero play and step charge tasks count claimed entries.
                    return self.TotalBonused() >= config.Cond;
                case CarnivalCard card:
                    return card.GetTaskProgValue(config, config.Task) >= config.Cond;
                case ValentineQuestion valentine:
                    return valentine.GetTaskProgValue(config, config.Task) >= config.Cond;
                case YummyFlappy flappyBird:
                    return flappyBird.GetTaskProgValue(config, config.Task) >= config.Cond;
                case RallyMatch _:
                    return self.GetTaskProgValue(config, config.Task) >= config.Cond;
                case IceSnowDraw _:
                case SpringOutingDraw _:
                    return self.ProgValue3 >= config.Cond;
                case ThemeGroupTask _:
                    return (config.Group == 0 ? self.ProgValue : self.ProgValue2) >= config.Cond;
                case ThemeTrain _:
                    // A training task is hidden until StepDays reaches its Group.
                    if (config.Group > self.StepDays)
                    {
                        return false;
                    }

                    return self.GetTaskProgValue(config, config.Task) >= config.Cond;
                case ThemeFreeHero _:
                    // Task 58 of a free-hero theme uses ProgValue directly.
                    if (config.TaskId == 58)
                    {
                        return self.ProgValue >= config.Cond;
                    }

                    return self.GetTaskProgValue(config, config.Task) >= config.Cond;
                case YummySynthesis yummySynthesis:
                    return yummySynthesis.GetTaskProgValue(config, config.Task) >= config.Cond;
                case DodgeBall dodgeBall:
                    return dodgeBall.GetTaskProgValue(config, config.Task) >= config.Cond;
                case PaperKite paperKite:
                    return paperKite.GetTaskProgValue(config, config.Task) >= config.Cond;
                case BubbleDragon bubbleFish:
                    return bubbleFish.GetTaskProgValue(config, config.Task) >= config.Cond;
                case ThemeJumpMapGame jumpMapGame:
                    return jumpMapGame.GetTaskProgValue(config, config.Task) >= config.Cond;
                default:
                    return self.GetTaskProgValue(config, config.Task) >= config.Cond;
            }
        }

        /// <summary>
        /// Claimable means unclaimed and finished.
        /// </summary>
        public static bool HasTaskBonus(this Theme self, int taskId)
        {
            return !self.IsTaskBonused(taskId) && self.IsTaskFinish(taskId);
        }

        public static bool IsTaskBonused(this Theme self, int taskId)
        {
            return Theme.TaskBonusFlag.Check(self, taskId);
        }

        public static bool IsTaskVipBonused(this Theme self, int taskId)
        {
            return Theme.TaskVipBonusFlag.Check(self, taskId);
        }

        /// <summary>
        /// True once the claimed count reaches MaxId; assumes task ids 1 to MaxId.
        /// </summary>
        public static bool IsTaskAllBonused(this Theme self)
        {
            var maxId = self.GetTaskCategory().MaxId;
            return Theme.TaskBonusFlag.TotalTrue(self, maxId) >= maxId;
        }

        public static int TotalTaskBonused(this Theme self)
        {
            var maxId = self.GetTaskCategory().MaxId;
            return Theme.TaskBonusFlag.TotalTrue(self, maxId);
        }

        /// <summary>
        /// A negative maxId means the category's MaxId. -1 means every task up to maxId is claimed.
        /// </summary>
        public static int FirstUnBonusTask(this Theme self, int maxId = -1)
        {
            if (maxId < 0)
            {
                maxId = self.GetTaskCategory().MaxId;
            }

            var index = Theme.TaskBonusFlag.FirstFalse(self, maxId);
            return maxId >= index ? index : -1;
        }

        public static void SetTaskBonused(this Theme self, int taskId, bool flag = true)
        {
            Theme.TaskBonusFlag.Set(self, taskId, flag);
        }

        public static void SetTaskVipBonused(this Theme self, int taskId, bool flag = true)
        {
            Theme.TaskVipBonusFlag.Set(self, taskId, flag);
        }

        public static void ClearTaskBonused(this Theme self)
        {
            Theme.TaskBonusFlag.Clear(self, self.GetMaxTaskId());
        }

        public static ThemeTaskConfigCategory GetTaskCategory(this Theme self)
        {
            return ThemesConfigCategory.Instance.Get(self.ID).GetTaskCategory();
        }

        public static ThemeTaskConfig GetTaskConfig(this Theme self, int taskId)
        {
            return self.GetTaskCategory()?.Get(taskId);
        }

        public static Dictionary<int, ThemeTaskConfig> GetTasks(this Theme self)
        {
            return self.GetTaskCategory()?.GetTasks();
        }

        public static Dictionary<int, List<ThemeTaskConfig>> GetGroupTasks(this Theme self)
        {
            return self.GetTaskCategory()?.GetGroupTasks();
        }

        public static int GetMaxTaskId(this Theme self)
        {
            return self.GetTaskCategory().MaxId;
        }

        #endregion

        #region Gift

        public static int GetThemeHeroHolyItemLv(this Theme self)
        {
            // Looks up the prepare config of the chapter after ProgValue. -1 means there is no
            // chapter or no prepare group.
            var chapter = self.GetConfig().GetCategory2<ThemeChapterConfigCategory>().GetNextConfig(self.ProgValue);
            if (chapter != null && ThemeHeroPrepareConfigCategory.Instance.CheckGroups(self))
            {
                var prepare = ThemeHeroPrepareConfigCategory.Instance.GetGroups(self)[chapter.No];
                if (prepare != null)
                {
                    return prepare.HolyItemLv;
                }
            }

            return -1;
        }

        public static bool IsGroupMutex(this ThemeChainGift self)
        {
            return self.GetConfig().Mutex;
        }

        /// <summary>
        /// Each reward is cloned before editing, so the shared config is not changed. ClassId 1 is
        /// replaced by the piece id of the selected unit.
        /// </summary>
        public static List<BonusInfo> GetHeroBoostBonus(this ThemeHeroBoostGift self, int id)
        {
            var list = new List<BonusInfo>();
            foreach (var info in self.GetCategory().Get(id).GetBonusInfos())
            {
                var bonus = info.Clone();
                if (bonus.ClassId == 1)
                {
                    bonus.ClassId = SingleComponent<ItemHelper>.Instance.GetUnitPieceID(self.SelectUnit);
                }

                list.Add(bonus);
            }

            return list;
        }

        /// <summary>
        /// Choices are stored under keys of the form "no_index". Nothing chosen gives pool 0.
        /// </summary>
        public static BonusInfo GetCustomBonus(this ThemeCustomGift self, int no, int index)
        {
            var poolId = self.SelectCustom?.QueryInt($"{no}_{index}") ?? 0;
            return ThemeGiftCustomPoolConfigCategory.Instance.Get(poolId)?.GetFirstBonus();
        }

        public static ThemeGiftCustomPoolConfig GetCustomPool(this ThemeCustomGift self, int no, int index)
        {
            if (index <= 0)
            {
                return null;
            }

            return ThemeGiftCustomPoolConfigCategory.Instance.Get(self.GetCustom(no, index));
        }

        /// <summary>
        /// Every custom slot from 1 to the config's Custom length must hold a positive pool id. An
        /// entry with no slots counts as filled.
        /// </summary>
        public static bool CheckFillCustom(this ThemeCustomGift self, int no)
        {
            var count = self.GetConfig(no).Custom?.Length ?? 0;
            for (int i = 1; i <= count; i++)
            {
                if (self.GetCustom(no, i) <= 0)
                {
                    return false;
                }
            }

            return true;
        }

        public static string CheckSetCustom(this ThemeCustomGift self, int no, IList<int> list, Player player)
        {
            if (list == null || list.Count == 0 || list.Count % 2 != 0)
            {
                return "Data_Error";
            }

            var config = self.GetConfig(no);
            if (config == null || config.Custom == null || config.Custom.Length == 0)
            {
                return "Data_Error";
            }

            var count = config.Custom?.Length ?? 0;
            // The list holds pairs of index and pool id, read two at a time; an odd length is
            // refused above.
            for (int i = 0; i < list.Count; i += 2)
            {
                var index = list[i];
                var poolId = list[i + 1];
                if (index <= 0 || index > count)
                {
                    return "Data_Error";
                }

                var poolConfig = ThemeGiftCustomPoolConfigCategory.Instance.Get(poolId);
                // The pool must exist, match the slot's Type, fit the player's level, and have its
                // unlock met when it has one.
                if (poolConfig == null || poolConfig.Type != config.Custom[index - 1] || player.Level < poolConfig.LevelLimit ||
                    (poolConfig.UnlockKind != 0 && !player.IsUnlock(poolConfig.UnlockKind)))
                {
                    return "Data_Error";
                }
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static int GetCustom(this ThemeCustomGift self, int no, int index)
        {
            return self.SelectCustom?.QueryInt($"{no}_{index}") ?? 0;
        }

        /// <summary>
        /// Creates the data on first write and assigns it back so the setter runs.
        /// </summary>
        public static void SetCustom(this ThemeCustomGift self, int no, int index, int value)
        {
            if (self.SelectCustom == null)
            {
                self.SelectCustom = new DData();
            }

            self.SelectCustom.SetInt($"{no}_{index}", value);
            self.SelectCustom = self.SelectCustom;
        }

        /// <summary>
        /// The level is the first index whose exp threshold exceeds ProgValue, capped at the last
        /// index. Example: [0, 100, 300] gives 1 for 50, 2 for 150 and 2 for 500.
        /// </summary>
        public static int GetThemeLevel(this ThemeLimitedPassShop self)
        {
            int maxLevel = CommonConfig.LimitedPassShopExp.Length - 1;
            for (int i = 0; i < CommonConfig.LimitedPassShopExp.Length; i++)
            {
                if (self.ProgValue < CommonConfig.LimitedPassShopExp[i])
                {
                    return i;
                }
            }

            return maxLevel;
        }

        #endregion

        #region WelcomeBack

        /// <summary>
        /// During the startup period this marks the day. Otherwise it closes any finished period
        /// and checks whether a new one starts.
        /// </summary>
        public static void OnDailyUpdateWelcomeBack(this ThemeWelcomeBackBase theme)
        {
            if (theme.IsInStartupState())
            {
                theme.WelcomeBackDaily();
                return;
            }

            theme.WelcomeBackOver();
            theme.WelcomeBackEnter();
        }

        public static void WelcomeBackDaily(this ThemeWelcomeBackBase theme)
        {
            // day is 1-based from the startup day; today equal to StartupTime gives 1.
            int day = (int) ((DateMgr.Game.GetDayStartTime() - theme.StartupTime) / TimeUtils.OneDaySecond) + 1;
            switch (theme)
            {
                case ThemeWelcomeBackSign sign:
                    ThemeWelcomeBackSign.LogInFlag.Set(sign, day, true);
                    break;
                case ThemeWelcomeBackCharged charged:
                    // The charged variant only clears its daily flag 0.
                    charged.SetBonused(0, false);
                    break;
                case ThemeWelcomeBackDaily daily:
                    ThemeWelcomeBackDaily.LogInFlag.Set(daily, day, true);
                    break;
            }
        }

        /// <summary>
        /// StartupTime 0 means no open period. Zeroing it first lets the period close only once.
        /// </summary>
        public static void WelcomeBackOver(this ThemeWelcomeBackBase theme)
        {
            if (theme.StartupTime == 0)
            {
                return;
            }

            theme.StartupTime = 0;
            if (theme is ThemeWelcomeBackSign sign)
            {
                var amounts = new Dictionary<int, int>();
                for (int day = 1; day <= 10; day++)
                {
                    // Each day 1 to 10 that was logged in but not claimed is marked claimed here,
                    // and its rewards go to mail.
                    if (!sign.IsBonused(day) && ThemeWelcomeBackSign.LogInFlag.Check(sign, day))
                    {
                        sign.SetBonused(day, true);
                        var config = sign.GetConfig(day);
                        if (config != null)
                        {
                            var bonusInfos = config.GetBonusInfos();
                            if (bonusInfos != null)
                            {
                                foreach (var info in bonusInfos)
                                {
                                    amounts.TryGetValue(info.ClassId, out var amount);
                                    // Rewards are merged by item id. Example: two days of 100 gold
                                    // each become one entry of 200.
                                    amounts[info.ClassId] = amount + info.Amount;
                                }
                            }
                        }
                    }
                }

                if (amounts.Count > 0)
                {
                    var list = new List<BonusInfo>();
                    foreach (var pair in amounts)
                    {
                        list.Add(BonusInfo.Build(pair.Key, pair.Value, 0));
                    }

                    // One mail carries all unclaimed days, sent now.
                    var mail = Mail.Personal.Create(Mail_ThemeWelcomeBackSignTitle,
                            Mail.Localize(Mail_ThemeWelcomeBackSignContent), null)
                        .SetAttach(list, "回归活动", false)
                        .SetSendTime(DateMgr.Game.Now);
                    MailComponentSystem.Post(mail, theme.Domain.Guid);
                }
            }
        }

        /// <summary>
        /// A new period starts only for roles at level 60 or above, offline for at least 10
        /// calendar days, and only for an absence not already used.
        /// </summary>
        public static void WelcomeBackEnter(this ThemeWelcomeBackBase theme)
        {
            if (theme.Domain.Figure.LastOfflineTime <= 0)
            {
                return;
            }

            if (theme.Domain.Level < 60)
            {
                return;
            }

            // The absence is measured from the day start of LastOfflineTime. LastOfflineTime must
            // be newer than DownTime, so one absence cannot trigger twice.
            if (DateMgr.Game.GetDayStartTime(theme.Domain.Figure.LastOfflineTime) + 10 * TimeUtils.OneDaySecond <= DateMgr.Game.GetDayStartTime()
                && theme.Domain.Figure.LastOfflineTime > theme.DownTime)
            {
                // The period starts today. DownTime records which absence opened it.
                theme.StartupTime = DateMgr.Game.GetDayStartTime();
                theme.DownTime = theme.Domain.Figure.LastOfflineTime;

                switch (theme)
                {
                    case ThemeWelcomeBack welcomeBack:
                        welcomeBack.ClearBonused();
                        break;
                    case ThemeWelcomeBackSign sign:
                        sign.ClearBonused();
                        // Sign and daily variants reset their login flags and mark day 1 as
                        // already logged in.
                        ThemeWelcomeBackSign.LogInFlag.Clear(sign, 1);
                        ThemeWelcomeBackSign.LogInFlag.Set(sign, 1, true);
                        break;
                    case ThemeWelcomeBackOnlyGift _:
                    case ThemeWelcomeBackShop _:
                    case ThemeWelcomeBackGift _:
                    {
                        var category = theme.GetConfig()?.GetCategory();
                        if (category != null)
                        {
                            foreach (var config in category.Values)
                            {
                                // Shop-like variants zero every entry's purchase counter by config
                                // Id.
                                theme.ProgFragValue.Set(theme, config.Id, 0);
                            }
                        }

                        break;
                    }
                    case ThemeWelcomeBackCharged charged:
                        charged.ProgValue = 0;
                        charged.ClearBonused();
                        break;
                    case ThemeWelcomeBackDaily daily:
                        // The daily variant freezes the role's battle progress at entry; later
                        // rewards are based on it.
                        daily.BattleChapter = theme.Domain.Profile.BattleChapter;
                        daily.BattleLevel = theme.Domain.Profile.BattleLevel;
                        ThemeWelcomeBackDaily.LogInFlag.Clear(daily, 1);
                        ThemeWelcomeBackDaily.LogInFlag.Set(daily, 1, true);
                        daily.ClearBonused();
                        break;
                }
            }
        }

        /// <summary>
        /// The startup period lasts 10 days from StartupTime, counting the start day.
        /// </summary>
        public static bool IsInStartupState(this ThemeWelcomeBackBase theme)
        {
            return theme.StartupTime + 10 * TimeUtils.OneDaySecond > DateMgr.Game.GetDayStartTime();
        }

        /// <summary>
        /// Error keys in order: no open period, already claimed, and not finished. null means
        /// claimable.
        /// </summary>
        public static string CheckSignReward(this ThemeWelcomeBackSign theme, int day)
        {
            if (!theme.IsInStartupState())
            {
                return "NoWelcomeBack";
            }

            if (theme.IsBonused(day))
            {
                return "Activity_Bonused";
            }

            if (theme.IsFinish(day))
            {
                return null;
            }

            return "Data_Error";
        }

        public static bool IsInThemeWelcomeBack(this Player player)
        {
            var theme = player.Role.GetThemeWelcomeBackMain();
            return theme != null && (theme as ThemeWelcomeBackBase).IsInStartupState();
        }

        /// <summary>
        /// One day is 1440 minutes of idle explore yield at the frozen chapter and level. Only
        /// types 1 to 3 are counted, and groups with no yield are skipped.
        /// </summary>
        public static List<BonusInfo> GetWelcomeBackDailyBonusOneDay(this ThemeWelcomeBackDaily theme)
        {
            var list = new List<BonusInfo>();
            int minutes = 1440;
            foreach (var group in ExploreConfigCategory.Instance.GetGroups())
            {
                if (group.Disable)
                {
                    continue;
                }

                var config = group.GetConfig(theme.BattleChapter, theme.BattleLevel);
                if (config == null)
                {
                    continue;
                }

                if (config.Type != 1 && config.Type != 2 && config.Type != 3)
                {
                    continue;
                }

                var product = config.GetProduct(theme.BattleChapter, theme.BattleLevel);
                // The raw product gates the entry; the amount paid uses the role's per-type once
                // value.
                var amount = minutes * product;
                if (amount <= 0)
                {
                    continue;
                }

                amount = minutes * GetExploreOnceValue(theme.Domain, config, product);
                switch (config.Type)
                {
                    case 1:
                        list.Add(BonusInfo.Build(Player.Gold, amount, 0));
                        break;
                    case 3:
                        list.Add(BonusInfo.Build(1012, amount, 0));
                        break;
                    case 2:
                        list.Add(BonusInfo.Build(1003, amount, 0));
                        break;
                }
            }

            return list;
        }

        /// <summary>
        /// The one-day rewards are multiplied by the number of days logged in but not claimed.
        /// Example: 2 such days double them; 0 gives zero amounts.
        /// </summary>
        public static List<BonusInfo> GetWelcomeBackDailyBonus(this ThemeWelcomeBackDaily theme)
        {
            var list = theme.GetWelcomeBackDailyBonusOneDay();
            int days = (int) ((DateMgr.Game.GetDayStartTime() - theme.StartupTime) / TimeUtils.OneDaySecond) + 1;
            int count = 0;
            for (int day = 1; day <= days; day++)
            {
                if (!theme.IsBonused(day) && ThemeWelcomeBackDaily.LogInFlag.Check(theme, day))
                {
                    count++;
                }
            }

            foreach (var info in list)
            {
                info.Amount *= count;
            }

            return list;
        }

        #endregion

        #region ThemeLevelVip

        /// <summary>
        /// Packs level and entry as level * 1000 + no. Example: level 3 entry 12 gives 3012, which
        /// GetVipGroup and GetVipNo split back into 3 and 12.
        /// </summary>
        public static int GetLevelVipNo(this ThemeLevelVip self, int level, int no)
        {
            return level * 1000 + no;
        }

        public static int GetVipGroup(this ThemeLevelVip self, int no)
        {
            return no / 1000;
        }

        public static int GetVipNo(this ThemeLevelVip self, int no)
        {
            return no % 1000;
        }

        /// <summary>
        /// Tests the bit that SetGroupVip sets for themeNo.
        /// </summary>
        public static bool IsGroupVip(this Theme self, int themeNo)
        {
            return self.GroupVip.CheckBit(themeNo);
        }

        #endregion

        /// <summary>
        /// The title is localized once when the type initializes. The content key is localized when
        /// each mail is built.
        /// </summary>
        private static string Mail_ThemeWelcomeBackSignTitle = Mail.Localize("Mail_ThemeWelcomeBackSignTitle");

        private static string Mail_ThemeWelcomeBackSignContent = "Mail_ThemeWelcomeBackSignContent";

        /// <summary>
        /// Explore types 1 to 3 convert through the role's gold, exp and unit exp helpers. Other
        /// types return value unchanged.
        /// </summary>
        internal static int GetExploreOnceValue(Role role, ExploreConfig config, int value)
        {
            switch (config.Type)
            {
                case 1:
                    return role.GetExploreOnceGold(value);
                case 2:
                    return role.GetExploreOnceExp(value);
                case 3:
                    return role.GetExploreOnceUnitExp(value);
                default:
                    return value;
            }
        }
    }
}
