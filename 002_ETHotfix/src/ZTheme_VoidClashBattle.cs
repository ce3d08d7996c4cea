/*
 * Runs a staged ranking activity for one zone. A chained timer built from StartTime walks through
 * states, and its callback reacts to balance and over states. During battle states, ChangeScore
 * stores a player's stage score in the working module data, and SortPlayer re-ranks everyone and
 * recomputes each display score from rank and dan bonuses. At a balance state, SetPlayerOld
 * freezes each display score as the old score, zeroes the stage score and writes the result into
 * rank list 1997; at an over state that list is settled. Stage, IsBattle and IsBalance all read
 * Timer, so the timer must be started before they are used.
 */
using ETModel;
using System;
using System.Collections.Generic;

namespace ETHotfix
{
    /// <summary>
    /// Timer is shared by every member that reads the stage, and it is rebuilt whenever the module
    /// is scheduled or started.
    /// </summary>
    public class ZTheme_VoidClashBattle : AZoneThemeModuleHandler<VoidClashBattleModule>
    {
        //活动计时器
        public ChainTimer Timer;

        //当前阶段
        public int Stage => VoidClashBattleState.GetStage(Timer.State);

        //是否挑战阶段
        public bool IsBattle => VoidClashBattleState.IsBattle(Timer.State);

        //是否匹配阶段
        public bool IsBalance => VoidClashBattleState.IsBalance(Timer.State);

        protected override string ModuleName => "VoidClashBattle";

        protected override void OnInitialized()
        {
            base.OnInitialized();
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            // Once disposed, Timer is null, so Stage, IsBattle and IsBalance cannot be read until
            // StartTimer runs again.
            Timer?.Dispose(); Timer = null;
        }

        protected override void OnScheduled(bool runInitEvent)
        {
            // Scheduling only restarts the timer; runInitEvent is not used here.
            StartTimer();
        }

        protected override void OnStartModule()
        {
            // Because StartTimer is also called on schedule, a start that follows OnScheduled
            // replaces that timer with a fresh one built from the same StartTime.
            StartTimer();

            // 开启时检查本区本服魔渊鏖战功能数据
            this.StartModuleAsync().Coroutine();
        }

        public override void Reset()
        {
            base.Reset();
            // Reset drops the main list keyed by StartTime and the 1999 lists keyed by the start
            // times of the battle states 11, 12 and 13 (the rank start states of 17, 18 and 19);
            // the Timer must exist here because those keys are read from it.
            Api.Rank.Drop(1997, ID, StartTime);
            Api.Rank.Drop(1999, ID, Timer.GetStateTime(VoidClashBattleState.GetRankStartState(17)));
            Api.Rank.Drop(1999, ID, Timer.GetStateTime(VoidClashBattleState.GetRankStartState(18)));
            Api.Rank.Drop(1999, ID, Timer.GetStateTime(VoidClashBattleState.GetRankStartState(19)));
        }

        /// <summary>
        /// Over is tested before balance, so a state that counts as both only triggers settlement.
        /// </summary>
        private void OnTimer(ChainTimer timer)
        {
            // Each stage's over state settles the zone's rank; its balance state keeps the old
            // scores.
            if (VoidClashBattleState.IsOver(timer.State))
            {
                //阶段结束
                DoMainRankBonus();
            }
            else if (VoidClashBattleState.IsBalance(timer.State))
            {
                //匹配守护，更新一个 old 分
                SetPlayerOld().Coroutine();
            }
        }

        protected void StartTimer()
        {
            // Any earlier timer is disposed first, so only the new one is held and wired to
            // OnTimer.
            Timer?.Dispose(); Timer = null;

            //创建活动计时器，并启动
            Timer = VoidClashBattleTimerConfig.CreateTimer(StartTime);
            // The handler is attached before Start, so the first state the timer enters already
            // reaches OnTimer.
            Timer.SetHandler(OnTimer).Start();
        }

        /// <summary>
        /// 开启时检查本区本服魔渊鏖战功能数据
        /// </summary>
        private async ETVoid StartModuleAsync()
        {
            // Only logs when working module data already exists for this ID; nothing is created
            // here.
            var mod = Module.GetWorking(ID);
            if (mod != null)
            {
                Log.EventYellow($"主题活动({this.Name}/{ID})首次初始化跨服数据！！！");
            }
        }

        #region 本地玩家逻辑

        /// <summary>
        /// 本阶段分数(v)，old 与 stage 保留
        /// </summary>
        public string ChangeScore(string me, int score)
        {
            // Scores are accepted only while the activity works and the timer is in a battle
            // state. Otherwise the error key Activity_NoOpen is returned; null means success.
            if (IsWorking && IsBattle)
            {
                var mod = Module.GetWorking(ID);
                if (mod != null)
                {
                    // The previous record is read before it is replaced so that old and stage
                    // carry over, but show is not copied. For example, {v:300, old:120, stage:2,
                    // show:180} becomes {time:now, v:450, old:120, stage:2}, and SortPlayer then
                    // writes show again when v is above zero.
                    var oldScore = mod.GetPlayerData(me);
                    //更新记录，里面有排序
                    mod.AddPlayer(me);
                    mod.SetPlayerData(me, new DData(
                        "time", DateMgr.Game.Now,
                        "v", score,
                        "old", oldScore?.QueryInt("old", 0) ?? 0,
                        "stage", oldScore?.QueryInt("stage", 0) ?? 0));
                    // Every score change re-sorts the whole list and rewrites display scores.
                    SortPlayer(mod);
                    return null;
                }
            }

            return "Activity_NoOpen";
        }

        /// <summary>
        /// Ranks in two passes. It first orders players by stage score, then gives each player with
        /// v above zero a rank bonus by position plus one dan bonus. It then reorders everyone by
        /// the full key and stores the list back.
        /// </summary>
        public void SortPlayer(VoidClashBattleData data)
        {
            var players = data.GetPlayers();
            if (players == null) { return; }
            var t = DateMgr.Game.Now;
            SortHelper.SortQ(players, (p) =>
            {
                ulong value = 0;
                var v0 = data.GetPlayerData(p);
                if (v0 != null)
                {
                    // First-pass key: v sits in 50 bits at offset 18, and now minus time sits in
                    // the lowest 18 bits, so among equal scores the elapsed time decides.
                    SortHelper.SetSortValueBits(ref value, 0, 18, t - v0.QueryInt("time", 0));
                    SortHelper.SetSortValueBits(ref value, 18, 50, v0.QueryInt("v", 0));
                }
                return value;
            });
            // A single player always takes rank 1, and their record is rewritten even at zero
            // score, with show equal to old.
            if (players.Count == 1)
            {
                var v = data.GetPlayerData(players[0]);
                if (v != null)
                {
                    var score = v.QueryInt("v", 0);
                    var old = v.QueryInt("old", 0);
                    var show = old;
                    if (score > 0)
                    {
                        //历史分 + 排名分
                        var rankConfig = VoidClashBattleRankConfigCategory.Instance.GetRankBonus(Stage, 1);
                        if (rankConfig != null)
                        {
                            show += rankConfig.QueryInt("MRankScore");
                        }
                        //爬塔分
                        foreach (var item in VoidClashBattleDanConfigCategory.Instance.Values)
                        {
                            // Only the first dan entry whose NeedScore the score reaches adds its
                            // bonus, so the result depends on the order of Values.
                            if (score >= item.NeedScore)
                            {
                                show += item.QueryInt("MRankScore");
                                break;
                            }
                        }
                    }
                    data.SetPlayerData(players[0], new DData(
                        "time", v.QueryInt("time", 0),
                        "v", score,
                        "old", old,
                        "show", show,
                        "stage", v.QueryInt("stage", 0)));
                }
            }
            else
            {
                // rank counts only players with v above zero, in first-pass order, so zero-score
                // players take no rank slot and keep their records unchanged. For example, the
                // order A(500), B(0), C(200) gives A rank 1 and C rank 2.
                int rank = 0;
                var currentStage = Stage;
                for (int i = 0; i < players.Count; i++)
                {
                    var v = data.GetPlayerData(players[i]);
                    if (v != null)
                    {
                        var score = v.QueryInt("v", 0);
                        var old = v.QueryInt("old", 0);
                        var show = old;
                        if (score > 0)
                        {
                            ++rank;
                            //历史分 + 排名分
                            var rankConfig = VoidClashBattleRankConfigCategory.Instance.GetRankBonus(Stage, rank);
                            if (rankConfig != null)
                            {
                                show += rankConfig.QueryInt("MRankScore");
                            }
                            //爬塔分
                            foreach (var item in VoidClashBattleDanConfigCategory.Instance.Values)
                            {
                                if (score >= item.NeedScore)
                                {
                                    show += item.QueryInt("MRankScore");
                                    break;
                                }
                            }
                            data.SetPlayerData(players[i], new DData(
                                        "time", v.QueryInt("time", 0),
                                        "v", score,
                                        "old", old,
                                        "show", show,
                                        "stage", v.QueryInt("stage", 0)));
                        }
                    }
                }
                // Final key from high to low bits: show in 12 bits at 52, then 15 minus the sort
                // stage in 4 bits at 48, then v in 28 bits at 20, then elapsed time in 20 bits.
                // With equal show, stage 2 gives 13 and stage 3 gives 12, so the lower stage fills
                // the larger field.
                SortHelper.SortQ(players, (p) =>
                {
                    ulong value = 0;
                    var v = data.GetPlayerData(p);
                    if (v != null)
                    {
                        var show = v.QueryInt("show", 0);
                        var score = v.QueryInt("v", 0);
                        var time = v.QueryInt("time", 0);
                        var stage = v.QueryInt("stage", 0);
                        var sortStage = score == 0 ? stage : currentStage;//按照每个人的终止阶段排序,本阶段有分的用当前阶段排序
                        SortHelper.SetSortValueBits(ref value, 52, 12, show);//排名积分   
                        SortHelper.SetSortValueBits(ref value, 48, 4, 15 - sortStage);//阶段
                        SortHelper.SetSortValueBits(ref value, 20, 28, score);
                        SortHelper.SetSortValueBits(ref value, 0, 20, t - time);
                    }
                    return value;
                });
            }
            // The records were already saved through SetPlayerData, so only the new order is
            // written here.
            data.SetPlayer(players);
        }

        /// <summary>
        /// Returns only the display score. It gives an empty DData when the module has no working
        /// data or the player has no record, and it never awaits.
        /// </summary>
        public async ETTask<DData> GetPlayerScore(string guid)
        {
            var module = Module.GetWorking(ID);
            if (module == null) { return new DData(); }
            var v = module.GetPlayerData(guid);
            if (v == null || v.Count == 0) { return new DData(); }
            return new DData("show", v.QueryInt("show", 0));
        }

        private async ETTask SetPlayerOld()
        {
            var data = Module.GetWorking(ID);
            if (data != null)
            {
                var players = data.GetPlayers();
                if (players == null || players.Count <= 0) { return; }
                var t = DateMgr.Game.Now;
                var currentStage = Stage;
                // Uses the same key as SortPlayer's final pass, so index below follows the rank
                // order.
                SortHelper.SortQ(players, (p) =>
                    {
                        ulong value = 0;
                        var v = data.GetPlayerData(p);
                        if (v != null)
                        {
                            var show = v.QueryInt("show", 0);
                            var score = v.QueryInt("v", 0);
                            var time = v.QueryInt("time", 0);
                            var stage = v.QueryInt("stage", 0);
                            var sortStage = score == 0 ? stage : currentStage;//按照每个人的终止阶段排序,本阶段有分的用当前阶段排序
                            SortHelper.SetSortValueBits(ref value, 52, 12, show);//排名积分   
                            SortHelper.SetSortValueBits(ref value, 48, 4, 15 - sortStage);//阶段
                            SortHelper.SetSortValueBits(ref value, 20, 28, score);
                            SortHelper.SetSortValueBits(ref value, 0, 20, t - time);
                        }
                        return value;
                    });
                // index counts players that have a record, in sorted order. At t=1000, players A,
                // B and C get times 1000, 1001 and 1002, which keeps them apart in later sorts and
                // in list 1997.
                var index = 0;
                foreach (var guid in players)
                {
                    var p = data.GetPlayerData(guid);
                    if (p != null)
                    {
                        var v = p.QueryInt("v", 0);
                        var show = p.QueryInt("show", 0);
                        var time = p.QueryInt("time", 0);
                        // Players whose v is already zero keep their record unchanged, but they
                        // are still inserted into list 1997 with their current show.
                        if (v > 0)
                        {
                            //更新一皮 time 用作排序
                            var nTime = t + index;//用于排序区分玩家的时间
                            // Frozen record: v becomes 0, old and show both take the current show,
                            // and stage becomes currentStage, so later zero-score sorting uses
                            // this stage.
                            data.SetPlayerData(guid, new DData(
                                "time", nTime,
                                "v", 0,//防止他再次上来
                                "old", show,
                                "show", show,
                                "stage", currentStage));
                        }
                        //匹配结束后不管分数有没有变化都要更新排行榜的时间，以便排序
                        await Api.Rank.TryInsertAsync(1997, ID, guid, show, StartTime, t + index);
                        // index grows only for players that have a record, which keeps the insert
                        // times consecutive.
                        ++index;
                    }
                }
                // The order sorted above is stored back, matching the times just assigned.
                data.SetPlayer(players);
            }
        }

        /// <summary>
        /// Reads a page of rank records from from and count, and fills the display fields from
        /// Api.Figure. When me is given, a mine entry is always added: taken from the page if
        /// present, otherwise from the player's own record, otherwise built new from the Guid
        /// alone.
        /// </summary>
        public async ETTask<DData> GetRank(DData args)
        {
            var data = Module.GetWorking(ID);
            if (data == null) { return new DData(); }
            var from = args.QueryInt("from", 0);
            var count = args.QueryInt("count", 0);
            var me = args.QueryString("me", null);
            var result = new DData(2);
            var list = data.GetRankRecords(from, count);
            if (list != null)
            {
                result.Set("list", list);
                await Api.Figure.ResolveAsync(list, (v) => v.Guid, (v, figure) =>
                {
                    v.Icon = figure.QueryInt("ic", 0);
                    v.Title = figure.QueryInt("tl", 0);
                    v.Dist = figure.QueryInt("dist", 0);
                    v.Power = figure.QueryLong("pvp", 0);
                    v.Name = figure.QueryString("n", null);
                    v.Frame = figure.QueryLong("hf", 0);
                });
                if (!string.IsNullOrEmpty(me))
                {
                    var isMine = false;
                    foreach (var one in list)
                    {
                        if (one.Guid == me) { isMine = true; result.Set("mine", one); break; }
                    }
                    if (!isMine)
                    {
                        // This entry is looked up outside the page, and its Frame is not filled,
                        // unlike entries in the page.
                        var entry = data.GetRankRecord(me);
                        if (entry != null)
                        {
                            await Api.Figure.ResolveAsync(new List<RankMember> { entry }, (v) => v.Guid, (v, figure) =>
                            {
                                v.Icon = figure.QueryInt("ic", 0);
                                v.Title = figure.QueryInt("tl", 0);
                                v.Dist = figure.QueryInt("dist", 0);
                                v.Power = figure.QueryLong("pvp", 0);
                                v.Name = figure.QueryString("n", null);
                            });
                            result.Set("mine", entry);
                        }
                    }
                }
            }
            // Runs even when no page came back, so a caller who passes me always receives a mine
            // entry.
            if (!string.IsNullOrEmpty(me))
            {
                if (!result.ContainsKey("mine"))
                {
                    var entry = new RankMember { Guid = me };
                    await Api.Figure.ResolveAsync(new List<RankMember> { entry }, (v) => v.Guid, (v, figure) =>
                    {
                        v.Icon = figure.QueryInt("ic", 0);
                        v.Title = figure.QueryInt("tl", 0);
                        v.Dist = figure.QueryInt("dist", 0);
                        v.Power = figure.QueryLong("pvp", 0);
                        v.Name = figure.QueryString("n", null);
                    });
                    result.Set("mine", entry);
                }
            }
            return result;
        }

        /// <summary>
        /// Settles list 1997 for this activity, keyed by StartTime, up to Timer.GetNodeTime(). The
        /// call is started without waiting, so this method returns before settlement ends.
        /// </summary>
        private void DoMainRankBonus()
        {
            Log.Event("[魔渊鏖战] 开始执行最终结算： " + DateMgr.Game.GetTimeDesc(StartTime, "yyyyMMddHHmmss"));
            //先更新排行数据
            Api.Rank.BalanceRankAsync(1997, ID, StartTime, Timer.GetNodeTime(), 0).Coroutine();
        }
        #endregion
    }
}
