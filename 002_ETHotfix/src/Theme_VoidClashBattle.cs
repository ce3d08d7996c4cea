/*
 * Void clash battle theme driven by a ChainTimer of battle and balance states from StartTime. Each
 * balance state runs Balance on the rank date, and DoRankBonus mails per-rank rewards and at most
 * one dan reward per ranked player. On each day step, daily reset-type tasks are settled and
 * reset. When the timer has reached a later stage than the one stored in ShareProgValue, that
 * stage's score tasks are settled and the player's levels, scores and teams are reset.
 */
using System.Collections.Generic;
using ETModel;
using System.Linq;


namespace ETHotfix
{
    /// <summary>
    /// 虚空之战
    /// </summary>
    public class Theme_VoidClashBattle : Theme_RankStepTask
    {
        /// <summary>
        /// Titles are localized once when the class is initialized; the content keys stay raw and
        /// are localized per mail with stage and rank arguments.
        /// </summary>
        private static string Mail_VoidClashTitle1 = Mail.Localize("Mail_VoidClashTitle1");
        private static string Mail_VoidClashTitle2 = Mail.Localize("Mail_VoidClashTitle2");
        private static string Mail_VoidClashRankContent1 = "Mail_VoidClashRankContent1";
        private static string Mail_VoidClashRankContent2 = "Mail_VoidClashRankContent2";

        /// <summary>
        /// Null until StartTimer runs; Stage, IsBattle and CheckRule read it.
        /// </summary>
        public ChainTimer Timer;

        public override int Stage => VoidClashBattleState.GetStage(Timer.State);
        public bool IsBattle => VoidClashBattleState.IsBattle(Timer.State);

        /// <summary>
        /// Allowed only during a battle or balance state.
        /// </summary>
        public override bool CheckRule()
        {
            return VoidClashBattleState.IsBattle(Timer.State) || VoidClashBattleState.IsBalance(Timer.State);
        }

        protected override void OnClose(Role role, Theme theme)
        {
        }

        protected override void OnStep(Role role, Theme theme)
        {
            // Daily tasks are paid against current progress before ResetDailyTask clears them.
            DoExpireTaskBonus(role, theme);
            theme.ResetDailyTask();
            SetTaskStep(theme);
            VoidClashBattle voidtheme = theme as VoidClashBattle;

            voidtheme.JoinTimes = 0;
            int stage = Stage;
            // ShareProgValue holds the stage this player was last set up for, and stage 1 is never
            // reset here. Moving from stage 1 to 2, for example, pays the stage-1 score tasks,
            // stores 2, and clears task flags and progress.
            if (stage > 1 && theme.ShareProgValue < stage)
            {
                DoExpireTaskBonusEx(role, theme, theme.ShareProgValue);
                theme.ShareProgValue = stage;
                theme.ClearTaskBonused();
                voidtheme.ProgValue = 0;
                if (voidtheme != null)
                {
                    // The three NewLevel values restart at 100, the scores at 0 and MaxLevel at
                    // 300, and then teams are restored for the new stage.
                    voidtheme.NewLevel1 = 100;
                    voidtheme.NewLevel2 = 100;
                    voidtheme.NewLevel3 = 100;
                    voidtheme.NewScore1 = 0;
                    voidtheme.NewScore2 = 0;
                    voidtheme.NewScore3 = 0;
                    voidtheme.MaxScore = 0;
                    voidtheme.MaxLevel = 300;
                    voidtheme.RestoreVoidClashTeams(stage);
                }
            }

        }

        protected override void DoExpireTaskBonus(Role role, Theme theme, bool expired = true)
        {
            Dictionary<int, ThemeTaskConfig> tasks = theme.GetTasks();
            VoidClashBattle vcb = theme as VoidClashBattle;
            if (tasks != null)
            {
                BonusInfos infos = BonusInfos.Create();

                foreach (var kv in tasks)
                {
                    // Only non-free tasks with Reset 1 are settled here, and each is compared with
                    // progress read by its TaskId.
                    if (kv.Value.IsFree == false && kv.Value.Reset == 1 &&
                        theme.IsTaskBonused(kv.Key) == false &&
                        vcb.GetTaskProgValue(kv.Value.TaskId) >= kv.Value.Cond)
                    {
                        theme.SetTaskBonused(kv.Key, true);
                        LogTask(role, kv.Key, expired, false);
                        infos.Add(kv.Value.GetBonusInfos());
                    }
                }

                if (infos.IsEmpty == false)
                {
                    SendBonus(role, theme, infos.Export(), expired);
                }
            }
        }

        private void DoExpireTaskBonusEx(Role role, Theme theme, int stage, bool expired = true)
        {
            List<ThemeTaskConfig> tasks = theme.GetTaskCategory().GetTasks(stage);
            VoidClashBattle vcb = theme as VoidClashBattle;
            if (tasks != null)
            {
                BonusInfos infos = BonusInfos.Create();

                foreach (ThemeTaskConfig cfg in tasks)
                {
                    // Covers the tasks DoExpireTaskBonus leaves out: non-free tasks of the given
                    // stage whose Reset is not 1, each checked by comparing the first item of
                    // GetScoreTaskProg with GetVoidClashTaskCond.
                    if (cfg.IsFree == false && cfg.Reset != 1 && theme.IsTaskBonused(cfg.Id) == false &&
                        vcb.GetScoreTaskProg().Item1 >= vcb.GetVoidClashTaskCond(cfg))
                    {
                        theme.SetTaskBonused(cfg.Id, true);
                        LogTask(role, cfg.Id, expired, false);
                        infos.Add(cfg.GetBonusInfos());
                    }
                }

                if (infos.IsEmpty == false)
                {
                    SendBonus(role, theme, infos.Export(), expired);
                }
            }
        }

        protected override void StartTimer()
        {
            Timer?.Dispose();
            Timer = VoidClashBattleTimerConfig.CreateTimer(StartTime);
            Timer.SetHandler(OnTimer).Start();
            SetupRankDate(Timer);
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            Timer?.Dispose();
            Timer = null;
        }

        protected void SetupRankDate(ChainTimer timer)
        {
            // Unlike the boss theme, a rank date of 0 is kept as it is.
            m_RankDate = timer.GetStateTime(VoidClashBattleState.GetRankStartState(timer.State));
        }

        private void OnTimer(ChainTimer timer)
        {
            Log.Event($"主题活动({Name}/{ID})本服进入OnTimer阶段：{DateMgr.Game.NowStdFormat}---------{timer.State}");
            SetupRankDate(timer);
            if (VoidClashBattleState.IsBalance(timer.State))
            {
                Log.Event($"主题活动({Name}/{ID})本服进入OnTimer阶段的结算阶段：{DateMgr.Game.NowStdFormat}---------{timer.State}");
                Balance(RankDate);
            }
        }

        public override void DoRankBonus(IEnumerable<RankRecord> datas, long time, long rankDate = 0)
        {
            Log.Event($"主题活动({Name}/{ID})本服进入DoRankBonus第0句：{DateMgr.Game.NowStdFormat}---------{Timer.State}---{rankDate}--{time}");
            // The rank date is mapped back to the timer state it fell in; a negative state means
            // the date lies outside the chain, and nothing is paid.
            int state = Timer.GetTimeState(rankDate);
            if (state < 0)
            {
                Log.Event($"主题活动({Name}/{ID})本服结算排行时间异常{DateMgr.Game.GetTimeDesc(rankDate, "yyyyMMddHHmmss")}");
                return;
            }
            DoRankBonusEx(state, datas, time);
        }

        private async void DoRankBonusEx(int state, IEnumerable<RankRecord> datas, long time)
        {
            int stage = VoidClashBattleState.GetStage(state);
            RankBonusConfigCategory rankBonusCategory = Config.GetCategory2<RankBonusConfigCategory>();
            Log.Event($"主题活动({Name}/{ID})本服结算轮奖励{DateMgr.Game.NowStdFormat}---{time}---{stage}+++{state}---长度{datas?.Count() ?? 0}");
            foreach (RankRecord model in datas)
            {
                // The rank reward is looked up by stage and rank; ranks with no config get no rank
                // mail but can still get a dan mail.
                RankBonusConfig cfg = rankBonusCategory.GetRankBonus(stage, model.Rank);
                if (cfg != null)
                {

                    MailComponentSystem.Post(Mail.Personal.Create(Mail_VoidClashTitle1,
                        Mail.Localize(Mail_VoidClashRankContent1, stage, model.Rank)).SetAttach(
                        cfg.GetBonusList(), Name).SetSendTime(time), model.Guid);
                }

                // Dan configs are tried in the category's Values order, and the first whose
                // NeedScore the record's score reaches is mailed, so each record gets at most one
                // dan reward.
                foreach (VoidClashBattleDanConfig danConfig in VoidClashBattleDanConfigCategory.Instance.Values)
                {
                    if (model.Score >= danConfig.NeedScore)
                    {
                        //发段位奖励
                        MailComponentSystem.Post(
                            Mail.Personal.Create(Mail_VoidClashTitle2, Mail.Localize(Mail_VoidClashRankContent2, stage, $"VC_RankId{danConfig.Id}")).SetAttach(danConfig.GetBonusInfos(), Name).SetSendTime(time), model.Guid);
                        break;
                    }
                }

            }
        }
    }
}
