/*
 * Server-side request handlers and validators for several timed theme activities. The Check*
 * methods return null when a request may go ahead and an error key string when it may not. A few
 * of them return string.Empty instead, for an unsupported draw count or a chapter that is unknown
 * or still locked. The Receive* methods validate the request arguments, change the role's theme
 * state, grant rewards and return a DData response. SettleVoidClash runs at the end of a battle:
 * it picks the level used for scoring, turns wave progress and remaining enemy HP into a score,
 * and updates the per-boss recommendation, failure and auto-level arrays. Whenever the stored
 * score improves, it also updates the rank list and sends the new score to the zone.
 */
using System;
using System.Linq;
using ETModel;

namespace ETHotfix
{
    public static partial class ThemeComponentSystem
    {
        #region System

        /// <summary>
        /// Saves a role's bet list for the RallyRush theme. It requires a running handler timer and
        /// a clean CheckRallyRushEasy result. It packs the list, shifts coins when the number of
        /// non-zero bets differs from DailyTimes, copies the packed bets into the theme and passes
        /// the raw list to the module.
        /// </summary>
        public static async ETTask<DData> ReceiveRallyRush(this ThemeComponent self, Role role, DData args)
        {
            var id = args.QueryInt("id", 0);
            var theme = role.GetTheme<RallyRush>(id);
            var handler = self.GetHandler<Theme_RallyRush>(id);
            // A handler without a Timer means the round is not open, so the request is refused.
            if (handler == null || handler.Timer == null)
            {
                return ResponseUtil.CommonError("Data_Error");
            }

            var timer = handler.Timer;
            var betArray = args.QueryIntArray("list");
            var easyResult = self.CheckRallyRushEasy(role, theme, timer, betArray);
            if (easyResult != null)
            {
                return ResponseUtil.CommonError(easyResult);
            }

            // GetNonZeroCount below counts the slots that actually received a bet.
            var packedBets = new FragmentArray32(betArray, 4);
            var count = packedBets.GetNonZeroCount();
            var leftTimes = theme.DailyTimes;
            // Moves coins between the two bet pools, keeping up to 6 in BetCoin. Example:
            // DailyTimes 8 and GetTotalBetCoin 4 give totalCoin 12. With count 7, BetCoin becomes
            // 0 and SeniorBetCoin 5. With count 3, BetCoin becomes 3 and SeniorBetCoin 6.
            if (count != leftTimes)
            {
                var totalCoin = leftTimes + theme.GetTotalBetCoin();
                if (count >= 6)
                {
                    theme.BetCoin = 0;
                    theme.SeniorBetCoin = totalCoin - count;
                }
                else
                {
                    theme.BetCoin = 6 - count;
                    theme.SeniorBetCoin = totalCoin - 6;
                }

                theme.DailyTimes = count;
            }

            // The theme's stored bets must be updated before SetBetting runs.
            RallyRush.Bettings.Copy(theme, ref packedBets);

            self.GetModule<RallyRushModule>("RallyRush")
                .SetBetting(role, theme, betArray);

            return ResponseUtil.Success;
        }

        /// <summary>
        /// Settles a TohnoTower floor. It reads win state, theme id, floor number and a client bit
        /// mask "B". It rejects unknown or locked floors, then gets a battle record, either the
        /// stored one when isJump is set or a fresh query. It refuses a result that disagrees with
        /// that record. On a win, it merges up to three star bits and grants one bonus for each
        /// newly earned star.
        /// </summary>
        public static async ETTask<DData> ReceiveTohnoTower(this ThemeComponent self, Role role, DData args)
        {
            var isWin = args.QueryBoolean("isWin");
            var id = args.QueryInt("id");
            var no = args.QueryInt("no");
            var critFlag = args.QueryInt("B");
            const BattleType type = BattleType.TohnoTower;
            var theme = role.GetTheme<ThemeTohnoTower>(id);
            var config = theme.GetConfig(no);
            if (config == null)
            {
                return role.Player.CommonError(type, "Data_Error");
            }

            if (!theme.CheckTohnoTowerUnlock(no))
            {
                return role.Player.CommonError(type, "Activity_Locked");
            }

            DData battle = null;
            if (args.QueryBoolean("isJump"))
            {
                battle = role.Player.GetBattleDb(type);
            }

            //设置了跳过,并且传过来的客户端存在战报,读取battle,
            if (battle == null)
            {
                // A query result that is not null and reports an error is passed straight back to
                // the client.
                battle = await BattleHelper.QueryBattleAuto(type, role.Player, args);
                if (battle != null && !ErrType.IsSuccess(battle))
                {
                    return role.Player.CommonError(type, battle);
                }
            }

            //验证战斗结果
            if (battle != null && battle.QueryBoolean("iswin") != isWin)
            {
                return role.Player.CommonError(type, "Battle_NotMatch");
            }

            // Clears the pending battle on both win and loss, before any rewards are granted.
            role.Player.RemoveBattle(type);
            var dd = new DData();
            if (isWin)
            {
                // Decremented on every win, whether or not new stars are earned.
                --theme.ProgValue2;
                var crit = theme.GetTohnoTowerFlagValue(no);
                var critCount = BitsHelper.GetBitsCount(crit);
                var newCrit = 0;

                // ORs bits 0..2 of the stored and client masks, and ignores higher bits. Example:
                // stored 0b001 and client 0b110 give 0b111.
                for (var flag = 0; flag < 3; ++flag)
                {
                    BitsHelper.SetBit(ref newCrit, flag,
                        BitsHelper.CheckBit(crit, flag) | BitsHelper.CheckBit(critFlag, flag));
                }

                var newCritCount = BitsHelper.GetBitsCount(newCrit);
                // A floor with all three stars grants nothing more.
                if (critCount != 3)
                {
                    var list = config.GetBonusInfos();
                    var changed = false;
                    // Grants list entries from the old star count up to the new one. Example:
                    // going from 1 star to 3 pays list[1] and list[2]. Indexes past the end of the
                    // list are skipped.
                    for (var i = critCount; i < newCritCount; ++i)
                    {
                        if (list.Count > i)
                        {
                            role.Player.GiveBonus(list[i].Type, list[i].ClassId, list[i].Amount, "远野之战");
                            changed = true;
                        }
                    }

                    // The new mask is saved only when at least one bonus was paid, so stars
                    // without a matching list entry are not recorded.
                    if (changed)
                    {
                        var bonus = role.Player.Role.ExportBonus();
                        dd.Set("bonus", bonus);
                        theme.SetTohnoTowerFlagValue(no, newCrit);
                    }
                }
            }

            dd.Set("isWin", isWin);
            return dd;
        }

        #region activity wish draw

        /// <summary>
        /// Validates a wish draw of 1 or 10. Any other count returns string.Empty. Both the hero
        /// config and the prop pool must exist for the current ProgValue, and the hero bag must
        /// have room.
        /// </summary>
        public static string CheckWishDraw(this ThemeComponent self, Role role, ThemeWishDraw theme, int times)
        {
            if (theme == null || theme.IsExpired())
            {
                return "Activity_Over";
            }

            switch (times)
            {
                case 1:
                case 10:
                    if (!WishDrawHeroConfigCategory.Instance.Exists(theme.ID, theme.ProgValue))
                    {
                        return "Data_Error";
                    }

                    if (WishDrawPropConfigCategory.Instance.GetPool(theme.ID, theme.ProgValue) == null)
                    {
                        return "Data_Error";
                    }

                    if (role.UnitContainer.GetHerosCount() >= role.GetHeroBagLimit())
                    {
                        return "Unit_HeroBagFull";
                    }

                    // A single draw while FreeDraw is false skips the cost checks below.
                    if (times == 1 && !theme.FreeDraw)
                    {
                        break;
                    }

                    var config = theme.GetConfig();
                    var itemResult = role.CheckCostX(config.GetItem(), times);
                    // If the item cost can't be paid, diamonds are accepted at times * 270, for
                    // example 2700 for ten draws. This only applies while times does not exceed
                    // GetLeftDrawTimes; otherwise the item error is returned.
                    if (itemResult != null)
                    {
                        if (times > theme.GetLeftDrawTimes())
                        {
                            return itemResult;
                        }

                        var diamondCount = times * 270;
                        if (!role.CheckDiamond(diamondCount))
                        {
                            return "NotEnough_Diamond";
                        }
                    }

                    break;
                default:
                    return string.Empty;
            }

            return null;
        }

        /// <summary>
        /// Checks, in order: theme active, reward entry exists for this count, config ThemeId equal
        /// to 47, not already claimed, and count reached.
        /// </summary>
        public static string CheckGetWishDrawTimesReward(this ThemeComponent self, Role role, Theme theme, int times)
        {
            if (theme == null || theme.IsExpired())
            {
                return "Activity_Over";
            }

            if (!WishDrawTimesConfigCategory.Instance.Exists(theme.ID, times))
            {
                return "Data_Error";
            }

            if (theme.GetConfig().ThemeId != 47)
            {
                return "Data_Error";
            }

            if (theme.IsBonused(times))
            {
                return "Activity_Bonused";
            }

            if (!theme.IsFinish(times))
            {
                return "Activity_NotFinish";
            }

            return null;
        }

        #endregion

        #region activity display

        /// <summary>
        /// Validates a display chapter battle. An unknown cond or a chapter still inside its unlock
        /// delay returns string.Empty rather than an error key.
        /// </summary>
        public static string CheckDisplayBattle(this ThemeComponent self, Role role, ThemeDisplay theme, int cond)
        {
            if (theme == null || theme.IsExpired())
            {
                return "Activity_Over";
            }

            var chapterCategory = theme.GetConfig().GetCategory2<ThemeChapterConfigCategory>();
            var config = chapterCategory.GetConfig(cond);
            if (config == null)
            {
                return string.Empty;
            }

            // A finished chapter may be replayed only if its config allows repeats.
            if (ThemeDisplay.FinishFlag.Check(theme, cond) && !config.Repeat)
            {
                return "Activity_NoRepeatChapter";
            }

            // The chapter opens at StartTime + diff. A diff of 0 or less means it is open from the
            // start.
            var diff = chapterCategory.GetUnlockDelay(config.Chapter);
            if (diff > 0 && DateMgr.Game.Now < theme.StartTime + diff)
            {
                return string.Empty;
            }

            return null;
        }

        public static string CheckGetDisplayReward(this ThemeComponent self, Role role, Theme theme, int no)
        {
            if (theme == null || theme.IsExpired())
            {
                return "Activity_Over";
            }

            if (!theme.HasBonus(no))
            {
                return "Data_Error";
            }

            return null;
        }

        #endregion

        #region emperor of fashion

        /// <summary>
        /// Pays bonusId through the handler once every number from minNo to maxNo, in steps of
        /// step, is bonused. The current no counts as done even before it is marked. Example: min
        /// 1, max 5, step 2 and no 3 check only 1 and 5. A bonusId of 0 or less turns this off.
        /// </summary>
        private static void TryDoFullBonus(Role role, Theme theme, IThemeHandler handler,
            (int bonusId, int minNo, int maxNo, int step) value,
            int no)
        {
            if (value.bonusId <= 0)
            {
                return;
            }

            var result = true;
            for (var number = value.minNo; number <= value.maxNo; number += value.step)
            {
                if (number != no && !theme.IsBonused(number))
                {
                    result = false;
                    break;
                }
            }

            if (result)
            {
                handler.DoBonus(role, value.bonusId);
            }
        }

        /// <summary>
        /// Index must fall in [0, MaxLoops), and the role must not have joined the theme yet.
        /// </summary>
        public static string CheckSetFavorPass(this ThemeComponent self, Theme theme, int index)
        {
            if (theme == null || theme.IsExpired())
            {
                return "Activity_Over";
            }

            if (index < 0 ||
                index >= theme.GetCategory().MaxLoops)
            {
                return "Data_Error";
            }

            if (!theme.DidNotJoin())
            {
                return "Theme_Favor_Pass_Bonused";
            }

            return null;
        }

        /// <summary>
        /// Same rules and error keys as CheckSetFavorPass.
        /// </summary>
        public static string CheckSetFavorHeroGrade(this ThemeComponent self, Theme theme, int index)
        {
            if (theme == null || theme.IsExpired())
            {
                return "Activity_Over";
            }

            if (index < 0 ||
                index >= theme.GetCategory().MaxLoops)
            {
                return "Data_Error";
            }

            if (!theme.DidNotJoin())
            {
                return "Theme_Favor_Pass_Bonused";
            }

            return null;
        }

        #endregion

        #region red packet

        public static string CheckRedPacketSend(this ThemeComponent self, Role role, Theme theme, int packetId,
            int rangeId)
        {
            if (theme == null || theme.IsExpired())
            {
                return "Activity_Over";
            }

            // Range 3 needs a legion. When the role has one, the when-guard fails and execution
            // reaches default, so every accepted send must still be able to pay one packetId item.
            switch (rangeId)
            {
                case 3 when string.IsNullOrEmpty(role.Legion.Guid):
                    return "Legion_NotJoin";
                default:
                    if (!role.CheckCost(packetId, 1))
                    {
                        return "NotEnough_Item";
                    }

                    break;
            }

            return null;
        }

        public static string CheckRedPacketReward(this ThemeComponent self, Role role, Theme theme)
        {
            if (theme == null || theme.IsExpired())
            {
                return "Activity_Over";
            }

            // Caps claims at 10 per day; the tenth claim is the last accepted.
            if (role.Daily.RedPacketDailyTimes >= 10)
            {
                return "Data_Error";
            }

            return null;
        }

        #endregion

        #region royal cup boss

        public static string CheckThemeBossStart(this ThemeComponent self, ThemeBoss theme, bool isSweep)
        {
            if (theme == null || theme.IsExpired())
            {
                return "Activity_Over";
            }

            // Remaining attempts are maxTimes - BattleUse; zero or fewer blocks the start.
            var maxTimes = theme.GetMaxTimes();
            var used = theme.BattleUse;
            if ((maxTimes - used) <= 0)
            {
                return "Daily_Boss_Challenged";
            }

            // Sweeping needs at least one recorded BossStep.
            if (isSweep && theme.BossStep <= 0)
            {
                return "Daily_Boss_CantSweep";
            }

            return null;
        }

        #endregion

        #region void clash

        /// <summary>
        /// Returns (score, level, lastWave, autoScoreMark). bossIndex is 1-based, as used for the
        /// Recommend, Failure and AutoLevel arrays. The level comes from the stored progress at
        /// index. On a first attempt with no score, the boss's recommendation replaces it when
        /// higher. Otherwise a positive noLimitLevel replaces it.
        /// </summary>
        private static async ETTask<(int, int, int, bool)> SettleVoidClash(VoidClashBattle theme, int index, int bossIndex,
            int noLimitLevel, bool isWin, ThemeComponent self, Role role, long rankDate, int id, DData logDb)
        {
            var (level, wave) = theme.GetVoidClashNewLevel(index);
            var suggestLevel = 0;
            if (level == 1 && wave == 0 && theme.GetVoidClashNewScore(index) == 0 &&
                theme.Recommend[bossIndex - 1] > level)
            {
                suggestLevel = theme.Recommend[bossIndex - 1];
            }

            if (suggestLevel > 0)
            {
                level = suggestLevel;
            } else if (noLimitLevel > 0)
            {
                level = noLimitLevel;
            }

            var scoreBasic = 15000;
            var score = 0;
            var lastWave = 0;
            var autoScoreMark = false;
            if (isWin)
            {
                // A win counts as clearing all 5 waves and scores level * 15000, for example 60000
                // at level 4.
                theme.AddVoidClashNewLevel(index, 5, level);
                score = level * scoreBasic;
                // In no-limit mode only, a win halves an auto level below 50, for example 30 to
                // 15.
                if (suggestLevel <= 0 && noLimitLevel > 0)
                {
                    var al = theme.GetVoidClashAutoLevel(bossIndex);
                    if (al < 50)
                    {
                        al /= 2;
                        theme.AutoLevel[bossIndex - 1] = al;
                        // Assigns the array back to the property so its setter runs with the
                        // changed contents.
                        theme.AutoLevel = theme.AutoLevel;
                    }
                }
                // Rank and zone updates happen only when SetVoidClashNewScore returns true.
                if (theme.SetVoidClashNewScore(index, score))
                {
                    await self.TryInsertRankAsync(role, theme, theme.GetVoidClashMaxScore(), rankDate);
                    await Api.Zone.SendZone(theme.StartTime, ZoneThemeCommands.Z_VOIDCLASH_SCORE,
                        new DData("guid", role.Guid, "v", theme.GetVoidClashMaxScore(), "id", id));
                }

                lastWave = 5;
            }
            else
            {
                autoScoreMark = true;
                var fillArray = logDb.QueryData("fill");
                var eTeamArray = fillArray?.QueryData("eteamcacheEnd");
                // Without fill data, the loss is treated as reaching wave 1.
                lastWave = fillArray?.QueryInt("overwave") ?? 1;
                var pass = noLimitLevel > 0 ? 0 : wave;
                score = 0;
                if (eTeamArray != null)
                {
                    int deadCount = 0;
                    Fix64 deadRate = 0;
                    int i = 0;
                    // The first entry is skipped. Among entries with MaxHp above 0, the HpP values
                    // are averaged.
                    foreach (var sub in eTeamArray.Values.Cast<DData>())
                    {
                        ++i;
                        if (sub.QueryInt("MaxHp") > 0 && i > 1)
                        {
                            ++deadCount;
                            deadRate += sub.QueryFix64("HpP");
                        }
                    }

                    // With no counted entries the average is 1, so the partial score is 0.
                    // Example: an average of 0.25 gives 1000 * 0.75 = 750.
                    deadRate = deadCount > 0 ? deadRate / deadCount : 1;
                    var realRate = 1000 * (1 - deadRate);
                    score = realRate.int_value;
                    // Keeps the partial score of a loss below the 1000 of a full wave.
                    if (deadRate < 1 && score == 1000)
                    {
                        score = 999;
                    }
                }

                if (suggestLevel > 0)
                {
                    // Example: suggestLevel 3, lastWave 2 and partial 750 give 30000 + 1000 + 750
                    // = 31750. In this mode the score is not saved.
                    score = (suggestLevel - 1) * scoreBasic + (lastWave - 1) * 1000 + score;
                    theme.Failure[bossIndex - 1] += 1;
                    theme.Failure = theme.Failure;
                    var times = theme.Failure[bossIndex - 1];
                    // After 10 failures the recommendation is cleared. Otherwise it drops by 10%
                    // per failure from the level just used, for example 20 with 3 failures gives
                    // 14.
                    if (times >= 10)
                    {
                        theme.Recommend[bossIndex - 1] = 0;
                        theme.Recommend = theme.Recommend;
                    }
                    else
                    {
                        var ml = (int)(suggestLevel * (1 - times * 0.1f));
                        if (ml <= 0)
                        {
                            theme.Recommend[bossIndex - 1] = 0;
                        }
                        else
                        {
                            theme.Recommend[bossIndex - 1] = ml;
                        }

                        theme.Recommend = theme.Recommend;
                    }
                }
                else if (noLimitLevel > 0)
                {
                    // Example: noLimitLevel 2, lastWave 3 and partial 400 give 15000 + 2000 + 400
                    // = 17400.
                    score = (noLimitLevel - 1) * scoreBasic + (lastWave - 1) * 1000 + score;
                    var al = theme.GetVoidClashAutoLevel(bossIndex) / 2;
                    theme.AutoLevel[bossIndex - 1] = al;
                    theme.AutoLevel = theme.AutoLevel;
                    // autoScoreMark is cleared only while the halved auto level stays above 1. For
                    // example 9 becomes 4 and clears it, while 3 becomes 1 and keeps it.
                    if (al > 1)
                    {
                        autoScoreMark = false;
                    }
                }
                else
                {
                    // The attempt ended on the stored wave, so the result is saved only if it
                    // beats the old score. Example: level 2, pass 3 and partial 500 give 18500.
                    if (lastWave - 1 == pass)
                    {
                        var scoreBasic2 = (level - 1) * scoreBasic + pass * 1000;
                        var oldScore = theme.GetVoidClashNewScore(index);
                        if (scoreBasic2 + score > oldScore &&
                            theme.SetVoidClashNewScore(index, scoreBasic2 + score))
                        {
                            await self.TryInsertRankAsync(role, theme,
                                theme.GetVoidClashMaxScore(), rankDate);
                            await Api.Zone.SendZone(theme.StartTime, ZoneThemeCommands.Z_VOIDCLASH_SCORE,
                                new DData("guid", role.Guid, "v", theme.GetVoidClashMaxScore(), "id", id));
                        }

                        score = scoreBasic2 + score;
                    }
                    else
                    {
                        // Reaching past the stored wave records the new wave and always tries to
                        // save the score. Falling short computes a score without saving anything.
                        if (lastWave - 1 > pass)
                        {
                            theme.AddVoidClashNewLevel(index, lastWave - 1, level);
                            var scoreBasic2 = (level - 1) * scoreBasic + (lastWave - 1) * 1000;
                            if (theme.SetVoidClashNewScore(index, scoreBasic2 + score))
                            {
                                await self.TryInsertRankAsync(role, theme,
                                    theme.GetVoidClashMaxScore(), rankDate);
                                await Api.Zone.SendZone(theme.StartTime, ZoneThemeCommands.Z_VOIDCLASH_SCORE,
                                    new DData("guid", role.Guid, "v", theme.GetVoidClashMaxScore(), "id", id));
                            }

                            score = scoreBasic2 + score;
                        }
                        else
                        {
                            score = (level - 1) * scoreBasic + (lastWave - 1) * 1000 + score;
                        }
                    }
                }
            }

            return (score, level, lastWave, autoScoreMark);
        }

        #endregion

        #endregion
    }
}
