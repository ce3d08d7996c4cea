/*
 * Theme boss activity. A ChainTimer built from Config and StartTime steps through stages made of
 * battle and balance states, and each balance state runs Balance on the rank date. Damage is sent
 * to the zone and comes back through the shared ThemeBossGameModule data, which SyncRole copies
 * onto each player's ThemeBoss theme. Per player, TaskStep records the last processed day; when a
 * new day crosses a stage boundary, unpaid task and shared-damage rewards are mailed and the boss
 * stage is reset. ReceiveAllReward gives share rewards directly instead.
 */
using ETModel;
using System;
using System.Collections.Generic;
using System.Linq;


namespace ETHotfix
{
    public class Theme_ThemeBoss : Theme_Rank
    {
        public ThemeBossGameModule Module { get; private set; }
        /// <summary>
        /// Null until StartTimer runs, so Stage, MaxStage, IsBattle, IsBalance and GetBalancedStage
        /// need the timer to have been started.
        /// </summary>
        public ChainTimer Timer;

        public override int Stage => ThemeBossTimerState.GetStage(Timer.State);
        public int MaxStage => ThemeBossTimerState.GetStage(Timer.LastState);
        public bool IsBattle => ThemeBossTimerState.IsBattleState(Timer.State);
        public bool IsBalance => ThemeBossTimerState.IsBalanceState(Timer.State);

        protected override void OnInitialized()
        {
            base.OnInitialized();
            Module = SingleComponent<ThemeComponent>.Instance.GetModule<ThemeBossGameModule>("ThemeBoss");
            // Zone-ready events (id 10007) make the theme ask the zone to resend boss data;
            // OnDispose unregisters the same handler.
            Game.EventSystem.Register<int>(10007, OnZoneReady);
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            Timer?.Dispose();
            Timer = null;
            Game.EventSystem.UnRegister(10007, new Action<int>(OnZoneReady));
        }

        protected override void StartTimer()
        {
            Timer?.Dispose();
            // The previous timer is disposed first so an old chain no longer calls OnTimer.
            Timer = ThemeBossTimerConfig.CreateTimer(Config, StartTime);
            Timer.SetHandler(OnTimer).Start();
            SetupRankDate(Timer);
        }

        protected void SetupRankDate(ChainTimer timer)
        {
            // The rank date is the start time of the rank-start state that belongs to the current
            // state; 0 falls back to StartTime.
            m_RankDate = timer.GetStateTime(ThemeBossTimerState.GetRankStartState(timer.State));
            if (m_RankDate == 0) m_RankDate = StartTime;
        }

        protected override void OnStart(TimeScheduler scheduler)
        {
            Module.Start(this);
            base.OnStart(scheduler);
        }

        protected override void OnStop(TimeScheduler scheduler)
        {
            Module.Stop(this);
            base.OnStop(scheduler);
        }

        protected override void SyncModule(Role role) => SyncRole(role);

        protected override void OnOpen(Role role, Theme theme)
        {
            // On open, TaskStep is aligned to Step. If a stage has already been balanced, its
            // number goes into ReceiveStep so share rewards from stage 1 can later be paid as a
            // fill.
            theme.TaskStep = theme.Step;
            int stage = GetBalancedStage(theme.Step);
            if (stage > 0)
            {
                (theme as ThemeBoss).ReceiveStep = stage;
            }
        }

        protected override void OnClose(Role role, Theme theme)
        {
            // When the theme closes and was activated on this server, rewards up to the last stage
            // of the timer chain are settled.
            if (IsServerActivated(theme))
            {
                DoExpiredBonus(role, theme, MaxStage);
            }
        }

        protected override void OnStep(Role role, Theme theme)
        {
            int stage = GetBalancedStage(theme.Step);
            int taskStage = GetBalancedStage(theme.TaskStep);

            // A change of balanced stage between the last processed day and today settles rewards
            // up to the current stage and resets the boss stage. TaskStep is then updated on every
            // step, so the same crossing is handled once.
            if (stage != taskStage)
            {
                DoExpiredBonus(role, theme, stage);
                (theme as ThemeBoss).ResetStage();
            }

            theme.TaskStep = theme.Step;
        }

        /// <summary>
        /// The timer state at day * OneDaySecond gives a stage, reduced by one unless that state is
        /// a balance state; for example, a battle state of stage 2 gives 1 and its balance state
        /// gives 2.
        /// </summary>
        public int GetBalancedStage(int day)
        {
            int state = Timer.FindState(day * TimeUtils.OneDaySecond);
            int stage = ThemeBossTimerState.GetStage(state);
            if (ThemeBossTimerState.IsBalanceState(state) == false) stage--;
            return stage;
        }

        private void DoExpiredBonus(Role role, Theme theme, int stage)
        {
            DoExpireTaskBonus(role, theme);
            var bossTheme = theme as ThemeBoss;
            // With a pending ReceiveStep the share payout starts at stage 1. Otherwise it starts
            // after the stage balanced at TaskStep: if TaskStep is balanced at 1 and stage is 3,
            // stages 2 and 3 are paid.
            int from = bossTheme.ReceiveStep > 0 ? 1 : GetBalancedStage(theme.TaskStep) + 1;
            DoShareBonus(role, bossTheme, from, stage, true, true);
        }

        private void OnTimer(ChainTimer timer)
        {
            SetupRankDate(timer);
            if (ThemeBossTimerState.IsBalanceState(timer.State))
            {
                Balance(RankDate);
            }
        }

        private void OnZoneReady(int id)
        {
            SyncRemote();
        }

        public void SyncRole(Role role)
        {
            ThemeBossData data = Module.GetWorking(ID);
            if (data == null) return;

            ThemeBoss theme = role.GetTheme<ThemeBoss>(ID);
            if (theme == null) return;

            // Fields are written only when they differ, and only a changed damage value adds extra
            // message 91 for the role.
            if (theme.ServerTime != data.ServerTime) theme.ServerTime = data.ServerTime;
            if (theme.TargetDamage != data.TargetDamage) theme.TargetDamage = data.TargetDamage;
            if (theme.ServerDamage != data.Damage)
            {
                theme.ServerDamage = data.Damage;
                role.AddExtraMessage(91, ID);
            }
        }

        public void Import(DData args)
        {
            // The module value is looked up by the version argument, which defaults to 0; when
            // ImportData reports a change, SyncRole is broadcast to players.
            ThemeBossData data = Module.GetValue(ID, args.QueryLong("version", 0));
            if (data == null) return;
            if (ThemeModuleSystem.ImportData(data, args))
            {
                SingleComponent<PlayerComponent>.Instance.BroadcastAction(SyncRole, "ThemeBoss");
            }
        }

        public string CheckChallenge(ThemeBoss theme, bool isSweep)
        {
            if (IsBattle == false)
            {
                // Outside battle, a balance state yields Daily_Boss_NoOpen and any other state
                // yields Daily_Boss_Finish.
                return IsBalance ? "Daily_Boss_NoOpen" : "Daily_Boss_Finish";
            }

            return SingleComponent<ThemeComponent>.Instance.CheckThemeBossStart(theme, isSweep);
        }

        public async ETTask<DData> AddDamageAsync(Role role, long damage)
        {
            ThemeBossData data = Module.GetWorking(ID);
            if (data == null)
            {
                return ResponseUtil.CommonError("Activity_Expired");
            }
            // Damage is sent to the zone tagged with the working data's Stage; the role is
            // resynced only on success, and the zone result is returned as it is.
            DData result = await Api.Zone.SendZone(StartTime, ZoneThemeCommands.Z_BOSS_DAMAGE, new DData("id", ID, "stage", data.Stage, "damage", damage));
            if (ErrType.IsSuccess(result))
            {
                SyncRole(role);
            }
            return result;
        }

        private void SyncRemote()
        {
            if (IsOpening())
            {
                // Asks the zone for a boss sync for this dist, and only while the theme is open.
                DData args = new DData("dist", App.DistId, "id", ID);
                Api.Zone.PostZone(StartTime, ZoneThemeCommands.Z_BOSS_SYNC, args);
            }
        }

        /// <summary>
        /// Pays shared-damage tier rewards for stages from..to. An expired payout grants all fill
        /// tiers per stage. Otherwise the tier count comes from that day's target config and the
        /// server damage, and stages with no config or a negative index are skipped.
        /// </summary>
        private void DoShareBonus(Role role, ThemeBoss theme, int from, int to, bool expired, bool shipViaMail)
        {
            ThemeBossData data = Module.GetValue(ID, theme.StartTime);
            long serverTime = theme.ServerTime;

            int fill = CommonConfig.ThemeBossFills.Length;
            int count = 0;
            List<BonusInfo> list = new List<BonusInfo>();
            for (int i = from; i <= to; i++)
            {
                int tierCount = 0;
                if (expired)
                {
                    tierCount = fill;
                }
                else
                {
                    int day = ThemeBossTimerConfig.GetServerDay(Timer, i, serverTime);
                    ThemeBossTargetConfig config = ThemeBossTargetConfigCategory.Instance.GetConfig(ID, day);
                    if (config == null) continue;
                    tierCount = config.GetBonusIndex(data.Damage);
                    if (tierCount < 0) continue;
                    // GetBonusIndex is a 0-based tier index, so an index of 1 pays tiers 0 and 1.
                    tierCount += 1;
                }
                int target = i - 1;
                ThemeBossTargetRewardConfig rewardConfig = ThemeBossTargetRewardConfigCategory.Instance.GetConfig(ID, target);
                if (rewardConfig != null)
                {
                    for (int a = 0; a < tierCount; a++)
                    {
                        // Flags form 1-based blocks of fill per stage: with 3 fills, stage 1
                        // (target 0) uses flags 1 to 3 and stage 2 uses 4 to 6. A set flag is
                        // skipped, so a tier is not paid again.
                        int index = target * fill + a + 1;
                        if (theme.IsBonused(index) == false)
                        {
                            theme.SetBonused(index, true);
                            LogToDB(role, index, true, false);
                            List<BonusInfo> tierBonus = rewardConfig.GetBonus(a);
                            if (tierBonus != null)
                            {
                                list.AddRange(tierBonus);
                                count++;
                            }
                        }
                    }
                }
            }
            // An expired payout clears ReceiveStep even when nothing was paid.
            if (expired)
            {
                theme.ReceiveStep = 0;
            }
            if (list.Count > 0)
            {
                // Expiry paths mail the rewards, while the claim path gives them directly.
                if (shipViaMail)
                {
                    SendBonus(role, theme, list, true);
                }
                else
                {
                    role.GiveBonus(list, Name, 0);
                }
            }
        }

        public string ReceiveAllReward(Role role, ThemeBoss theme, bool isFill)
        {
            ThemeBossData data = Module.GetWorking(ID);
            if (data == null) return "Data_Error";
            // A fill claim covers stages 1 to ReceiveStep as expired, with all tiers; a normal
            // claim covers only the current Stage, by damage tier.
            int from = isFill ? 1 : Stage;
            int to = isFill ? theme.ReceiveStep : Stage;
            DoShareBonus(role, theme, from, to, isFill, false);
            return null;
        }
    }
}
