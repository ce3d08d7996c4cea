/*
 * Server-side client command handlers for four themed events: a prize wheel draw, a timed question
 * quiz, a three-lane battle event with shop, task rewards, lane reset and auto-run, and a
 * returning-player reward set. Each handler reads its arguments from the request DData, looks up
 * the role's theme by id, and returns a CommonError key when a check fails. Otherwise it changes
 * the theme's counters, takes costs, grants bonuses through the role and returns a DData response.
 * The battle handlers share per-player battle state on role.Player: the start command stores a
 * seed and start data, the jump command checks that seed, and the over and auto commands settle
 * the battle and remove it.
 */
using ETModel;
using System;
using System.Collections.Generic;

namespace ETHotfix
{
    public static partial class ThemeComponentSystem
    {
        #region Api.Client
        #region 转盘活动
        /// <summary>
        /// 转盘活动-抽奖
        /// </summary>
        public static async ETTask<DData> CMD_THEME_WHEEL_DRAW(this ThemeComponent self, Role role, DData args)
        {
            // The id picks which wheel theme instance on the role is used, and num is how many
            // draws to run in this one request.
            int id = args.QueryInt("id");
            ThemeWheel theme = role.GetTheme<ThemeWheel>(id);
            int drawTimes = args.QueryInt("num");
            // 各种检查
            string msg = CheckThemeWheelDraw(self, role, theme, drawTimes);
            // A non-null message from the check is returned as the error key before any item is
            // spent or any draw happens.
            if (msg != null)
            {
                return ResponseUtil.CommonError(msg);
            }
            // 抽奖
            DData result = DoThemeWheelDraw(self, role, theme, drawTimes);
            // Every internal failure inside DoThemeWheelDraw comes back as null, and this maps all
            // of them to the same Data_Error key.
            if (result == null)
            {
                return ResponseUtil.CommonError("Data_Error");
            }
            return result;
        }

        /// <summary>
        /// 抽奖
        /// </summary>
        private static DData DoThemeWheelDraw(this ThemeComponent self, Role role, ThemeWheel theme, int times)
        {
            // Items are taken once for all draws, and then one draw runs per pass of the loop.
            // Each draw is granted, recorded in the two arrays and folded into the luck and
            // big-reward counters. The result carries the exported bonus plus one card id and one
            // class id per draw.
            ThemesConfig themeConfig = theme.GetConfig();
            ThemeWheelDrawConfig selectedRewardConfig = theme.GetSelectedRewardConfig();
            ThemeConfig selectedWheelConfig = theme.GetSelectedWheelConfig();
            ThemeWheelDrawConfigCategory poolCategory = theme.GetWheelDrawConfigCategory();
            // All three configs must exist; a missing one returns null before anything is spent.
            if (selectedRewardConfig == null || selectedWheelConfig == null || poolCategory == null)
            {
                return null;
            }
            // The selected reward's group must hold at least one normal reward, so an empty pool
            // stops here, also before the cost is taken.
            if (poolCategory.GetNormalRewards(selectedRewardConfig.Group, 0).Count <= 0)
            {
                return null;
            }
            // 消耗
            role.CostItem(themeConfig.GetItem(), times, themeConfig.Name);
            // 抽奖
            int[] cardsIds = new int[times];
            // Both arrays are sized by times and slot i is written on pass i, so cards[i] and
            // keys[i] describe the same draw. For example, with times = 3 each array ends with
            // three entries.
            int[] keysClassIds = new int[times];
            // The selected reward config is fetched again on every pass instead of reusing the one
            // checked above, so later passes use whatever the theme reports at that moment.
            for (int i = 0; i < times; i++)
            {
                // 随机抽
                ThemeWheelDrawConfig selectedRewardConfig2 = theme.GetSelectedRewardConfig();
                if (selectedRewardConfig2 == null)
                {
                    return null;
                }
                int rewardType = selectedRewardConfig2.Type;
                int rewardCond = selectedWheelConfig.Cond;
                // Luck is kept per reward type and passed by ref, so DrawThemeWheel can change it.
                // The value stored back depends on whether this draw counts as a big reward.
                int wheelLuck = theme.GetWheelLuck(rewardType);
                // The draw is opened only when the previous big-reward hit did not leave
                // LastNotTriggeredGuarantee set.
                bool drawOpen = theme.LastNotTriggeredGuarantee == false;
                // The draw gets the pool, the selected reward, the wheel's Cond, the luck, whether
                // the big reward is limited for this reward id, and the shared random source. It
                // reports through bigRewardGuaranteeCnt whether the guarantee played a part.
                ThemeWheelDrawConfig drawResult = DrawHelper.DrawThemeWheel(poolCategory, selectedRewardConfig2, rewardCond,
                    ref wheelLuck, theme.IsBigRewardLimited(selectedRewardConfig2.Id), out bool bigRewardGuaranteeCnt, RandomX.I, drawOpen);
                if (drawResult == null)
                {
                    return null;
                }
                // 发放
                role.GiveBonus(drawResult.ClassId, drawResult.Amount, themeConfig.Name);
                // The card shown to the client is the pool entry at the drawn Index in the same
                // group, or the drawn config itself when the pool has none there. The keys array
                // always records the ClassId that was actually granted.
                ThemeWheelDrawConfig resultSelected = poolCategory.GetPoolReward(selectedRewardConfig2.Group, drawResult.Index, 0);
                ThemeWheelDrawConfig resultShow = resultSelected ?? drawResult;
                cardsIds[i] = resultShow.Id;
                keysClassIds[i] = drawResult.ClassId;
                // 状态变更
                theme.TotalDrawTimes += 1;
                // A hit counts only when the drawn reward is a big reward and its Index equals the
                // selected reward's Index. A big reward at any other index falls to the else
                // branch and keeps its luck.
                if (drawResult.IsBigReward && drawResult.Index == selectedRewardConfig2.Index)
                {
                    theme.TotalBigRewardTimes += 1;
                    theme.AddBigRewardTimes(selectedRewardConfig2.Id, 1);
                    // On a hit, luck for this type goes back to 0. The guarantee flag is set from
                    // the draw's out value, and it decides drawOpen on the next pass.
                    theme.SetWheelLuck(rewardType, 0);
                    theme.LastNotTriggeredGuarantee = !bigRewardGuaranteeCnt;
                    // 发大奖世界广播
                    Api.Horn.SendZone(HornType.ThemeWheelDraw, new object[] { role.Name, themeConfig.Id,
                        drawResult.ClassId, drawResult.Amount });
                }
                else
                {
                    // On a miss, the luck value is stored exactly as DrawThemeWheel left it in the
                    // ref argument.
                    theme.SetWheelLuck(rewardType, wheelLuck);
                }
            }
            // The response bundles the role's exported bonus with cards, which holds shown config
            // ids, and keys, which holds granted class ids, matched by draw order.
            DData result = new DData("bonus", role.ExportBonus());
            result.Set("cards", cardsIds);
            result.Set("keys", keysClassIds);
            return result;
        }
        #endregion

        #region 情人节活动
        /// <summary>
        /// 情人节活动-开始
        /// </summary>
        public static async ETTask<DData> CMD_VALENTINE_QUESTION_START(this ThemeComponent self, Role role, DData args)
        {
            ValentineQuestion theme = role.GetTheme<ValentineQuestion>(args.QueryInt("id"));
            // 各种检查
            string msg = CheckValentineQuestionStart(self, role, theme);
            if (msg != null)
            {
                return ResponseUtil.CommonError(msg);
            }
            // 增加次数
            theme.JoinTimes += 1;
            // 主动结算一次
            theme.TryBalance(true);
            // The order is fixed: the join count grows first, then the forced TryBalance(true)
            // runs, and GenerateAll is called last.
            theme.GenerateAll();
            return ResponseUtil.Success;
        }

        /// <summary>
        /// 情人节活动-回答问题
        /// </summary>
        public static async ETTask<DData> CMD_VALENTINE_QUESTION_VERIFY(this ThemeComponent self, Role role, DData args)
        {
            ValentineQuestion theme = role.GetTheme<ValentineQuestion>(args.QueryInt("id"));
            int clientAnswer = args.QueryInt("p1");
            // The check is run against the current QuestionIndex, which is the question being
            // answered now.
            string msg = CheckValentineQuestionVerify(self, role, theme, theme.QuestionIndex);
            if (msg != null)
            {
                return ResponseUtil.CommonError(msg);
            }
            // 获取题目id
            int idValue = theme.GetQuestionValue(theme.QuestionIndex);
            // 获取题目
            ThemeQuestionPoolConfig config = ThemeQuestionPoolConfigCategory.Instance.GetConfig(theme.ID, idValue);
            // 设置题目完成
            theme.SetQuestionFinish(theme.QuestionIndex);
            // 判断服务器答案与客户端回答是否一致
            bool isRight = theme.GetRandomList(clientAnswer) == config.Answer;
            // 获取服务器对应问题的选项
            int serverAnswer = 0;
            // Options 1 to 4 go through GetRandomList to find which shown option holds the right
            // answer. If none matches, serverAnswer stays 0. For example, if GetRandomList(3)
            // equals config.Answer, serverAnswer is 3 and a client answer of 3 is right.
            for (int i = 1; i <= 4; i++)
            {
                if (theme.GetRandomList(i) == config.Answer)
                {
                    serverAnswer = i;
                    break;
                }
            }
            if (isRight)
            {
                // OverTime and the game clock are compared in the same units, seconds, so their
                // difference is the time left on the question.
                int serverTime = DateMgr.Game.Now;
                // 计算倒计时
                int usedTime = 10 - ((int)theme.OverTime - serverTime);
                // Answering with more than 10 seconds left would make usedTime negative; clamping
                // to 0 caps the score at 15.
                usedTime = Math.Max(0, usedTime);
                // The ternary binds as "index > 10 ? 5 : (15 - usedTime)", so from question 11 on
                // a right answer scores a flat 5 and the countdown only matters for the first ten.
                // For example, with 7 seconds left on OverTime, usedTime is 10 - 7 = 3 and the
                // answer scores 12; with 10 or more seconds left, usedTime clamps to 0 and it
                // scores 15.
                int addScore = theme.QuestionIndex > 10 ? 5 : 15 - usedTime;

                // A right answer adds the same amount to all three running totals: the current
                // Score, the DailyScore and the TotalScore.
                theme.Score += addScore;
                theme.DailyScore += addScore;
                theme.TotalScore += addScore;
            }
            else if (!isRight && theme.QuestionIndex <= 10)
            {
                // 答错题目（5-50分）
                int wrongScore = 5;
                // A wrong answer within the first ten questions still adds a flat 5 to all three
                // totals. From question eleven on, a wrong answer adds nothing.
                theme.Score += wrongScore;
                theme.DailyScore += wrongScore;
                theme.TotalScore += wrongScore;
            }
            DData result = new();
            // A right answer, or any answer within the first ten questions, may go on if
            // TryContinue allows it, using the pool's max index for this theme. Otherwise the
            // round is settled. A wrong answer after question ten goes straight to settlement.
            if (isRight || theme.QuestionIndex <= 10)
            {
                if (theme.TryContinue(theme.QuestionIndex,
                    ThemeQuestionPoolConfigCategory.Instance.GetMaxIndex(theme.ID)))
                {
                    result.Set("continue", true);
                }
                else if (theme.TryBalance(false))
                {
                    // Finish and bonus are set only when TryBalance returns true. If neither
                    // continuing nor settling succeeds, the response carries only p1 and p2.
                    result.Set("finish", true);
                    result.Set("bonus", role.ExportBonus());
                }
            }
            else
            {
                // 设置活动结算
                if (theme.TryBalance(false))
                {
                    result.Set("finish", true);
                    result.Set("bonus", role.ExportBonus());
                }
            }
            // p1 tells the client whether it was right, and p2 gives the option number that held
            // the right answer, or 0 when none matched.
            result.Set("p1", isRight);
            result.Set("p2", serverAnswer);
            // The index moves forward only after scoring and TryContinue have used it, so both saw
            // the question just answered. It moves forward on every successful call, whatever the
            // outcome.
            theme.QuestionIndex += 1;
            return result;
        }

        /// <summary>
        /// 情人节活动-强制结束（由客户端触发，弥补意外掉线）
        /// </summary>
        public static async ETTask<DData> CMD_VALENTINE_QUESTION_BALANCE(this ThemeComponent self, Role role, DData args)
        {
            ValentineQuestion theme = role.GetTheme<ValentineQuestion>(args.QueryInt("id"));
            // This client-triggered settlement runs the same TryBalance(false) path as the verify
            // command, after its own checks.
            string msg = CheckValentineQuestionBalance(self, role, theme);
            if (msg != null)
            {
                return ResponseUtil.CommonError(msg);
            }
            // When TryBalance returns false, the response is an empty DData and not an error.
            DData result = new();
            // 设置活动结算
            if (theme.TryBalance(false))
            {
                result.Set("finish", true);
                result.Set("bonus", role.ExportBonus());
            }
            return result;
        }

        /// <summary>
        /// 情人节活动-购买题目（答题失败后）
        /// </summary>
        public static async ETTask<DData> CMD_VALENTINE_QUESTION_BUY_TIMES(this ThemeComponent self, Role role, DData args)
        {
            ValentineQuestion theme = role.GetTheme<ValentineQuestion>(args.QueryInt("id"));
            // The checks below get num as requested; the cost and the added times both scale with
            // it.
            int num = args.QueryInt("num");
            // 各种检查
            string msg = CheckValentineQuestionBuy(self, role, theme, num);
            if (msg != null)
            {
                return ResponseUtil.CommonError(msg);
            }
            ThemesConfig themeConfig = theme.GetConfig();
            // 消耗BV
            int costNum = num * 50;
            // Each bought time costs 50, so num = 3 takes 150. The cost is taken before BuyTimes
            // grows.
            role.UseDiamond(costNum, themeConfig.Name);
            // 增加次数
            theme.BuyTimes += num;
            return ResponseUtil.Success;
        }
        #endregion

        #region 魔渊鏖战活动
        /// <summary>
        /// The lane index 1 to 3 is mapped to a team type, and the battle is registered under a
        /// fresh seed. The lane's chapter and level are stored in BattleStarts so that the jump
        /// command can reuse them. The client gets only the seed and must send it back.
        /// </summary>
        public static async ETTask<DData> CMD_VOIDCLASH_START_BATTLE(this ThemeComponent self, Role role, DData args)
        {
            int id = args.QueryInt("id");
            VoidClashBattle theme = role.GetTheme<VoidClashBattle>(id);
            // Every battle command here repeats the same gate: the role's theme must exist and be
            // open, the rank handler must exist, and its IsBattle flag must be set.
            if (theme == null || !theme.IsOpening())
                return ResponseUtil.CommonError("Activity_Over");

            IThemeRankHandler themeHandler = self.GetRankHandler(id);
            if (themeHandler == null)
                return ResponseUtil.CommonError("Data_Error");
            Theme_VoidClashBattle theme_VoidClash = themeHandler as Theme_VoidClashBattle;
            if (!theme_VoidClash.IsBattle)
                return ResponseUtil.CommonError("Activity_Over");

            int index = args.QueryInt("index");
            // Only lanes 1, 2 and 3 are accepted, and any other value is rejected before a battle
            // is registered.
            if (index != 1 && index != 2 && index != 3)
                return ResponseUtil.CommonError("Data_Error");

            long seed = IdGenerater.GenerateId();
            DData bonus = new DData("seed", seed);
            TeamType teamType = TeamType.VoidClash1;
            switch (index)
            {
                case 1:
                    teamType = TeamType.VoidClash1;
                    break;
                case 2:
                    teamType = TeamType.VoidClash2;
                    break;
                case 3:
                    teamType = TeamType.VoidClash3;
                    break;
            }
            role.Player.AddBattle(BattleType.VoidClash, seed, teamType, true);
            // The lane's chapter and level, as the settlement sends them, for a skip (1421).
            int bossIndex = (theme_VoidClash.Stage - 1) * 3 + index;
            // For example, stage 2 and lane 3 give bossIndex (2 - 1) * 3 + 3 = 6 and chapter
            // 380000 + 5 * 1000 = 385000. This is the same value the switch in the over command
            // gives for boss 6.
            role.Player.BattleStarts[BattleType.VoidClash].Set("chapter", 380000 + (bossIndex - 1) * 1000);
            // Only the first item of the stage-and-lane level pair is stored as lv.
            role.Player.BattleStarts[BattleType.VoidClash].Set("lv", theme.GetVoidClashNewBattleLevel(theme_VoidClash.Stage, index).Item1);
            return bonus;
        }
        public static async ETTask<DData> CMD_VOIDCLASH_BATTLE_JUMP(this ThemeComponent self, Role role, DData args)
        {
            int id = args.QueryInt("id");
            VoidClashBattle theme = role.GetTheme<VoidClashBattle>(id);
            if (theme == null || !theme.IsOpening())
                return ResponseUtil.CommonError("Activity_Over");

            IThemeRankHandler themeHandler = self.GetRankHandler(id);
            if (themeHandler == null)
                return ResponseUtil.CommonError("Data_Error");
            Theme_VoidClashBattle theme_VoidClash = themeHandler as Theme_VoidClashBattle;
            if (!theme_VoidClash.IsBattle)
                return ResponseUtil.CommonError("Activity_Over");

            long seed = args.QueryLong("seed");
            BattleType type = BattleType.VoidClash;
            long seed2 = role.Player.GetBattleSeed(type);
            // The seed sent by the client must equal the one stored when the battle was started,
            // or the jump is refused with Battle_NotMatch.
            if (seed != seed2)
                return ResponseUtil.CommonError("Battle_NotMatch");

            // Chapter and level are taken from the stored start data and not from the client. With
            // no start entry, both are sent as 0.
            DData start = role.Player.BattleStarts.GetValueOrDefault(type);
            args.Set("chapter", start?.QueryInt("chapter") ?? 0);
            args.Set("lv", start?.QueryInt("lv") ?? 0);
            DData response = new DData();
            // 开始跳战  同时把返回的内容赋值给response
            DData error = await BattleHelper.StartJumpBattle(type, role.Player, args, response);

            // 战斗不允许
            if (error != null)
                return error;
            // The battle stays registered here. The over command with isJump set later reads its
            // result through GetBattleDb.
            return response;
        }
        public static async ETTask<DData> CMD_VOIDCLASH_BATTLE_OVER(this ThemeComponent self, Role role, DData args)
        {
            int id = args.QueryInt("id");
            VoidClashBattle theme = role.GetTheme<VoidClashBattle>(id);
            if (theme == null || !theme.IsOpening())
                return ResponseUtil.CommonError("Activity_Over");

            IThemeRankHandler themeHandler = self.GetRankHandler(id);
            if (themeHandler == null)
                return ResponseUtil.CommonError("Data_Error");
            Theme_VoidClashBattle theme_VoidClash = themeHandler as Theme_VoidClashBattle;
            if (!theme_VoidClash.IsBattle)
                return ResponseUtil.CommonError("Activity_Over");

            bool isJump = args.QueryBoolean("isJump");
            // With isJump set, the result comes from the battle already stored on the player.
            // Otherwise db stays null and the battle is queried below.
            DData db = isJump ? role.Player.GetBattleDb(BattleType.VoidClash) : null;

            int index = args.QueryInt("index");
            if (index != 1 && index != 2 && index != 3)
                return ResponseUtil.CommonError("Data_Error");

            // 关卡等级
            (int, int) battleLevel = theme.GetVoidClashNewBattleLevel(theme_VoidClash.Stage, index);
            // bossIndex runs from 1 to 9 for stages 1 to 3 and lanes 1 to 3, and the switch gives
            // 380000 + (bossIndex - 1) * 1000. For example, bossIndex 4 gives 383000. Any stage
            // outside that range gives Data_Error.
            int bossIndex = (theme_VoidClash.Stage - 1) * 3 + index;
            int chapter = 0;
            switch (bossIndex)
            {
                case 1:
                    chapter = 380000;
                    break;
                case 2:
                    chapter = 381000;
                    break;
                case 3:
                    chapter = 382000;
                    break;
                case 4:
                    chapter = 383000;
                    break;
                case 5:
                    chapter = 384000;
                    break;
                case 6:
                    chapter = 385000;
                    break;
                case 7:
                    chapter = 386000;
                    break;
                case 8:
                    chapter = 387000;
                    break;
                case 9:
                    chapter = 388000;
                    break;
                default:
                    return ResponseUtil.CommonError("Data_Error");
            }
            // When there is no stored jump result, args are filled with the chapter, level, boss,
            // theme, lane and current seed. Then the battle is queried, and a non-success result
            // is returned as it is.
            if (db == null)
            {
                args.Add("chapter", chapter);
                args.Add("lv", battleLevel.Item1);
                args.Add("bossIndex", bossIndex);
                args.Add("Theme", id);
                args.Add("baseIndex", index);
                args.Add("seed", role.Player.GetBattleSeed(BattleType.VoidClash));
                db = await BattleHelper.QueryBattle(BattleType.VoidClash, role.Player, args);
                if (!ErrType.IsSuccess(db))
                    return db;
            }
            // The battle entry is removed before IsBattle is checked again. That check runs after
            // the awaits above, so the phase is tested once more before settling.
            role.Player.RemoveBattle(BattleType.VoidClash);
            if (!theme_VoidClash.IsBattle)
                return ResponseUtil.CommonError("Activity_Over");

            theme.JoinTimes += 1;
            theme.ProgValue += 1;
            // Each settled battle adds one to JoinTimes and ProgValue before the win flag from the
            // result is passed to VoidClashBattleOver.
            bool isWin = db.QueryBoolean("iswin");
            var winInfo = await self.VoidClashBattleOver(isWin, role, theme, index, theme_VoidClash.RankDate, id, db, bossIndex);

            DData retdb = new DData();
            // Only the first three items of the settlement tuple go back to the client, as ns, s
            // and w.
            retdb.Set("ns", winInfo.Item1);
            retdb.Set("s", winInfo.Item2);
            retdb.Set("w", winInfo.Item3);

            DData team = role.Player.GetBattleTeam(BattleType.VoidClash);
            // The team and battle version are sent only when the player has a team for this battle
            // and Define.CheckTeam is on.
            if (team != null && Define.CheckTeam)
            {
                retdb.Set("team", team);
                retdb.Set("sver", BattleMgr.FVersion);
            }
            return retdb;
        }
        public static async ETTask<DData> CMD_VOIDCLASH_SHOP(this ThemeComponent self, Role role, DData args)
        {
            int id = args.QueryInt("id");
            int no = args.QueryInt("no");
            int num = args.QueryInt("num");
            VoidClashBattle theme = role.GetTheme<VoidClashBattle>(id);
            if (theme == null || !theme.IsOpening())
                return ResponseUtil.CommonError("Activity_Over");
            IThemeRankHandler themeHandler = self.GetRankHandler(id);
            if (themeHandler == null)
                return ResponseUtil.CommonError("Data_Error");

            // The shop item is looked up by the client's no, and an unknown no is rejected before
            // any rank query.
            ThemeConfig config = theme.GetCategory().Get(no);
            if (config == null)
                return ResponseUtil.CommonError("Data_Error");
            int rank = 0;
            // Only items with a buy limit of 1 need the player's rank, and only after the battle
            // stage is over; otherwise rank stays 0.
            switch (config.QueryInt("BuyLimet"))
            {
                case 1:
                    if (VoidClashBattleState.IsOver(themeHandler.Stage))
                        rank = await Api.Rank.QueryIndexAsync(1997, theme.ID, role.Guid, theme.StartTime);
                    break;
            }
            // 重新刷出来才是安全的
            theme = role.GetTheme<VoidClashBattle>(id);
            if (theme == null || !theme.IsOpening())
                return ResponseUtil.CommonError("Activity_Over");
            themeHandler = self.GetRankHandler(id);
            if (themeHandler == null)
                return ResponseUtil.CommonError("Data_Error");
            // The shop check gets the rank, which is 0 when it was not queried, and returns an
            // error key or null.
            string msg = theme.VoidClashCheckShop(role, no, num, rank);
            if (msg != null)
                return ResponseUtil.CommonError(msg);
            // 进度查询
            if (!config.IsNoLimit())
                theme.AddProgress(no, num);
            // For num above 1, each cost and each bonus amount is multiplied by num. For example,
            // a cost of 20 bought three times takes 60. Otherwise the config amounts are used once
            // as they stand.
            if (num > 1)
            {
                int[] costItems = config.CostItems;
                int[] costNums = config.CostNums;
                // CostItems and CostNums are paired by position, so entry index1 of one goes with
                // entry index1 of the other.
                for (int index1 = 0; index1 < costItems.Length; ++index1)
                    role.Cost(costItems[index1], costNums[index1] * num, themeHandler.Name);
                foreach (BonusInfo info in config.GetBonusInfos())
                    role.GiveBonus(info.ClassId, info.Amount * num, themeHandler.Name);
            }
            else
            {
                role.Cost(config.CostItems, config.CostNums, themeHandler.Name);
                role.GiveBonus(config.GetBonusInfos(), themeHandler.Name);
            }
            await ETTask.CompletedTask;
            return ResponseUtil.Success;
        }
        public static async ETTask<DData> CMD_VOIDCLASH_REWORE(this ThemeComponent self, Role role, DData args)
        {
            int id = args.QueryInt("id");
            // The task id arrives under the key no.
            int taskId = args.QueryInt("no");
            VoidClashBattle theme = role.GetTheme<VoidClashBattle>(id);
            if (theme == null || !theme.IsOpening())
                return ResponseUtil.CommonError("Activity_Over");

            ThemeTaskConfig config = theme.GetTaskCategory().Get(taskId);
            if (config == null)
                return ResponseUtil.CommonError("Data_Error");
            // Group 0 tasks are always eligible, and any other group only when it equals the
            // theme's ShareProgValue.
            if (config.Group != 0 && config.Group != theme.ShareProgValue)
                return ResponseUtil.CommonError("Data_Error");
            // If the requested task was already rewarded, the whole call is refused.
            if (theme.IsTaskBonused(taskId))
                return ResponseUtil.CommonError("Activity_Bonused");

            // Every task in the requested task's group is scanned, not only the requested one, so
            // one call can grant several tasks. The call still returns Success when nothing was
            // granted.
            List<ThemeTaskConfig> list = theme.GetTaskCategory().GetTasks(config.Group);
            if (list != null)
            {
                foreach (ThemeTaskConfig themeTaskConfig in list)
                {
                    switch (themeTaskConfig.TaskId)
                    {
                        case 108:
                            // Task type 108 compares this task type's progress with the task's
                            // Cond.
                            if (theme.GetTaskProgValue(themeTaskConfig.TaskId) >= themeTaskConfig.Cond &&
                                !theme.IsTaskBonused(themeTaskConfig.Id))
                            {
                                // The task is marked as rewarded before its bonus is given.
                                theme.SetTaskBonused(themeTaskConfig.Id, true);
                                role.GiveBonus(themeTaskConfig.GetBonusInfos(), "魔渊鏖战", 0);
                            }
                            break;
                        case 109:
                            // Task type 109 compares the first item of the score progress with the
                            // condition GetVoidClashTaskCond derives for this task.
                            if (theme.GetScoreTaskProg().Item1 >= theme.GetVoidClashTaskCond(themeTaskConfig) &&
                                !theme.IsTaskBonused(themeTaskConfig.Id))
                            {
                                theme.SetTaskBonused(themeTaskConfig.Id, true);
                                role.GiveBonus(themeTaskConfig.GetBonusInfos(), "魔渊鏖战", 0);
                            }
                            break;
                    }
                }
            }
            await ETTask.CompletedTask;
            return ResponseUtil.Success;
        }
        public static async ETTask<DData> CMD_VOIDCLASH_LOOK_SCORE(this ThemeComponent self, Role role, DData args)
        {
            int id = args.QueryInt("id");
            VoidClashBattle theme = role.GetTheme<VoidClashBattle>(id);
            if (theme == null || !theme.IsOpening())
                return ResponseUtil.CommonError("Activity_Over");
            // The request is sent to the zone keyed by the theme's StartTime with the role's guid
            // and theme id, and the zone's reply is returned unchanged.
            return await Api.Zone.SendZone(theme.StartTime, ZoneThemeCommands.Z_VOIDCLASH_SHOW,
                new DData("guid", role.Guid, "id", id));
        }
        public static async ETTask<DData> CMD_VOIDCLASH_LOOK_RESET(this ThemeComponent self, Role role, DData args)
        {
            int id = args.QueryInt("id");
            VoidClashBattle theme = role.GetTheme<VoidClashBattle>(id);
            if (theme == null || !theme.IsOpening())
                return ResponseUtil.CommonError("Activity_Over");

            IThemeRankHandler themeHandler = self.GetRankHandler(id);
            if (themeHandler == null)
                return ResponseUtil.CommonError("Data_Error");
            Theme_VoidClashBattle theme_VoidClash = themeHandler as Theme_VoidClashBattle;
            if (!theme_VoidClash.IsBattle)
                return ResponseUtil.CommonError("Activity_Over");

            // The lane comes under the key i here, not index, and must still be 1, 2 or 3.
            int index = args.QueryInt("i");
            if (index != 1 && index != 2 && index != 3)
                return ResponseUtil.CommonError("Data_Error");

            // 结算历史最高分
            int max = theme.NewScore1 + theme.NewScore2 + theme.NewScore3;
            // The best total score is updated before the reset so the lane's score still counts.
            // For example, lane scores 120, 80 and 0 make 200, which replaces a lower MaxScore.
            if (theme.MaxScore < max)
                theme.MaxScore = max;
            // 结算历史最高等级
            max = theme.NewLevel1 + theme.NewLevel2 + theme.NewLevel3;
            // The best total level is updated the same way from the three lane levels.
            if (theme.MaxLevel < max)
                theme.MaxLevel = max;

            // 重置
            switch (index)
            {
                case 1:
                    theme.NewLevel1 = 100;
                    theme.NewScore1 = 0;
                    break;
                case 2:
                    theme.NewLevel2 = 100;
                    theme.NewScore2 = 0;
                    break;
                case 3:
                    theme.NewLevel3 = 100;
                    theme.NewScore3 = 0;
                    break;
            }
            // Here bossIndex is zero-based because it indexes the arrays directly. Stage 1 lane 1
            // gives 0, and stage 3 lane 3 gives 8.
            int bossIndex = (theme_VoidClash.Stage - 1) * 3 + index - 1;
            // The lane's recommended level is restored from RecommendEx, its failure count is
            // cleared, and its auto level is set to 50.
            theme.Recommend[bossIndex] = theme.RecommendEx[bossIndex];
            // Each array is assigned back to its own property right after its element changes, so
            // the property setter runs with the updated contents.
            theme.Recommend = theme.Recommend;
            theme.Failure[bossIndex] = 0;
            theme.Failure = theme.Failure;
            theme.AutoLevel[bossIndex] = 50;
            theme.AutoLevel = theme.AutoLevel;
            await ETTask.CompletedTask;
            return ResponseUtil.Success;
        }
        /// <summary>
        /// In one call, the lane's battle is registered, built as in the over command, run through
        /// StartJumpBattle and settled at once. Start, jump and over are folded into a single
        /// request.
        /// </summary>
        public static async ETTask<DData> CMD_VOIDCLASH_LOOK_AUTO(this ThemeComponent self, Role role, DData args)
        {
            int id = args.QueryInt("id");
            VoidClashBattle theme = role.GetTheme<VoidClashBattle>(id);
            if (theme == null || !theme.IsOpening())
                return ResponseUtil.CommonError("Activity_Over");
            IThemeRankHandler themeHandler = self.GetRankHandler(id);
            if (themeHandler == null)
                return ResponseUtil.CommonError("Data_Error");

            Theme_VoidClashBattle theme_VoidClash = themeHandler as Theme_VoidClashBattle;
            if (!theme_VoidClash.IsBattle)
                return ResponseUtil.CommonError("Activity_Over");

            bool isNoLimit = args.QueryBoolean("isNoLimit");
            int index = args.QueryInt("index");
            if (index != 1 && index != 2 && index != 3)
                return ResponseUtil.CommonError("Data_Error");

            long seed = IdGenerater.GenerateId();
            TeamType teamType = TeamType.VoidClash1;
            switch (index)
            {
                case 1:
                    teamType = TeamType.VoidClash1;
                    break;
                case 2:
                    teamType = TeamType.VoidClash2;
                    break;
                case 3:
                    teamType = TeamType.VoidClash3;
                    break;
            }
            // The battle is registered before the jump runs and is removed again if the jump
            // returns an error.
            role.Player.AddBattle(BattleType.VoidClash, seed, teamType, true);
            DData response = new();
            // 关卡等级
            int bossIndex = (theme_VoidClash.Stage - 1) * 3 + index;
            int chapter = 0;
            switch (bossIndex)
            {
                case 1:
                    chapter = 380000;
                    break;
                case 2:
                    chapter = 381000;
                    break;
                case 3:
                    chapter = 382000;
                    break;
                case 4:
                    chapter = 383000;
                    break;
                case 5:
                    chapter = 384000;
                    break;
                case 6:
                    chapter = 385000;
                    break;
                case 7:
                    chapter = 386000;
                    break;
                case 8:
                    chapter = 387000;
                    break;
                case 9:
                    chapter = 388000;
                    break;
                default:
                    return ResponseUtil.CommonError("Data_Error");
            }
            // 关卡等级
            (int, int) battleLevel = theme.GetVoidClashNewBattleLevel(theme_VoidClash.Stage, index);
            int noLimitLevel = 0;
            // 自动扫荡:判定最高阶段解锁
            if (isNoLimit)
            {
                (int, int) newLevel = theme.GetVoidClashNewLevel(index);
                int recommend = 0;
                // A recommended level is used only while the boss is untouched: still at level 1,
                // wave 0, with no score yet. In that case no auto-level bonus is applied.
                if (newLevel.Item1 == 1 && newLevel.Item2 == 0 && theme.GetVoidClashNewScore(index) == 0 &&
                    theme.Recommend[bossIndex - 1] > battleLevel.Item1)
                    recommend = theme.Recommend[bossIndex - 1];
                if (recommend <= 0)
                {
                    int autoLevel = theme.GetVoidClashAutoLevel(bossIndex);
                    if (autoLevel >= 1)
                    {
                        // Otherwise the saved auto level raises the battle level, and noLimitLevel
                        // carries that raised level into settlement. It stays 0 when nothing is
                        // added.
                        battleLevel.Item1 = battleLevel.Item1 + autoLevel;
                        noLimitLevel = battleLevel.Item1;
                    }
                }
            }
            // The level sent is the possibly raised one. For example, a base level of 30 with a
            // saved auto level of 5 sends 35.
            args.Add("chapter", chapter);
            args.Add("lv", battleLevel.Item1);
            args.Add("bossIndex", bossIndex);
            args.Add("Theme", id);
            args.Add("baseIndex", index);
            args.Add("seed", role.Player.GetBattleSeed(BattleType.VoidClash));
            DData error = await BattleHelper.StartJumpBattle(BattleType.VoidClash, role.Player, args, response);
            if (error != null)
            {
                role.Player.RemoveBattle(BattleType.VoidClash);
                return error;
            }
            // The result is read from the battle stored by the jump call, and it must exist before
            // iswin is read below.
            DData db = role.Player.GetBattleDb(BattleType.VoidClash);
            if (!theme_VoidClash.IsBattle)
                return ResponseUtil.CommonError("Activity_Over");

            theme.JoinTimes += 1;
            theme.ProgValue += 1;
            // The battle is removed only after the counters grow, and then the settlement runs.
            role.Player.RemoveBattle(BattleType.VoidClash);
            bool isWin = db.QueryBoolean("iswin");
            var winInfo = await VoidClashBattleOver(self, isWin, role, theme, index, theme_VoidClash.RankDate, id, db, bossIndex, noLimitLevel);
            response.Set("iswin", isWin);
            response.Set("ns", winInfo.Item1);
            response.Set("s", winInfo.Item2);
            response.Set("w", winInfo.Item3);
            // Unlike the over command, this response also carries iswin and the settlement's
            // fourth item as over.
            response.Set("over", winInfo.Item4);
            return response;
        }
        #endregion

        #region 回归活动
        public static async ETTask<DData> CMD_WELCOMEBACK_FIRST_REWARD(this ThemeComponent self, Role role, DData args)
        {
            // The main welcome-back theme is used directly instead of a theme looked up by id from
            // args.
            Theme theme = role.GetThemeWelcomeBackMain();
            if (theme != null)
            {
                ThemeWelcomeBack themeWelcomeBack = theme as ThemeWelcomeBack;
                if (themeWelcomeBack.IsInStartupState())
                {
                    ThemeConfig config = themeWelcomeBack.GetCategory().GetFirst(0);
                    // The first config of the category is granted only once and is marked with
                    // SetBonused after the grant.
                    if (!themeWelcomeBack.IsBonused(config.Id))
                    {
                        role.GiveBonus(config.GetBonusInfos(), "回归活动", 0);
                        themeWelcomeBack.SetBonused(config.Id, true);
                        // 返回給客户端奖励内容
                        DData data = role.ExportBonus();
                        DData sendData = new DData();
                        sendData.Set("bonus", data);
                        return sendData;
                    }
                }
            }
            // When the theme is missing, not in its startup state, or already rewarded, the call
            // returns plain Success with no bonus.
            return ResponseUtil.Success;
        }
        public static async ETTask<DData> CMD_WELCOMEBACK_SIGN_REWARD(this ThemeComponent self, Role role, DData args)
        {
            // The day is read under the key named after ThemeProp.day.
            int day = args.QueryInt(ThemeProp.day.ToString());
            ThemeWelcomeBackSign theme = role.GetTheme<ThemeWelcomeBackSign>(args.QueryInt("id"));
            if (theme == null)
                return ResponseUtil.CommonError("Data_Error");
            string msg = theme.CheckSignReward(day);
            // Only an empty or null message lets the claim through, and any other message is
            // replaced by Data_Error instead of being returned.
            if (string.IsNullOrEmpty(msg))
            {
                ThemeConfig config = theme.GetConfig(day);
                if (config == null)
                {
                    Log.Error($"不存在第{day}天的回归奖励配置！");
                    return ResponseUtil.CommonError("Data_Error");
                }
                List<BonusInfo> bonus = config.GetBonusInfos();
                // The day is marked as claimed before its bonus is given.
                theme.SetBonused(config.Id, true);
                role.GiveBonus(bonus, "回归活动", 0);
                return ResponseUtil.Success;
            }
            return ResponseUtil.CommonError("Data_Error");
        }
        public static async ETTask<DData> CMD_WELCOMEBACK_DAILY_REWARD(this ThemeComponent self, Role role, DData args)
        {
            ThemeWelcomeBackDaily theme = role.GetTheme<ThemeWelcomeBackDaily>(args.QueryInt("id"));
            if (theme == null)
                return ResponseUtil.CommonError("Data_Error");
            //当天日常领取的过滤
            int leftDay = (int)((DateMgr.Game.GetDayStartTime() - theme.StartupTime) / TimeUtils.OneDaySecond) + 1;
            int addNum = 0;
            // Each day that is not yet claimed and passes the login flag check is counted and
            // marked at once.
            for (int i = 1; i <= leftDay; i++)
                if (!theme.IsBonused(i) && ThemeWelcomeBackDaily.LogInFlag.Check(theme, i))
                {
                    addNum++;
                    theme.SetBonused(i, true);
                }

            if (addNum > 0)
            {
                // One day's bonus list is given addNum times, so all unclaimed past days are paid
                // in a single call. The call returns Success even when nothing was due.
                List<BonusInfo> bonusInfoList = theme.GetWelcomeBackDailyBonusOneDay();
                for (int i = 0; i < addNum; i++)
                    role.GiveBonus(bonusInfoList, "回归活动", 0);
            }

            return ResponseUtil.Success;
        }
        #endregion
        #endregion
    }


}
