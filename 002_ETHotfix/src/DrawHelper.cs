/*
 * Simulates the game's card draws many times and logs how often each quality, draw type, item or
 * hero comes out, so configured odds can be compared with observed rates. The standard, theme and
 * friend simulations send each ten-pull through PreDraw, which picks a quality and an ExDrawType
 * per slot from the pity counters in DrawParam and from RandomDraw. TryDebugDraw then turns those
 * slots into hero ids through Select. DrawParam is passed by ref and carries counters between
 * batches, so callers copy the counters they keep back out after each call. Race, soul-stone,
 * wheel, wish, training-camp and box simulations run their own loops, and Awake groups hero ids by
 * quality and race.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
    /// <summary>
    /// 卡池抽卡的选择逻辑算法
    /// </summary>
    [HideInHierarchy]
    public class DrawHelper : ETModel.SingleComponent<DrawHelper>
    {
        /// <summary>
        /// Simulates `times` single draws from a hero-spirit box table and logs per-item and
        /// per-box frequencies. Both key forms end up with key = activityId + 1319: key 1325 gives
        /// activityId 6 and key stays 1325, while key 6 gives activityId 6 and key becomes 1325.
        /// </summary>
        public void Debug_DrawHeroSpirit(int key, int times)
        {
            var activityId = key - 1320 + 1;
            if (key < 1320)
            {
                activityId = key;
                key += 1319;
            }
            
            // Box weights are looked up by the normalized key, while the item lists below are
            // looked up by activityId, so the two must describe the same activity.
            var boxProp = HeroSpiritDrawConfigCategory.Instance.GetBoxProp(key);
            var drawRes = new Dictionary<int, int>();
            var qualityRes = new Dictionary<int, int>();
            for (int i = 0; i < times; i++)
            {
                // The weighted pick is shifted by one so that box numbers start at 1, matching the
                // 1..4 loop below, which labels box i as Quality i-1.
                var selectBox = RandomX.I.Select(boxProp) + 1;
                var poolItems = HeroSpiritDrawConfigCategory.Instance.GetItemList(activityId, selectBox);
                // Inside a box every listed item is equally likely; only the box choice is
                // weighted.
                var selIndex = RandomX.I.Next(poolItems.Count);
                var selectItemId = poolItems[selIndex];
                // Counters are created lazily, so items that never come out get no row in the
                // report.
                if (!drawRes.ContainsKey(selectItemId))
                    drawRes[selectItemId] = 0;
                drawRes[selectItemId]++;
                if (!qualityRes.ContainsKey(selectBox))
                    qualityRes[selectBox] = 0;
                qualityRes[selectBox]++;
            }

            // The report is built as one string and logged once, so a long run produces a single
            // log entry.
            var info = $"招募[{activityId}]共{times}次结果:\n";
            foreach (var kv in drawRes)
            {
                // Rates use float division against the number of draws: 37 hits in 200 draws
                // prints 18.5%.
                info += $"物品[{kv.Key}]共{kv.Value}次，几率为：{100f * kv.Value / times}%\n";
            }

            info += $"---------------------------------------------\n";
            // All four box rows are printed even when a box never came out, with its count filled
            // in as 0 so that it shows 0%.
            for (int i = 1; i <= 4; i++)
            {
                if (!qualityRes.ContainsKey(i))
                    qualityRes[i] = 0;
                // Box i is labelled with Quality i-1, so box 1 shows the lowest quality in the
                // enum order this code uses.
                info += $"品质[{(Quality) (i - 1)}]共{qualityRes[i]}次，几率为：{100f * qualityRes[i] / times}%\n";
            }

            // Results go out as a warning so they stand out among ordinary log lines.
            Log.Warning(info);
        }

        /// <summary>
        /// 主题招募
        /// </summary>
        /// <param name="times"></param>
        public void Debug_DrawTheme(int times)
        {
            // One DrawParam is reused for every ten-pull, so its pity counters run on across
            // batches instead of restarting each time.
            var param = new DrawParam(0, 20, 0, 120, 66);
            var cards = new int[10];
            var exDrawTypes = new ExDrawType[10];
            var info = string.Empty;
            // Keys 0..3 are pre-seeded so every quality row prints even with zero hits. Card
            // values of 66 or more are unit ids and get extra keys of their own.
            var qualityCards = new Dictionary<int, int> { [0] = 0, [1] = 0, [2] = 0, [3] = 0 };
            var cardTypes = new Dictionary<ExDrawType, int>();
            for (int i = 0; i < times; i++)
            {
                // MaxQuality is set again before each ten-pull because PreDraw caps every rolled
                // quality at this value.
                param.MaxQuality = (int)Quality.Orange;
                // i * 10 is the number of draws already made. TryDebugDraw uses it to number the
                // log lines and to fetch draw-count-dependent hero weights.
                info += TryDebugDraw(ref param, i * 10, cards, exDrawTypes, DrawType.Theme);
                for (int j = 0; j < cards.Length; j++)
                {
                    // Each of the ten slots is tallied. A slot holds either a quality value below
                    // 66 or a special unit id of 66 or more.
                    qualityCards.AddValue(cards[j], 1);
                    // Only orange-or-higher quality slots are broken down by ExDrawType. Unit-id
                    // slots are excluded by the below-66 test.
                    if (cards[j] < 66 && cards[j].IsQualityGreaterOrEqual(Quality.Orange))
                    {
                        cardTypes.AddValue(exDrawTypes[j], 1);
                    }
                }
            }

            // The denominator is every card drawn: 10 per ten-pull.
            var total = times * 10;

            Log.Warning(info);
            Log.Warning($"{times * 10}次活动招募结果:");
            foreach (var kv in qualityCards)
            {
                // Keys of 66 or more are unit ids placed straight into slots by the special-card
                // logic, so they are reported per hero rather than per quality.
                if (kv.Key >= 66)
                {
                    Log.Warning($"活动英雄[{kv.Key}]共{kv.Value}次，几率为：{100f * kv.Value / total}%");
                }
                else
                {
                    var msg = $"{GetQualityTip((Quality) kv.Key)}共{kv.Value}次，几率为：{100f * kv.Value / total}%";
                    // The sub-type breakdown is added only to orange-or-higher quality rows.
                    if (kv.Key < 66 && kv.Key.IsQualityGreaterOrEqual(Quality.Orange))
                    {
                        msg += "\t";
                        foreach (ExDrawType item in Enum.GetValues(typeof(ExDrawType)))
                        {
                            if (cardTypes.ContainsKey(item))
                            {
                                var ct = cardTypes[item];
                                // Sub-type percentages are relative to that quality's own count,
                                // not to all draws: 3 SSS out of 60 orange gives 5%.
                                msg += $"{GetExtDrawTypeTip(item)}:{ct}次|{100f * ct / kv.Value}%  ";
                            }
                        }
                    }

                    Log.Warning(msg);
                }
            }
        }
        

        /// <summary>
        /// 英雄心愿
        /// </summary>
        public void Debug_DrawThemeWish(int times, int groupId, int hero, int channel, bool isAccu = true)
        {
            // Simulates `times` ten-pulls from a wish pool and logs the hit rate for each reward.
            // Results are keyed by Num * 100000 + ItemId, with key 0 reserved for the wish hero.
            var drawDict = new Dictionary<int, int>();
            var total = 0;
            var heroTimeAccu = new Dictionary<int, int>();
            // Slot 0 holds the wish pity counter. Seeding it with -1 when isAccu is false switches
            // off the guard branch in TryDebugThemeWish, which only counts while the slot is
            // non-negative.
            heroTimeAccu.Add(0, isAccu ? 0 : -1);
            // lastDrawTimes and nextGuardTimes survive between ten-pulls because the wish weights
            // and the shortened guard depend on how the previous wish hit went.
            int lastDrawTimes = 0;
            int nextGuardTimes = 0;
            // heroTimeAccu is filled in place by TryDebugThemeWish, so the counters of each reward
            // carry from one ten-pull to the next.
            for (int i = 0; i < times; i++)
            {
                this.TryDebugThemeWish(drawDict, groupId, hero, channel, ref total, ref heroTimeAccu, 
                    ref lastDrawTimes, ref nextGuardTimes);
                
            }

            // The rate denominator assumes ten draws per call, which matches drawTimesNum in
            // TryDebugThemeWish.
            var total2 = times * 10;

            var channelStr = string.Empty;
            // Channels 0, 1 and 2 change the weight rules in TryDebugThemeWish. Any other value
            // leaves the label empty and follows the rules of channels other than 1 and 2.
            switch (channel)
            {
                case 0:
                    channelStr = "国服";
                    break;
                case 1:
                    channelStr = "韩服";
                    break;
                case 2:
                    channelStr = "港服";
                    break;
            }
            Log.Warning($"{total2}次主题招募[{groupId}-{hero}]结果:     渠道:{channelStr}");
            List<int> resultKeys = new List<int>(drawDict.Keys);
            // The pool is reindexed by the same Num * 100000 + ItemId key the results use, so each
            // result can be matched back to its weight and broadcast flag.
            List<WishDrawPropConfig> pool = WishDrawPropConfigCategory.Instance.GetPool(groupId, hero);
            var poolDict = new Dictionary<int, WishDrawPropConfig>();
            for (int i = 0; i < pool.Count; i++)
            {

                // Example: ItemId 2005 with Num 3 gives key 302005, which decodes back to item
                // 2005 x3 below. ItemId must stay below 100000 for the split to work.
                int k = pool[i].Num * 100000 + pool[i].ItemId;
                poolDict[k] = pool[i];
            }
            // The sort value packs the config weight into the low bits and a flag for the wish
            // entry (key 0) at bit 50, so the flag outranks any weight. Keys with no pool config
            // get weight 0.
            resultKeys.SortQ((int a) =>
            {
                var sortValue = SortHelper.NewSortValue();
                if(poolDict.TryGetValue(a, out WishDrawPropConfig config))
                    SortHelper.SetSortValueBits(ref sortValue, 0,40, config.Weight);
                SortHelper.SetSortValueBits(ref sortValue, 50, a == 0);
                return sortValue;
            }, false);

            for (int i = 0; i < resultKeys.Count; i++)
            {
                int k = resultKeys[i];
                // These recover the item id and quantity from the combined key. For the wish key
                // 0, both come out as 0.
                var item = resultKeys[i] % 100000;
                var num = resultKeys[i] / 100000;
                var v = drawDict[k];            
                poolDict.TryGetValue(k, out var configTmp);
                // Results missing from the pool, such as the wish key 0 when no pool entry uses
                // it, show weight 0.
                var weight = configTmp != null ? configTmp.Weight : 0;
                // The tag is filled only for configs marked IsBroadcast. A missing config gives an
                // empty tag.
                var broadcast = configTmp != null ? configTmp.IsBroadcast ?"广播":"":"";
                if (item == 0)
                {
                    // Weights are shown divided by 100 as a percentage, so a weight of 250 prints
                    // as 2.5%.
                    Log.Warning($"指定英雄[{hero}]共{v}次，几率为：{100f * v / total2}%, 权重：{(float) weight / 100}%  {broadcast}");
                }
                else
                {
                    Log.Warning($"物品[{item}]x{num}共{v}次，几率为：{100f * v / total2}%, 权重：{(float) weight / 100}%  {broadcast}");
                }
            }
        }
        
        /// <summary>
        /// Runs one ten-pull of the wish pool and updates the shared counters. dict receives one
        /// count per draw, total rises by ten, and heroAccu, lastDrawTimes and nextGuardTimes are
        /// written back for the next call.
        /// </summary>
        void TryDebugThemeWish(Dictionary<int, int> dict, int groupId, int hero, int channel, ref int total,
            ref Dictionary<int, int> heroAccu, ref int lastDrawTimes, ref int nextGuardTimes)
        {
            // The pool is read again on every call. Its position order matters, because counters
            // are keyed by position and pool[0] is the guard reward.
            var pool = WishDrawPropConfigCategory.Instance.GetPool(groupId, hero);
            int drawTimesNum = 10;
            // Only entries with a Threshold, or the wish entry (Index 0), get a since-last-hit
            // counter. All other entries keep fixed weights.
            Dictionary<int, int>  drawTimes = new Dictionary<int, int>();
            WishDrawPropConfig item = null;
            // Counters resume from heroAccu when an earlier call stored one, otherwise from 0.
            for (int i = 0, iLen = pool.Count; i < iLen; i++)
            {
                item = pool[i];
                // The reset after each draw looks up the drawn entry's Index among these position
                // keys.
                if (item.Threshold > 0 || item.Index == 0)
                {
                    if (heroAccu.TryGetValue(i, out var v))
                        drawTimes.Add(i, v);
                    else
                        drawTimes.Add(i, 0);
                }
            }
            // The hero config gives the hard guard count and the hero id written for wish hits.
            var cfg = WishDrawHeroConfigCategory.Instance.GetConfig(groupId, hero);
            var cards = new int[drawTimesNum];
            // The wish pity count is worked on in a local copy and only written back at the end,
            // and only when accumulation is on.
            var heroAccu0 = heroAccu[0];
            // The guard count is read here, once per ten-pull.
            var guardTimes = cfg.GuradTimes;
            for (var i = 0; i < drawTimesNum; i++)
            {
                item = null;
                // A negative slot 0 means the guard is off, so heroAccu0 never counts up and the
                // guard can never trigger.
                if (heroAccu[0] >= 0)
                {
                    heroAccu0++;
                    // The guard fires at min(nextGuardTimes, guardTimes) when a shortened guard is
                    // set, otherwise at guardTimes. With a guard of 120 and nextGuardTimes 90, it
                    // fires on the 90th draw since the last wish hit.
                    if (heroAccu0 >= (nextGuardTimes > 0 ? Math.Min(nextGuardTimes, guardTimes) : guardTimes))
                    {
                        // The guard gives pool[0] outright and skips the weighted roll.
                        item = pool[0];
                    }
                }

                // The weighted roll runs only when the guard did not fire this draw.
                if (item == null)
                {
                    // On channel 2, lucky is 1 after a quick wish hit (under 50 draws) and 0
                    // otherwise. On other channels it is 0 after a quick wish hit (under 40 draws)
                    // and 1 otherwise. The wish weight rules below are scaled by lucky.
                    int lucky;
                    if (channel == 2)
                    {
                        lucky = lastDrawTimes == 0 || lastDrawTimes >= 50 ? 0 : 1;
                    }
                    else if (lastDrawTimes != 0 && lastDrawTimes < 40)
                    {
                        lucky = 0;
                    }
                    else
                    {
                        lucky = 1;
                    }

                    // The lambda below cannot capture the ref parameter total, so it reads this
                    // copy instead.
                    var totalTimes = total;
                    // Each weight is computed from the entry and its pool position j. The position
                    // is the key into drawTimes.
                    item = RandomX.I.Select(pool, (p, j) =>
                    {
                        // Channel 1 uses the raw configured weights, with no thresholds, pity or
                        // luck.
                        if (channel == 1)
                        {
                            return p.Weight;
                        }
                        else if (channel == 2)
                        {
                            // On channel 2, non-wish entries with a Threshold scale up linearly
                            // from 0 as their counter grows.
                            if (p.Index != 0)
                            {
                                // Example: Threshold 20, Weight 500 and a counter of 5 give 5 *
                                // 500 / 20 = 125. From the 20th draw on, the full 500 applies.
                                if (p.Threshold > 0 && drawTimes[j] < p.Threshold)
                                {
                                    return drawTimes[j] * p.Weight / p.Threshold;
                                }

                                return p.Weight;
                            }

                            // On channel 2 the wish weight is cut while its counter is low and
                            // lucky is 1. With weight 400: a counter of 30 or less gives 400 - 300
                            // = 100, and a counter under 80 gives 400 - 200 = 200.
                            if (drawTimes[j] <= 30)
                                return p.Weight - (int) (p.Weight * 0.75f) * lucky;
                            // With lucky 0 both cuts are multiplied by zero, so the full weight
                            // applies in these ranges.
                            if (drawTimes[j] < 80)
                            {
                                return p.Weight - (int) (p.Weight * 0.5f) * lucky;
                            }

                            // From 80 draws up to guard - 20 the full weight applies, and after
                            // that it triples. With a guard of 120, a counter of 101 or more gives
                            // weight 1200.
                            return drawTimes[j] <= guardTimes - 20 ? p.Weight : p.Weight * 3;
                        }
                        else
                        {
                            if (p.Index == 0)
                            {
                                // On other channels, the wish entry is blocked (weight 0) only
                                // while its counter is below HeroThreshold and the total above it.
                                // Below guard/1.8 its weight is divided by 3.5 and multiplied by
                                // lucky.
                                if (p.HeroThreshold <= 0 || drawTimes[j] >= p.HeroThreshold ||
                                    totalTimes <= p.HeroThreshold)
                                {
                                    // Example with a guard of 120: the cutoff is 120 / 1.8 ≈ 66.7.
                                    // A counter of 66 gives (int)(400 / 3.5) * lucky = 114 or 0, a
                                    // counter of 67..100 gives 400, and above 100 gives 2800.
                                    if (drawTimes[j] < guardTimes / 1.8f)
                                    {
                                        return (int) (p.Weight / 3.5f) * lucky;
                                    }

                                    // The sevenfold weight near the guard is the counterpart of
                                    // channel 2's threefold weight.
                                    return drawTimes[j] <= guardTimes - 20 ? p.Weight : p.Weight * 7;
                                }

                                return 0;
                            }

                            // On these channels, non-wish entries follow the same Threshold ramp
                            // as on channel 2.
                            if (p.Threshold > 0 && drawTimes[j] < p.Threshold)
                            {
                                return drawTimes[j] * p.Weight / p.Threshold;
                            }

                            return p.Weight;
                        }
                    });
                }

                // Every tracked counter ages by one draw before the drawn entry's own counter is
                // reset. Keys are copied to a list because the dictionary is changed while the
                // loop runs.
                foreach (var id in drawTimes.Keys.ToList())
                {
                    drawTimes[id] += 1;
                }

                // Only entries that have a counter are reset. Entries without Threshold and with a
                // nonzero Index are not tracked.
                if (drawTimes.ContainsKey(item.Index))
                {
                    drawTimes[item.Index] = 0;
                }

                // A wish hit records how many draws it took in lastDrawTimes, which sets next
                // draw's lucky value, and starts the pity count again.
                if (item.Index == 0)
                {
                    lastDrawTimes = heroAccu0;
                    nextGuardTimes = 0;
                    heroAccu0 = 0;
                    // On channel 2, a hit that needed the full guard or more sets a shortened
                    // guard for the next cycle, drawn from the two ThemeDrawNextGuard values.
                    if (channel == 2 && lastDrawTimes >= cfg.GuradTimes)
                    {
                        nextGuardTimes = RandomX.I.Select(CommonConfig.ThemeDrawNextGuard[0],
                            CommonConfig.ThemeDrawNextGuard[1]);
                    }
                }

                // cards records the entry Index of each slot. It is filled but only kept locally.
                cards[i] = item.Index;
                var itemId = item.Index == 0 ? cfg.Hero : item.ItemId;
                var itemNum = item.Num > 0 ? item.Num : 1;
                // Wish hits use key 0 whatever the hero id. Other rewards use Num * 100000 +
                // ItemId, with Num defaulting to 1 when not configured.
                var key = item.Index == 0 ? 0 : itemNum * 100000 + itemId;
                dict.AddValue(key, 1);
                total++;
            }

            // The counters are written back under their pool-position keys. Key 0, the wish
            // entry's slot, takes heroAccu0 only when accumulation is on, so a disabled guard
            // keeps its -1.
            foreach (var item1 in drawTimes)
            {
                if (item1.Key == 0)
                    heroAccu[0] = heroAccu[0] >= 0 ? heroAccu0 : heroAccu[0];
                else
                    heroAccu[item1.Key] = item1.Value;
            }
        }

        /// <summary>
        /// Runs the standard simulation with isAccu false, so none of the dimming, SSS or
        /// task-special guard settings are applied.
        /// </summary>
        public void Debug_DrawNoAccu(int times)
        {
            Debug_Draw(times, DrawType.None, UnitRace.None, false);
        }

        /// <summary>
        /// 测试无碎片的招募抽卡
        /// </summary>
        /// <param name="times"></param>
        public void Debug_Draw(int times, DrawType drawType = DrawType.None, UnitRace race = UnitRace.None, bool isAccu = true)
        {
            // The second DrawParam argument is 20 for DrawType.None, 30 for Race and 0 for every
            // other type.
            var count = drawType == DrawType.None ? 20 :
                (drawType == DrawType.Race ? 30 : 0);
            var param = new DrawParam(0, count);
            var cards = new int[10];
            var exDrawTypes = new ExDrawType[10];
            // Only DrawType.None gets the rule in PreDraw that turns the last slot purple when a
            // ten-pull has no purple or orange.
            param.AccuPurple = drawType == DrawType.None;
            var info = string.Empty;
            var qualityCards = new Dictionary<int, int> {[0] = 0, [1] = 0, [2] = 0, [3] = 0};
            var cardTypes = new Dictionary<ExDrawType, int>();
            var dimmingTimes = 0;
            var orangeTimes = 0;
            for (int i = 0; i < times; i++)
            {
                int drawnBefore = i * 10;
                // The dimming, SSS, SSS-chance and task-special settings apply only to the
                // standard type with accumulation on. Other types run on the plain DrawParam.
                if (isAccu && drawType == DrawType.None)
                {
                    param.DimmingTimes = dimmingTimes;
                    param.DimmingGuard = 400;
                    // The SSS guard is 130 draws while no more than 500 draws have been made at
                    // the start of this ten-pull, and 150 after that. For example, the ten-pull
                    // starting at draw 510 uses 150.
                    if (drawnBefore <= 500)
                    {
                        param.OrangeSSSTimes = orangeTimes;
                        param.OrangeSSSGuard = 130;
                    }
                    else
                    {
                        param.OrangeSSSTimes = orangeTimes;
                        param.OrangeSSSGuard = 150;
                    }

                    // OrangeSSSTimes rises by one per draw and goes back to zero on any SSS or
                    // dimming result. It equals the number of draws made only if neither has come
                    // out yet. From 100 draws on, that adds a per-slot SSS chance: 20% at 100 and
                    // 110, 30% at 120.
                    if (orangeTimes == drawnBefore && drawnBefore >= 100)
                    {
                        if (drawnBefore <= 110)
                        {
                            param.OrangeSSSProps = 20;
                        }
                        else if (drawnBefore <= 120)
                        {
                            param.OrangeSSSProps = 30;
                        }
                        else if (drawnBefore < 130)
                        {
                            param.OrangeSSSProps = 40;
                        }
                    }

                    // The ten-pull that starts after exactly 1000 draws marks four random slots
                    // out of 0..9. PreDraw fills them with orange of a type drawn from the mode's
                    // common props.
                    if (drawnBefore == 1000)
                    {
                        param.TaskSpecialTenDraw = true;
                        param.TaskSpecialIndexArr = RandomX.I
                            .SelectItems(new[] {0, 1, 2, 3, 4, 5, 6, 7, 8, 9}, 4).ToArray();
                    }
                    else
                    {
                        param.TaskSpecialTenDraw = false;
                    }
                }

                // MaxQuality is set before each ten-pull because PreDraw caps every rolled quality
                // at it.
                param.MaxQuality = (int)Quality.Orange;
                info += TryDebugDraw(ref param, drawnBefore, cards, exDrawTypes, drawType, race);
                // The counters are copied back to the locals because the next iteration reassigns
                // param.DimmingTimes and param.OrangeSSSTimes from them.
                dimmingTimes = param.DimmingTimes;
                orangeTimes = param.OrangeSSSTimes;
                // Tallying matches Debug_DrawTheme: every slot counts by value, and orange-quality
                // slots also count by ExDrawType.
                for (int j = 0; j < cards.Length; j++)
                {
                    qualityCards.AddValue(cards[j], 1);
                    if (cards[j] < 66 && cards[j].IsQualityGreaterOrEqual(Quality.Orange))
                    {
                        cardTypes.AddValue(exDrawTypes[j], 1);
                    }
                }
            }

            var total = times * 10;

            Log.Warning(info);
            Log.Warning($"{times * 10}次 {GetDrawTypeTip(drawType)}{(isAccu ?"":"不带保底") } 结果:");
            foreach (var kv in qualityCards)
            {
                var msg = $"{GetQualityTip((Quality) kv.Key)}共{kv.Value}次，几率为：{100f * kv.Value / total}%";
                if (kv.Key < 66 && kv.Key.IsQualityGreaterOrEqual(Quality.Orange))
                {
                    msg += "\t";
                    foreach (ExDrawType item in Enum.GetValues(typeof(ExDrawType)))
                    {
                        if (cardTypes.ContainsKey(item))
                        {
                            var ct = cardTypes[item];
                            msg += $"{GetExtDrawTypeTip(item)}:{ct}次|{100f * ct / kv.Value}%  ";
                        }
                    }
                }

                Log.Warning(msg);
            }
        }
        
        /// <summary>
        /// 标准抽卡
        /// </summary>
        /// <param name="times"></param>
        public void Debug_DrawNormal(int times)
        {
            Debug_Draw(times, DrawType.Normal);
        }

        /// <summary>
        /// 积分抽卡
        /// </summary>
        /// <param name="times"></param>
        public void Debug_DrawScore(int times)
        {
            Debug_Draw(times, DrawType.Score);
        }

        /// <summary>
        /// 测试阵营抽卡
        /// </summary>
        /// <param name="times"></param>
        public void Debug_DrawRace(int times, int drawCount, UnitRace race = UnitRace.Human)
        {
            // Runs `times` batches of drawCount race draws. The pity counters for dimming races
            // and for other races are kept apart, so a fresh DrawParam can be built for each
            // batch.
            var dimmingNormalTimes = 0;
            var raceNormalTimes = 0;
            var specialCard = 0;
            var total = 0;
            var drawDict = new Dictionary<int, int>();
            var matFlag = false;
            for (int i = 0; i < times; i++)
            {
                var normalTimes = 0;
                var normalGuard = 0;
                var specialCardTimes = 0;
                var specialGuard = 0;
                // Dimming races use race config 2, with a special guard of 7 draws. Other races
                // use config 1 and no special guard.
                if (CollectionUtil.Instance.IsDimmingRace(race))
                {
                    normalTimes = dimmingNormalTimes;
                    normalGuard = DrawRacePropConfigCategory.Instance.Get(2).GuardTimes;
                    specialCardTimes = specialCard;
                    specialGuard = 7;
                }
                else
                {
                    normalTimes = raceNormalTimes;
                    normalGuard = DrawRacePropConfigCategory.Instance.Get(1).GuardTimes;
                }

                // The DrawParam starts from the persisted normal count and that config's guard.
                var param = new DrawParam(normalTimes, normalGuard);
                param.SetExtra((int)race, HornType.DrawPurple, false);
                param.SpecialTimes = specialCardTimes;
                param.SpecialGuard = specialGuard;
                // matFlag is passed by ref so that a guard paid out as material makes the next
                // guard pay out a hero, even across batches.
                TryDrawDebugRace(drawCount, ref param,
                    "势力抽卡", race, total, drawDict, ref matFlag);
                // Only the counters belonging to the race's family are copied back.
                if (CollectionUtil.Instance.IsDimmingRace(race))
                {
                    dimmingNormalTimes = param.NormalTimes;
                    specialCard = param.SpecialTimes;
                }
                else
                {
                    raceNormalTimes = param.NormalTimes;
                }

                // total is the number of draws made before the next batch and picks
                // draw-count-dependent hero weights.
                total += drawCount;
            }

            // Every batch has drawCount draws, so n is the rate denominator.
            var n = times * drawCount;
            
           

            Log.Warning($"debuf阵营招募测试 种族{race} 总抽数{n}");
            var info2 = string.Empty;
            // Outcome codes 0..10 are written by TryDrawDebugRace. Codes that never occurred are
            // left out of the report.
            for (int i = 0; i <= 10; i++)
            {
                if (drawDict.TryGetValue(i, out var times1))
                {
                    if (i == 0)
                    {
                        info2 += "四族光暗 ";
                    }
                    else if (i == 1)
                    {
                        info2 += "保底英雄 ";
                    }
                    else if (i == 2)
                    {
                        info2 += "保底升星材料 ";
                    }
                    else if (i == 3)
                    {
                        info2 += "神话 ";
                    }
                    else if (i == 4)
                    {
                        info2 += "传说 ";
                    }
                    else if (i == 5)
                    {
                        info2 += "史诗 ";
                    }
                    else if (i == 6)
                    {
                        info2 += "升星材料 ";
                    }
                    else if (i == 7)
                    {
                        info2 += "史诗碎片 ";
                    }
                    else if ( i == 8)
                    {
                        info2 += "精英英雄 ";
                    }  
                    else if ( i == 9)
                    {
                        info2 += "精英碎片 ";
                    }
                    else if (i == 10)
                    {
                        info2 += "保底史诗碎片 ";
                    }

                    // Each rate is count / n as a percent. For example, 15 out of 1000 prints
                    // 1.5%.
                    info2 += $"{times1} 次 概率{times1 * 1f / n * 100f}%\n";
                }
            }

            Log.Warning(info2);
        }

        /// <summary>
        /// Runs one batch of race draws and adds an outcome code to dict for each. One roll in [0,
        /// total2) is compared with cumulative bands in this order: dimming, SSS, SS, orange hero,
        /// star-up item, orange shard, purple hero and purple shard. The normal guard check sits
        /// between the dimming and SSS bands.
        /// </summary>
        static void TryDrawDebugRace(int times, ref DrawParam param, string logFrom, UnitRace race,
            int total, Dictionary<int, int> dict, ref bool mat)
        {
             RadixHelper.UID(IdGenerater.GenerateId());
            ExDrawType drawType;
            RandomX random = RandomX.I;
            
            // The dimming pool is built for every race, because a dimming roll draws from it
            // whatever the race.
            var pool = PlayerExtension.GetDimmingDrawPool(isLock:true);
            // Orange hero weights depend on the draw count before this batch.
            var weights = DrawUnitPropConfigCategory.Instance.GetDrawWeights(total, (int)Quality.Orange, DrawType.Race);
            Dictionary<int, List<int>> items;
            DrawRacePropConfig drawRaceProps;
            // Demigod and Darkin use config 2 and the dimming pool for every band. Other races use
            // config 1 and their own race pool.
            if (race == UnitRace.Demigod || race == UnitRace.Darkin)
            {
                drawRaceProps = DrawRacePropConfigCategory.Instance.Get(2);
                items = pool;
            }
            else
            {
                drawRaceProps = DrawRacePropConfigCategory.Instance.Get(1);
                items = PlayerExtension.GetDrawPool(isLockLeader: true, race);
            }

            // The dimming band's width is cached here, since every later band's upper bound starts
            // from it.
            var dimmingProp = drawRaceProps.DimmingProp;
            // dict2 stays null until after the first draw, so the first pick has no repeat
            // penalty.
            Dictionary<int, int> dict2 = null;
            for (int i = 0; i < times; i++)
            {
                // Both counters rise before the roll, so a guard of 30 fires on the 30th draw
                // since the last reset.
                param.NormalTimes++;
                param.SpecialTimes++;
                var heroId = 0;
                var quality = 0;
                drawType = ExDrawType.None;
                var sssProp = drawRaceProps.SSSOrangeHeroProp;
                var dynamicTimes = drawRaceProps.DynamicTimes;
                // Below DynamicTimes the SSS band grows with the normal count, with integer
                // division done first. A base of 300, DynamicTimes 10 and NormalTimes 4 give 300 /
                // 10 * 4 = 120.
                if (param.NormalTimes < dynamicTimes)
                {
                    sssProp = drawRaceProps.SSSOrangeHeroProp / Math.Max(1, dynamicTimes) * param.NormalTimes;
                }
        

                // The SSS band above is the scaled value, but the total still comes from the
                // config, so the leftover width falls through to the later bands.
                var total2 = drawRaceProps.GetTotalProp();
                var value = random.Next(total2);
                // A roll inside the dimming band gives a dimming hero and resets the normal count.
                // This is checked before the guard, so a dimming roll takes precedence even on a
                // guard draw.
                if ((drawRaceProps.DimmingProp != 0 && value < dimmingProp) || drawType == ExDrawType.Dimming) //暗黑英雄
                {
                    quality = (int)Quality.Orange;
                    heroId = Instance.Debug_Select(pool[quality],dict2, weights, ExDrawType.Dimming, random);
                    param.NormalTimes = 0;
                    dict.AddValue(0, 1);
                }
                else if (param.NormalGuard > 0 && param.NormalTimes >= param.NormalGuard)
                {
                    // On config 2 the guard also resets the special-shard counter.
                    if (drawRaceProps.Id == 2)
                    {
                        param.SpecialTimes = 0;
                        // Index 0 of GuardProp, or a material payout at the previous guard, gives
                        // a hero (code 1) and clears mat. Otherwise the guard gives material (code
                        // 2) and sets mat.
                        if (random.Select(drawRaceProps.GuardProp) == 0 | mat)
                        {
                            dict.AddValue(1, 1);
                            quality = (int)Quality.Orange;
                            drawType = ExDrawType.Dimming;
                            heroId = Instance.Debug_Select(items[quality],dict2, weights, drawType, random);

                            param.NormalTimes = 0;
                            mat = false;
                        }
                        else
                        {
                            dict.AddValue(2, 1);
                            var unitId = ItemConfigCategory.Instance.GetUnitQualityItemByRaceAndQuality(UnitRace.Dimming, Quality.Orange);
                            param.NormalTimes = 0;
                            mat = true;
                        }
                    }
                    else
                    {
                        // On config 1 the guard always gives an SSS-typed orange hero.
                        dict.AddValue(1, 1);
                        quality = (int)Quality.Orange;
                        drawType = ExDrawType.SSS;
                        heroId = Instance.Debug_Select(items[quality], dict2,weights, drawType, random);

                        param.NormalTimes = 0;
                    }
                }
                else if (sssProp != 0 && value < dimmingProp + sssProp)
                {
                    // Code 3: an SSS band hit resets the normal count. Config 2 draws it with
                    // Dimming type and also clears mat and the special counter.
                    dict.AddValue(3, 1);
                    quality = (int)Quality.Orange;
                    drawType = drawRaceProps.Id == 2 ? ExDrawType.Dimming : ExDrawType.SSS;
                    heroId = Instance.Debug_Select(items[quality],dict2, weights, drawType, random);
                    param.NormalTimes = 0;
                    if (drawRaceProps.Id == 2)
                    {
                        mat = false;
                        param.SpecialTimes = 0;
                    }
                }
                else if (drawRaceProps.SSOrangeHeroProp != 0 && value < dimmingProp + sssProp + drawRaceProps.SSOrangeHeroProp)
                {
                    // Code 4: SS heroes do not reset the normal count. Only dimming, guard and SSS
                    // outcomes do.
                    dict.AddValue(4, 1);
                    quality = (int)Quality.Orange;
                    heroId = Instance.Debug_Select(items[quality],dict2, weights, ExDrawType.SS, random);
                }
                else if (drawRaceProps.OrangeHeroProp != 0 && value < dimmingProp + sssProp + drawRaceProps.SSOrangeHeroProp + drawRaceProps.OrangeHeroProp)
                {
                    // Code 5: a plain orange hero, drawn without any type filter.
                    dict.AddValue(5, 1);
                    quality = (int)Quality.Orange;
                    heroId = Instance.Debug_Select(items[quality],dict2, weights, ExDrawType.None, random);
                }
                else if (drawRaceProps.QualityItemProp != 0 && value < dimmingProp + sssProp + drawRaceProps.SSOrangeHeroProp + drawRaceProps.OrangeHeroProp + drawRaceProps.QualityItemProp)
                {
                    // Code 6: star-up item band. On config 2 this also resets the special-shard
                    // counter.
                    dict.AddValue(6, 1);
                    if (drawRaceProps.Id == 2)
                    {
                        var r = ItemConfigCategory.Instance.GetUnitQualityItemByRaceAndQuality(UnitRace.Dimming, Quality.Orange);
                        param.SpecialTimes = 0;
                    }
                    else
                    {
                        var r = ItemConfigCategory.Instance.GetUnitQualityItemByRaceAndQuality(race, Quality.Orange);
                    }
                }
                else if ((drawRaceProps.OrangeChipProp != 0 && value < dimmingProp + sssProp + drawRaceProps.SSOrangeHeroProp + drawRaceProps.OrangeHeroProp + drawRaceProps.QualityItemProp + drawRaceProps.OrangeChipProp)
                || (param.SpecialGuard != 0 && param.SpecialTimes >= param.SpecialGuard))
                {
                    // The orange-shard branch is entered either by the roll (code 7) or by the
                    // special guard being reached (code 10). The roll check is repeated here to
                    // tell the two apart.
                    if (drawRaceProps.OrangeChipProp != 0 && value < dimmingProp + sssProp + drawRaceProps.SSOrangeHeroProp + drawRaceProps.OrangeHeroProp + drawRaceProps.QualityItemProp + drawRaceProps.OrangeChipProp)
                    {
                        dict.AddValue(7, 1);
                    }
                    else
                    {
                        dict.AddValue(10, 1);
                    }

                    var count = drawRaceProps.OrangeChipCount;
                    // On config 2 the shard comes from a random dimming soul stone and resets the
                    // special counter. Otherwise it is the race's orange stone.
                    if (drawRaceProps.Id == 2)
                    {
                        var r = ItemConfigCategory.Instance.GetRandomDimmingSoulStone(random);
                        param.SpecialTimes = 0;
                    }
                    else
                    {
                        var r = ItemConfigCategory.Instance.GetRaceSoulStone(race, Quality.Orange);
                    }
                }
                else if (drawRaceProps.PurpleHeroProp != 0 &&
                         value < dimmingProp + sssProp + drawRaceProps.SSOrangeHeroProp + drawRaceProps.OrangeHeroProp +
                         drawRaceProps.QualityItemProp + drawRaceProps.OrangeChipProp + drawRaceProps.PurpleHeroProp)
                {
                    // Code 8: purple heroes are drawn with no weight table, so Select gives each
                    // the default weight.
                    dict.AddValue(8, 1);
                    quality = (int)Quality.Purple;
                    heroId = Instance.Debug_Select(items[quality],dict2, null, ExDrawType.None, random);
                }
                else if (drawRaceProps.PurpleChipProp != 0 && value <= total2)
                {
                    // Code 9: purple shards take every roll left over, since value is always below
                    // total2.
                    dict.AddValue(9, 1);
                    var count = drawRaceProps.PurpleChipCount;
                    var r = ItemConfigCategory.Instance.GetRaceSoulStone(race, Quality.Purple);
                }
                // Repeat tracking is used only for multi-draw batches. Non-hero outcomes add key
                // 0, which matches no hero in the pool.
                if (times > 1)
                {
                    if(dict2 == null)
                    {
                        dict2 = Pools.GetDict<int, int>();
                    }
                    dict2.AddValue(heroId, 1);
                }
            }


            // The pooled dictionary is handed back to Pools at the end of each batch.
            Pools.Release(dict2);
        }


        /// <summary>
        /// 测试阵营抽卡（KR 版，使用 TryDrawDebugRaceKR）
        /// </summary>
        /// <param name="times"></param>
        public void Debug_DrawRaceKR(int times, int drawCount, UnitRace race = UnitRace.Human)
        {
            // Same batch loop as Debug_DrawRace, but it calls TryDrawDebugRaceKR and keeps no
            // material flag between guards.
            var dimmingNormalTimes = 0;
            var raceNormalTimes = 0;
            var specialCard = 0;
            var total = 0;
            var drawDict = new Dictionary<int, int>();
            for (int i = 0; i < times; i++)
            {
                var normalTimes = 0;
                var normalGuard = 0;
                var specialCardTimes = 0;
                var specialGuard = 0;
                if (CollectionUtil.Instance.IsDimmingRace(race))
                {
                    normalTimes = dimmingNormalTimes;
                    normalGuard = DrawRacePropConfigCategory.Instance.Get(2).GuardTimes;
                    specialCardTimes = specialCard;
                    specialGuard = 7;
                }
                else
                {
                    normalTimes = raceNormalTimes;
                    normalGuard = DrawRacePropConfigCategory.Instance.Get(1).GuardTimes;
                }

                var param = new DrawParam(normalTimes, normalGuard);
                param.SetExtra((int)race, HornType.DrawPurple, false);
                param.SpecialTimes = specialCardTimes;
                param.SpecialGuard = specialGuard;
                TryDrawDebugRaceKR(drawCount, ref param,
                    "势力抽卡", race, total, drawDict);
                if (CollectionUtil.Instance.IsDimmingRace(race))
                {
                    dimmingNormalTimes = param.NormalTimes;
                    specialCard = param.SpecialTimes;
                }
                else
                {
                    raceNormalTimes = param.NormalTimes;
                }

                total += drawCount;
            }

            var n = times * drawCount;
            
           

            Log.Warning($"debuf阵营招募测试 种族{race} 总抽数{n}");
            var info2 = string.Empty;
            for (int i = 0; i <= 10; i++)
            {
                if (drawDict.TryGetValue(i, out var times1))
                {
                    if (i == 0)
                    {
                        info2 += "四族光暗 ";
                    }
                    else if (i == 1)
                    {
                        info2 += "保底英雄 ";
                    }
                    else if (i == 2)
                    {
                        info2 += "保底升星材料 ";
                    }
                    else if (i == 3)
                    {
                        info2 += "神话 ";
                    }
                    else if (i == 4)
                    {
                        info2 += "传说 ";
                    }
                    else if (i == 5)
                    {
                        info2 += "史诗 ";
                    }
                    else if (i == 6)
                    {
                        info2 += "升星材料 ";
                    }
                    else if (i == 7)
                    {
                        info2 += "史诗碎片 ";
                    }
                    else if ( i == 8)
                    {
                        info2 += "精英英雄 ";
                    }  
                    else if ( i == 9)
                    {
                        info2 += "精英碎片 ";
                    }
                    else if (i == 10)
                    {
                        info2 += "保底史诗碎片 ";
                    }

                    info2 += $"{times1} 次 概率{times1 * 1f / n * 100f}%\n";
                }
            }

            Log.Warning(info2);
        }

        /// <summary>
        /// Same banded roll as TryDrawDebugRace with two differences. The SSS band keeps its full
        /// configured width from the first draw, and each config-2 guard draws GuardProp on its
        /// own, with no forced hero after a material payout.
        /// </summary>
        static void TryDrawDebugRaceKR(int times, ref DrawParam param, string logFrom, UnitRace race,
            int total, Dictionary<int, int> dict)
        {
             RadixHelper.UID(IdGenerater.GenerateId());
            ExDrawType drawType;
            RandomX random = RandomX.I;
            
            var pool = PlayerExtension.GetDimmingDrawPool(isLock: true);
            var weights = DrawUnitPropConfigCategory.Instance.GetDrawWeights(total, (int)Quality.Orange, DrawType.Race);
            Dictionary<int, List<int>> items;
            DrawRacePropConfig drawRaceProps;
            if (race == UnitRace.Demigod || race == UnitRace.Darkin)
            {
                drawRaceProps = DrawRacePropConfigCategory.Instance.Get(2);
                items = pool;
            }
            else
            {
                drawRaceProps = DrawRacePropConfigCategory.Instance.Get(1);
                items = PlayerExtension.GetDrawPool(isLockLeader: true, race);
            }

            var dimmingProp = drawRaceProps.DimmingProp;
            Dictionary<int, int> dict2 = null;
            for (int i = 0; i < times; i++)
            {
                param.NormalTimes++;
                param.SpecialTimes++;
                var heroId = 0;
                var quality = 0;
                drawType = ExDrawType.None;
                // The SSS width is not scaled by the normal count here.
                var sssProp = drawRaceProps.SSSOrangeHeroProp;
                var total2 = drawRaceProps.GetTotalProp();
                var value = random.Next(total2);
                // The dimming band comes first and resets only the normal count.
                if ((drawRaceProps.DimmingProp != 0 && value < dimmingProp) || drawType == ExDrawType.Dimming) //暗黑英雄
                {
                    quality = (int)Quality.Orange;
                    heroId = Instance.Debug_Select(pool[quality],dict2, weights, ExDrawType.Dimming, random);
                    param.NormalTimes = 0;
                    dict.AddValue(0, 1);
                }
                else if (param.NormalGuard > 0 && param.NormalTimes >= param.NormalGuard)
                {
                    if (drawRaceProps.Id == 2)
                    {
                        param.SpecialTimes = 0;
                        // With no mat flag, material (code 2) can come out at guard after guard if
                        // GuardProp keeps choosing it.
                        if (random.Select(drawRaceProps.GuardProp) == 0)
                        {
                            dict.AddValue(1, 1);
                            quality = (int)Quality.Orange;
                            drawType = ExDrawType.Dimming;
                            heroId = Instance.Debug_Select(items[quality], dict2, weights, drawType, random);

                            param.NormalTimes = 0;
                        }
                        else
                        {
                            dict.AddValue(2, 1);
                            var unitId = ItemConfigCategory.Instance.GetUnitQualityItemByRaceAndQuality(UnitRace.Dimming, Quality.Orange);
                            param.NormalTimes = 0;
                        }
                    }
                    else
                    {
                        dict.AddValue(1, 1);
                        quality = (int)Quality.Orange;
                        drawType = ExDrawType.SSS;
                        heroId = Instance.Debug_Select(items[quality], dict2, weights, drawType, random);

                        param.NormalTimes = 0;
                    }
                }
                else if (sssProp != 0 && value < dimmingProp + sssProp)
                {
                    // Same SSS handling as the non-KR version, minus the mat reset.
                    dict.AddValue(3, 1);
                    quality = (int)Quality.Orange;
                    drawType = drawRaceProps.Id == 2 ? ExDrawType.Dimming : ExDrawType.SSS;
                    heroId = Instance.Debug_Select(items[quality], dict2, weights, drawType, random);
                    param.NormalTimes = 0;
                    if (drawRaceProps.Id == 2)
                    {
                        param.SpecialTimes = 0;
                    }
                }
                else if (drawRaceProps.SSOrangeHeroProp != 0 && value < dimmingProp + sssProp + drawRaceProps.SSOrangeHeroProp)
                {
                    dict.AddValue(4, 1);
                    quality = (int)Quality.Orange;
                    heroId = Instance.Debug_Select(items[quality], dict2, weights, ExDrawType.SS, random);
                }
                else if (drawRaceProps.OrangeHeroProp != 0 && value < dimmingProp + sssProp + drawRaceProps.SSOrangeHeroProp + drawRaceProps.OrangeHeroProp)
                {
                    dict.AddValue(5, 1);
                    quality = (int)Quality.Orange;
                    heroId = Instance.Debug_Select(items[quality],dict2, weights, ExDrawType.None, random);
                }
                else if (drawRaceProps.QualityItemProp != 0 && value < dimmingProp + sssProp + drawRaceProps.SSOrangeHeroProp + drawRaceProps.OrangeHeroProp + drawRaceProps.QualityItemProp)
                {
                    dict.AddValue(6, 1);
                    if (drawRaceProps.Id == 2)
                    {
                        var r = ItemConfigCategory.Instance.GetUnitQualityItemByRaceAndQuality(UnitRace.Dimming, Quality.Orange);
                        param.SpecialTimes = 0;
                    }
                    else
                    {
                        var r = ItemConfigCategory.Instance.GetUnitQualityItemByRaceAndQuality(race, Quality.Orange);
                    }
                }
                else if ((drawRaceProps.OrangeChipProp != 0 && value < dimmingProp + sssProp + drawRaceProps.SSOrangeHeroProp + drawRaceProps.OrangeHeroProp + drawRaceProps.QualityItemProp + drawRaceProps.OrangeChipProp)
                        || (param.SpecialGuard != 0 && param.SpecialTimes >= param.SpecialGuard))
                {
                    if (drawRaceProps.OrangeChipProp != 0 && value < dimmingProp + sssProp + drawRaceProps.SSOrangeHeroProp + drawRaceProps.OrangeHeroProp + drawRaceProps.QualityItemProp + drawRaceProps.OrangeChipProp)
                    {
                        dict.AddValue(7, 1);
                    }
                    else
                    {
                        dict.AddValue(10, 1);
                    }

                    var count = drawRaceProps.OrangeChipCount;
                    if (drawRaceProps.Id == 2)
                    {
                        var r = ItemConfigCategory.Instance.GetRandomDimmingSoulStone(random);
                        param.SpecialTimes = 0;
                    }
                    else
                    {
                        var r = ItemConfigCategory.Instance.GetRaceSoulStone(race, Quality.Orange);
                    }
                }
                else if (drawRaceProps.PurpleHeroProp != 0 &&
                         value < dimmingProp + sssProp + drawRaceProps.SSOrangeHeroProp + drawRaceProps.OrangeHeroProp +
                         drawRaceProps.QualityItemProp + drawRaceProps.OrangeChipProp + drawRaceProps.PurpleHeroProp)
                {
                    dict.AddValue(8, 1);
                    quality = (int)Quality.Purple;
                    heroId = Instance.Debug_Select(items[quality],dict2, null, ExDrawType.None, random);
                }
                else if (drawRaceProps.PurpleChipProp != 0 && value <= total2)
                {
                    dict.AddValue(9, 1);
                    var count = drawRaceProps.PurpleChipCount;
                    var r = ItemConfigCategory.Instance.GetRaceSoulStone(race, Quality.Purple);
                }
                if (times > 1)
                {
                    if(dict2 == null)
                    {
                        dict2 = Pools.GetDict<int, int>();
                    }
                    dict2.AddValue(heroId, 1);
                }
            }


            Pools.Release(dict2);
        }
        
        /// <summary>
        /// 测试友情抽卡
        /// </summary>
        /// <param name="times"></param>
        public void Debug_DrawFriend(int times)
        {
            // Friend draws pass 0 for both positional DrawParam arguments and set no accumulation
            // fields. Tallying is the same as in Debug_DrawTheme.
            var param = new DrawParam(0, 0);
            var cards = new int[10];
            var exDrawTypes = new ExDrawType[10];
            var info = string.Empty;
            var qualityCards = new Dictionary<int, int> {[0] = 0, [1] = 0, [2] = 0, [3] = 0};
            var cardTypes = new Dictionary<ExDrawType, int>();
            for (int i = 0; i < times; i++)
            {
                // MaxQuality is set again before every ten-pull because PreDraw caps rolled
                // qualities at it.
                param.MaxQuality = (int)Quality.Orange;
                info += TryDebugDraw(ref param, i * 10, cards, exDrawTypes, DrawType.Friend);
                for (int j = 0; j < cards.Length; j++)
                {
                    qualityCards.AddValue(cards[j], 1);
                    if (cards[j] < 66 && cards[j].IsQualityGreaterOrEqual(Quality.Orange))
                    {
                        cardTypes.AddValue(exDrawTypes[j], 1);
                    }
                }
            }

            var total = times * 10;

            Log.Warning(info);
            Log.Warning($"{times * 10}次友情招募结果:");
            foreach (var kv in qualityCards)
            {
                var msg = $"{GetQualityTip((Quality) kv.Key)}共{kv.Value}次，几率为：{100f * kv.Value / total}%";
                if (kv.Key < 66 && kv.Key.IsQualityGreaterOrEqual(Quality.Orange))
                {
                    msg += "\t";
                    foreach (ExDrawType item in Enum.GetValues(typeof(ExDrawType)))
                    {
                        if (cardTypes.ContainsKey(item))
                        {
                            var ct = cardTypes[item];
                            msg += $"{GetExtDrawTypeTip(item)}:{ct}次|{100f * ct / kv.Value}%  ";
                        }
                    }
                }

                Log.Warning(msg);
            }
        }

        /// <summary>
        /// The ticket item id is 1810 plus the race value, so race value 2 selects item 1812.
        /// DoDebug_SoulStone treats only 1810 itself as the dimming stone.
        /// </summary>
        public void Debug_SoulStone(int times, UnitRace race = UnitRace.None)
        {
            DoDebug_SoulStone(times, 1810 + (int) race);
        }

        /// <summary>
        /// Same as Debug_SoulStone, but the item id is 1790 plus the race value.
        /// </summary>
        public void Debug_SpecialSoulStone(int times, UnitRace race = UnitRace.None)
        {
            DoDebug_SoulStone(times, 1790 + (int) race);
        }

        /// <summary>
        /// 测试灵魂石抽卡
        /// </summary>
        /// <param name="times"></param>
        public void DoDebug_SoulStone(int times, int itemId)
        {
            // Draws `times` cards with a soul-stone ticket. The weight bands come from keys in the
            // item's Other data, out of a budget of 10000, and whatever weight is left goes to the
            // ticket's own quality pool.
            var data = ItemConfigCategory.Instance.Get(itemId);
            // Only GachaTicket items have the band keys this method reads, so any other item is
            // rejected.
            if (data == null || data.ItemType != ItemType.GachaTicket)
            {
                Log.Error($"调试了错误的物品ID: {itemId}");
                return;
            }

            var itemQuality = data.Quality;
            // Only item 1810 gets the delayed dimming band below.
            var isDimmingStone = data.Id == 1810;
            // Records where the dimming band landed in bandWeights, since bands are added only
            // when their pool is non-empty.
            int dimmingPropIndex = -1; //在权重列表中的下标
            int specialTimes = 0; //非灵魂石抽卡次数，暗黑不保底
            var bandPools = new List<List<int>>();
            var bandWeights = new List<int>();
            var maxWeight = 10000;
            var blueProp = data.Other.QueryInt("BlueProp", 0);
            List<int> dic;
            // A band is added only when its prop is positive and its pool has heroes. Otherwise
            // its weight stays in the remainder.
            if (blueProp > 0)
            {
                dic = PlayerExtension.GetSoulStonePool(true, 2, data.ChildType, ExDrawType.None, null);
                if (dic != null && dic.Count > 0)
                {
                    // Example: BlueProp 2000, SSProp 500 and SSSProp 100 leave 10000 - 2600 = 7400
                    // for the base pool.
                    maxWeight -= blueProp;
                    bandWeights.Add(blueProp);
                    bandPools.Add(dic);
                }
            }

            var SSProp = data.Other.QueryInt("SSProp", 0);
            if (SSProp > 0)
            {
                dic = PlayerExtension.GetSoulStonePool(true, 3, data.ChildType, ExDrawType.SS, null);
                if (dic != null && dic.Count > 0)
                {
                    maxWeight -= SSProp;
                    bandWeights.Add(SSProp);
                    bandPools.Add(dic);
                }
            }

            var SSSProp = data.Other.QueryInt("SSSProp", 0);
            if (SSSProp > 0)
            {
                dic = PlayerExtension.GetSoulStonePool(true, 3, data.ChildType, ExDrawType.SSS, null);
                if (dic != null && dic.Count > 0)
                {
                    maxWeight -= SSSProp;
                    bandWeights.Add(SSSProp);
                    bandPools.Add(dic);
                }
            }

            var dimmingProp = data.Other.QueryInt("DimmingProp", 0);
            if (dimmingProp > 0)
            {
                dic = PlayerExtension.GetSoulStonePool(true, 3, data.ChildType, ExDrawType.Dimming, null);
                if (dic != null && dic.Count > 0)
                {
                    // The index is taken before the Add, so it points at the dimming entry.
                    dimmingPropIndex = bandWeights.Count;
                    maxWeight -= dimmingProp;
                    bandWeights.Add(dimmingProp);
                    bandPools.Add(dic);
                }
            }

            // If the bands use up all 10000, or more, the base pool is left out.
            if (maxWeight > 0)
            {
                dic = PlayerExtension.GetSoulStonePool(true, itemQuality, data.ChildType, ExDrawType.None, null);
                if (dic != null && dic.Count > 0)
                {
                    bandWeights.Add(maxWeight);
                    bandPools.Add(dic);
                }
            }

            // With no bands at all, the weighted pick below would have nothing to choose from, so
            // the method stops here.
            if (bandWeights.Count == 0)
            {
                Log.Error($"[{itemId}] 没有可以用的灵魂石卡池，请检查！");
                return;
            }

            var qualityCards = new Dictionary<int, int>();
            var cardTypes = new Dictionary<ExDrawType, int>();
            var info = string.Empty;
            var n = times;
            // Hero weights use the table for the maximum draw count, so they do not change during
            // the run.
            var weightBase = DrawUnitPropConfigCategory.Instance.GetDrawWeights(
                DrawUnitPropConfigCategory.Instance.MaxDrawCount, (int)Quality.Orange, DrawType.None);
            for (int i = 0; i < n; i++)
            {
                // For the dimming stone the dimming band is switched off until more than 10 draws
                // in a row have missed Darkin and Demigod. Drawing one resets that streak.
                if (isDimmingStone && dimmingPropIndex >= 0 && bandWeights.Count > dimmingPropIndex)
                {
                    // The band's weight is read back from config when it reopens, because it was
                    // zeroed in place.
                    if (specialTimes > 10)
                    {
                        //抽10次后，才开始掉四族光暗
                        bandWeights[dimmingPropIndex] = data.Other.QueryInt("DimmingProp", 0);
                    }
                    else
                    {
                        bandWeights[dimmingPropIndex] = 0;
                    }
                }

                // First a band is chosen by weight, then a hero inside it. ExDrawType.All lets
                // Select take orange heroes of any type in that band.
                var selectIndex = RandomX.I.Select(bandWeights);
                var pool = bandPools[selectIndex];
                var id = Debug_Select(pool, null, weightBase, ExDrawType.All);
                var unitConfig = UnitConfigCategory.Instance.Get(id);
                var quality = unitConfig.Quality;
                qualityCards.AddValue(quality, 1);
                // Only orange-or-higher cards are logged one by one. Dimming results get a row of
                // stars so they are easy to spot.
                if (quality.IsQualityGreaterOrEqual(Quality.Orange))
                {
                    var type = unitConfig.GetUnitExDrawType();
                    info += $"\n[第{i + 1}抽]获得 {GetExtDrawTypeTip(type)} 卡牌[{UnitHelper.Instance.GetUnitTopName(id)}] {(type == ExDrawType.Dimming ? "***************" : "")}";
                    cardTypes.AddValue(unitConfig.GetUnitExDrawType(), 1);
                }

                // Only the dimming stone tracks the Darkin/Demigod streak that gates its dimming
                // band.
                if (isDimmingStone)
                {
                    var race = UnitConfigCategory.Instance.GetUnitRace(id);
                    if (race == UnitRace.Darkin || race == UnitRace.Demigod)
                    {
                        specialTimes = 0;
                    }
                    else
                    {
                        specialTimes++;
                    }
                }
            }

            Log.Warning(info);
            Log.Warning($"{n}次 [{itemId}] 招募结果:");
            foreach (var kv in qualityCards)
            {
                var msg = $"{GetQualityTip((Quality) kv.Key)}共{kv.Value}次，几率为：{100f * kv.Value / n}%";
                if (kv.Key < 66 && kv.Key.IsQualityGreaterOrEqual(Quality.Orange))
                {
                    msg += "\t";
                    foreach (ExDrawType item in Enum.GetValues(typeof(ExDrawType)))
                    {
                        if (cardTypes.ContainsKey(item))
                        {
                            var ct = cardTypes[item];
                            msg += $"{GetExtDrawTypeTip(item)}:{ct}次|{100f * ct / kv.Value}%  ";
                        }
                    }
                }

                Log.Warning(msg);
            }
        }

        /// <summary>
        /// 晶核招募
        /// </summary>
        /// <param name="times"></param>
        public void Debug_RaceDrawAccu(int times, UnitRace race = UnitRace.Human)
        {
            // Runs `times` crystal-core draws for one race and logs per-hero rates and a type
            // breakdown. Ids without a UnitConfig are reported as items.
            var qualityCards = new Dictionary<int, int>();
            var cardTypes = new Dictionary<ExDrawType, int>();
            var random = RandomX.I;
            for (int i = 0; i < times; i++)
            {
                // For dimming races, 70 draws in 100 on average give the fixed item below and no
                // hero.
                var isMatUsed = CollectionUtil.Instance.IsDimmingRace(race) && random.Next(100) < 70;
                int id = 0;
                if (isMatUsed)
                {
                    id = 1520; //道具 史诗晶核 这个id写死
                }
                else
                {
                    // RaceDrawAccu returns -1 on its error paths. -1 has no UnitConfig, so it
                    // lands in the item rows.
                    id = RaceDrawAccu(null, (int) race, true, random);
                }

                if (!qualityCards.ContainsKey(id))
                    qualityCards[id] = 0;
                qualityCards[id]++;
            }

            Log.Warning($"{times}次 [{race}] 晶核招募结果:");
            var cardTotal = 0;
            // The first pass counts hero results and groups them by ExDrawType so that later
            // percentages have a denominator.
            foreach (var kv in qualityCards)
            {
                var unitConfig = UnitConfigCategory.Instance.Get(kv.Key);
                if (unitConfig != null)
                {
                    cardTotal += kv.Value;
                    var type = unitConfig.GetUnitExDrawType();
                    if (!cardTypes.ContainsKey(type))
                    {
                        cardTypes[type] = 0;
                    }

                    cardTypes[type] += kv.Value;
                }
            }

            // Everything that is not a hero, including -1 error results, counts as an item.
            var itemTotal = times - cardTotal;
            foreach (var kv in qualityCards)
            {
                var unitConfig = UnitConfigCategory.Instance.Get(kv.Key);
                if (unitConfig != null)
                {
                    var type = unitConfig.GetUnitExDrawType();
                    // Fix64 keeps the percentage in fixed-point arithmetic. The per-hero rate is
                    // relative to hero results, not to all draws.
                    Log.Warning($"{GetExtDrawTypeTip(type)} [{UnitHelper.Instance.GetUnitTopName(kv.Key)}]： {kv.Value}次|{Fix64.New(kv.Value) * 100 / cardTotal}%");
                }
                else
                {
                    Log.Warning($"道具 [{kv.Key}]： {kv.Value}次");
                }
            }

            Log.Warning($"英雄次数:{cardTotal}|{Fix64.New(cardTotal) * 100 / times}%  道具次数:{itemTotal}|{Fix64.New(itemTotal) * 100 / times}%");
            // The type breakdown is skipped when no hero came out, which avoids dividing by zero.
            if (cardTotal > 0)
            {
                var msg = string.Empty;
                foreach (ExDrawType item in Enum.GetValues(typeof(ExDrawType)))
                {
                    if (cardTypes.ContainsKey(item))
                    {
                        var ct = cardTypes[item];
                        msg += $"{GetExtDrawTypeTip(item)}:{ct}次|{100f * ct / cardTotal}%  ";
                    }
                }

                Log.Warning(msg);
            }
        }

        /// <summary>
        /// 调试抽卡
        /// </summary>
        public int Debug_Select(List<int> pool, Dictionary<int, int> cards, Dictionary<int, int> props,
            ExDrawType exDrawType = ExDrawType.None, RandomX random = null, HashSet<int> exclude = null, Dictionary<int, int> extProps = null)
        {
            // Calls Select with no player, so the per-player disabled check is made for a null
            // player.
            return Select(null, pool, cards, props, exDrawType, random, exclude, extProps);
        }

        /// <summary>
        /// Draws an ExDrawType from the draw type's common weights. The weighted index is cast
        /// straight to the enum. random is used as given, with no fallback, so callers must pass
        /// one.
        /// </summary>
        public ExDrawType GetMaxExDrawType(DrawType drawType, RandomX random = null)
        {
            var values = DrawPropConfigCategory.Instance.GetCommonProps((int)drawType);
            return (ExDrawType)random.Select(values);
        }

        /// <summary>
        /// Maps the four known qualities to star labels. Any other value, such as a unit id from a
        /// special slot, prints its enum name.
        /// </summary>
        public string GetQualityTip(Quality quality)
        {
            var qualityDesc = string.Empty;
            switch (quality)
            {
                case Quality.Green:
                    qualityDesc = "2星";
                    break;
                case Quality.Blue:
                    qualityDesc = "3星";
                    break;
                case Quality.Purple:
                    qualityDesc = "4星";
                    break;
                case Quality.Orange:
                    qualityDesc = "5星";
                    break;
                default:
                    qualityDesc = quality.ToString();
                    break;
            }

            return qualityDesc;
        }

        /// <summary>
        /// SS, SSS, Dimming and Special have their own labels. Every other type, including None and
        /// All, falls back to the epic label.
        /// </summary>
        public string GetExtDrawTypeTip(ExDrawType exDrawType)
        {
            var drawDesc = string.Empty;
            switch (exDrawType)
            {
                case ExDrawType.SS:
                    drawDesc = "<传说5星>";
                    break;
                case ExDrawType.SSS:
                    drawDesc = "<**神话5星**>";
                    break;
                case ExDrawType.Dimming:
                    drawDesc = "<光暗5星>";
                    break;
                case ExDrawType.Special:
                    drawDesc = "<**特殊5星**>";
                    break;
                default:
                    drawDesc = "<史诗5星>";
                    break;
            }

            return drawDesc;
        }

        /// <summary>
        /// Types without their own case, such as None and Race, get the default label.
        /// </summary>
        public string GetDrawTypeTip(DrawType drawType)
        {
            var desc = string.Empty;
            switch (drawType)
            {
                case DrawType.Normal:
                    desc = "普通招募";
                    break;
                case DrawType.Friend:
                    desc = "好友招募";
                    break;
                case DrawType.Score:
                    desc = "积分招募";
                    break;
                case DrawType.Theme:
                    desc = "主题招募";
                    break;
                default:
                    desc = "时光招募";
                    break;
            }

            return desc;
        }

        /// <summary>
        /// Resolves one ten-pull into heroes and returns log text for its orange cards. PreDraw
        /// fills cards and exDrawTypes first, then each slot is turned into a hero id from the
        /// race's pool.
        /// </summary>
        public string TryDebugDraw(ref DrawParam param, int totalTimes, int[] cards, ExDrawType[] exDrawTypes,
            DrawType drawType, UnitRace race = UnitRace.None)
        {
            var msg = string.Empty;
            //十连抽
            var total = 10;
            ExDrawType exDrawType;
            RandomX random = RandomX.I;

            // PreDraw must run first: it changes param's pity counters and decides each slot's
            // quality and type, and the loop below only reads the result.
            PreDraw(ref param, cards, exDrawTypes, drawType, random);

            // The pool is keyed by quality, so a slot's quality value indexes it directly.
            Dictionary<int, List<int>> items = PlayerExtension.GetDrawPool(true, race);
            Dictionary<int, int> weights = DrawUnitPropConfigCategory.Instance.GetDrawWeights(totalTimes, (int)Quality.Orange, drawType);
            
            Dictionary<int, int> dict = null;
            for (int i = 0; i < total; i++)
            {
                var index = i + 1;
                exDrawType = exDrawTypes[i];
                int heroId = 0;
                var quality = 0;
                // Slot values of 66 or more are unit ids placed there by the special-card logic.
                // They are used as is, and quality stays 0, so they are not logged.
                if (cards[i] >= 66)
                {
                    heroId = cards[i];
                }
                else
                {
                    quality = cards[i];
                    if (quality.IsQualityGreaterOrEqual(Quality.Orange))
                    {
                        if (heroId == 0)
                        {
                            heroId = Debug_Select(items[quality], dict, weights, exDrawType, random);
                        }

                        // A result of 0 is treated as no matching hero for that quality and type.
                        // The slot drops to purple and is drawn again from the purple pool.
                        if (heroId == 0)
                        {
                            Log.Error($"***{drawType}没有{GetQualityTip((Quality)quality)}-{GetExtDrawTypeTip(exDrawType)}卡池***");
                            quality = (int)Quality.Purple;
                        }
                    }

                    if (heroId == 0)
                    {
                        heroId = Debug_Select(items[quality], dict, weights, exDrawType, random);
                    }

                    // Repeat counts for this ten-pull are kept so Select lowers the odds of
                    // drawing the same hero twice. Special unit-id slots are not counted.
                    if (total > 1)
                    {
                        if(dict == null)
                        {
                            dict = Pools.GetDict<int, int>();
                        }
                        dict.AddValue(heroId, 1);
                    }
                }

                if (quality.IsQualityGreaterOrEqual(Quality.Orange))
                {
                    // Draw numbers are counted across the run: slot 3 of a ten-pull that starts
                    // after 40 draws prints as draw 43.
                    msg += $"\n[第{index + totalTimes}抽]获得{GetExtDrawTypeTip(exDrawType)}卡牌[{UnitHelper.Instance.GetUnitTopName(heroId)}]";
                    var config = UnitConfigCategory.Instance.Get(heroId);
                    // Reports when the chosen hero's own type differs from the slot's requested
                    // type, which shows up when ExDrawType.All or fallback pools are in play.
                    if (config.GetUnitExDrawType() != exDrawType)
                    {
                        msg += "  不匹配招募类型[" + GetExtDrawTypeTip(config.GetUnitExDrawType()) + "]";
                    }
                }
            }
            
            Pools.Release(dict);

            return msg;
        }

        /// <summary>
        /// 十连预抽，确定每抽的品质与招募类型
        /// </summary>
        public DrawResult PreDraw(ref DrawParam param, int[] cards, ExDrawType[] exDrawTypes, DrawType type, RandomX random = null)
        {
            // Decides the quality and ExDrawType of every slot in a ten-pull and updates the pity
            // counters in param. It returns the 1-based slot positions where guards or forced
            // types fired. At most three oranges are allowed per ten-pull, except for Score draws
            // in the random branch.
            var result = default(DrawResult);
            var purpleCount = 0;
            var orangeCount = 0;
            if (random == null)
            {
                random = RandomX.I;
            }

            // All counters are per slot, so a ten-pull advances them by cards.Length.
            var count = cards.Length;
            // The four task-special oranges are counted in advance, so the cap leaves no room for
            // further orange guards this ten-pull.
            if (param.TaskSpecialTenDraw)
            {
                orangeCount += 4;
            }

            // A special-card guard due within this ten-pull also takes an orange slot in advance.
            if (param.SpecialCard > 0 && param.SpecialTimes + count >= param.SpecialGuard)
            {
                orangeCount++;
            }

            // Every counter rises before any check on a slot, so a guard of N fires on the N-th
            // draw since its last reset.
            for (int i = 0; i < count; i++)
            {
                exDrawTypes[i] = ExDrawType.None;
                param.SpecialTimes++;
                param.NormalTimes++;
                param.OrangeSSSTimes++;
                param.OrangeSSTimes++;
                param.DimmingTimes++;
                if (param.TaskSpecialTenDraw)
                {
                    // Task-special slots become orange of a type drawn from the mode's common
                    // props. They skip all guards and are already counted in orangeCount. Other
                    // slots in that ten-pull go straight to the random roll.
                    if (ListHelper.Contains(param.TaskSpecialIndexArr, i))
                    {
                        exDrawTypes[i] = GetMaxExDrawType(type, random);
                        result.GuardNormal = i + 1;
                        cards[i] = (int)Quality.Orange;
                        AfterPreDrawType(ref param, param.MaxQuality, exDrawTypes[i]);
                        continue;
                    }
                }
                else
                {
                    // The special card can be guaranteed at most once per ten-pull. The slot holds
                    // the card's unit id instead of a quality.
                    if (param.SpecialCard > 0 && param.SpecialTimes >= param.SpecialGuard && result.GuardSpecial == 0)
                    {
                        result.GuardSpecial = i + 1;
                        param.SpecialTimes = 0;
                        cards[i] = param.SpecialCard;
                        var specialConfig = UnitConfigCategory.Instance.Get(param.SpecialCard);
                        // With no config for the card, the slot keeps the id but its type stays
                        // None and no counter is reset.
                        if (specialConfig == null)
                        {
                            continue;
                        }

                        exDrawTypes[i] = specialConfig.GetUnitExDrawType();
                        AfterPreDrawType(ref param, specialConfig.Quality, exDrawTypes[i]);
                        continue;
                    }

                    // The guards below apply only while the orange cap has room and MaxQuality
                    // allows orange.
                    if (orangeCount < 3 && param.MaxQuality.IsQualityGreaterOrEqual(Quality.Orange))
                    {
                        // Guard priority when several are due at once: normal, then dimming, then
                        // SSS guard, then SSS chance, then SS guard. Only the first one fires on a
                        // slot.
                        if (param.NormalGuard > 0 && param.NormalTimes >= param.NormalGuard)
                        {
                            orangeCount++;
                            exDrawTypes[i] = GetMaxExDrawType(type, random);
                            result.GuardNormal = i + 1;
                            cards[i] = param.MaxQuality;
                            AfterPreDrawType(ref param, param.MaxQuality, exDrawTypes[i]);
                            continue;
                        }

                        // The dimming guard forces a dimming-type orange. AfterPreDrawType then
                        // also clears the SSS and SS counters.
                        if (param.DimmingGuard > 0 && param.DimmingTimes >= param.DimmingGuard)
                        {
                            orangeCount++;
                            exDrawTypes[i] = ExDrawType.Dimming;
                            result.Dimming = i + 1;
                            cards[i] = param.MaxQuality;
                            AfterPreDrawType(ref param, param.MaxQuality, exDrawTypes[i]);
                            continue;
                        }

                        if (param.OrangeSSSGuard > 0 && param.OrangeSSSTimes >= param.OrangeSSSGuard)
                        {
                            orangeCount++;
                            exDrawTypes[i] = ExDrawType.SSS;
                            result.OrangeSSS = i + 1;
                            cards[i] = param.MaxQuality;
                            AfterPreDrawType(ref param, param.MaxQuality, exDrawTypes[i]);
                            continue;
                        }

                        // The SSS chance is a percent test per slot. For example, OrangeSSSProps
                        // 20 hits about one slot in five until an SSS or dimming result clears it.
                        if (param.OrangeSSSProps > 0 && random.Next(100) < param.OrangeSSSProps)
                        {
                            orangeCount++;
                            exDrawTypes[i] = ExDrawType.SSS;
                            result.OrangeSSS = i + 1;
                            cards[i] = param.MaxQuality;
                            AfterPreDrawType(ref param, param.MaxQuality, exDrawTypes[i]);
                            continue;
                        }

                        if (param.OrangeSSGuard > 0 && param.OrangeSSTimes >= param.OrangeSSGuard)
                        {
                            orangeCount++;
                            exDrawTypes[i] = ExDrawType.SS;
                            result.OrangeSS = i + 1;
                            cards[i] = param.MaxQuality;
                            AfterPreDrawType(ref param, param.MaxQuality, exDrawTypes[i]);
                            continue;
                        }
                    }
                }

                // The random roll uses weights that depend on NormalTimes, so the odds can change
                // as the normal count grows.
                var (quality, exDrawType) = RandomDraw(ref param, random, type, param.NormalTimes);
                // A roll of the special card becomes purple once three oranges are already out,
                // except for Score draws. Otherwise it keeps the card's unit id and counts as
                // orange.
                if (param.SpecialCard > 0 && quality == param.SpecialCard)
                {
                    if (orangeCount >= 3 && type != DrawType.Score)
                    {
                        quality = (int)Quality.Purple;
                        exDrawType = ExDrawType.None;
                        purpleCount++;
                        AfterPreDrawType(ref param, quality, exDrawType);
                    }
                    else
                    {
                        orangeCount++;
                        param.SpecialTimes = 0;
                        var specialConfig = UnitConfigCategory.Instance.Get(param.SpecialCard);
                        if (specialConfig != null)
                        {
                            AfterPreDrawType(ref param, specialConfig.Quality, specialConfig.GetUnitExDrawType());
                        }
                    }
                }
                else
                {
                    // Rolled qualities above MaxQuality are capped at MaxQuality.
                    if (quality.IsQualityGreater(param.MaxQuality))
                    {
                        quality = param.MaxQuality;
                    }

                    // Example of the cap: with three oranges already out this ten-pull, a fourth
                    // orange roll becomes purple with type None.
                    if (quality.IsQualityGreaterOrEqual(Quality.Orange))
                    {
                        if (orangeCount >= 3 && type != DrawType.Score)
                        {
                            quality = (int)Quality.Purple;
                            exDrawType = ExDrawType.None;
                        }
                        else
                        {
                            orangeCount++;
                        }
                    }

                    if (quality == (int)Quality.Purple)
                    {
                        purpleCount++;
                    }

                    // For DrawType.None the tenth slot is forced purple when the ten-pull had no
                    // purple or orange. That promotion goes through AfterPreDrawType, where purple
                    // resets nothing.
                    if (param.AccuPurple && i == count - 1 && orangeCount == 0 && purpleCount == 0 &&
                        param.MaxQuality.IsQualityGreaterOrEqual(Quality.Purple))
                    {
                        quality = (int)Quality.Purple;
                        exDrawType = ExDrawType.None;
                        purpleCount++;
                    }

                    AfterPreDrawType(ref param, quality, exDrawType);
                }

                cards[i] = quality;
                exDrawTypes[i] = exDrawType;
            }

            return result;
        }

        /// <summary>
        /// Resets the pity counters that the drawn type satisfies. Lower qualities reset nothing. A
        /// counter is reset only when its guard is enabled, so counters of disabled guards keep
        /// counting.
        /// </summary>
        void AfterPreDrawType(ref DrawParam param, int quality, ExDrawType exDrawType)
        {
            if (quality.IsQualitySmaller((int)Quality.Orange))
            {
                return;
            }

            // An SSS result also clears the SSS chance and the SS counter, since an SSS counts
            // toward the SS guard as well.
            if (param.OrangeSSSGuard > 0 && exDrawType == ExDrawType.SSS)
            {
                param.OrangeSSSTimes = 0;
                param.OrangeSSSProps = 0;
                param.OrangeSSTimes = 0;
            }

            if (param.OrangeSSGuard > 0 && exDrawType == ExDrawType.SS)
            {
                param.OrangeSSTimes = 0;
            }

            // A dimming result clears the dimming, SSS and SS counters and the SSS chance.
            if (param.DimmingGuard > 0 && exDrawType == ExDrawType.Dimming)
            {
                param.DimmingTimes = 0;
                param.OrangeSSSTimes = 0;
                param.OrangeSSSProps = 0;
                param.OrangeSSTimes = 0;
            }

            // Any orange-or-higher result resets the normal guard count when that guard is
            // enabled.
            if (param.NormalGuard > 0)
            {
                param.NormalTimes = 0;
            }
        }

        /// <summary>
        /// 按权重从卡池选出英雄，已抽到的英雄权重递减
        /// </summary>
        public int Select(Player player, List<int> pool, Dictionary<int, int> cards, Dictionary<int, int> props,
            ExDrawType exDrawType = ExDrawType.None, RandomX random = null, HashSet<int> exclude = null,
            Dictionary<int, int> extProps = null)
        {
            // Picks one hero id from pool by weight. Excluded, missing, limited and disabled ids
            // are skipped. Orange-or-higher heroes must match exDrawType and take their weight
            // from props. Everything else gets 1000. Heroes already drawn in cards are
            // down-weighted before the pick.
            if (exclude == null)
            {
                // With no exclude set given, the configured global exclusions apply.
                exclude = DrawUnitPropConfigCategory.Instance.GetExclude();
            }

            // The weight map comes from Pools and is released before returning, so it must not
            // escape this method.
            var weights = Pools.GetDict<int, int>();
            foreach (var id in pool)
            {
                if (exclude.Contains(id))
                {
                    continue;
                }

                var config = UnitConfigCategory.Instance.Get(id);
                if (config == null || config.IsLimitDraw || UnitConfigCategory.Instance.IsUnitDisable(id, player))
                {
                    continue;
                }

                // The type filter and the props lookup apply only to orange or higher. Lower
                // qualities always get the default weight.
                if (config.Quality.IsQualityGreaterOrEqual(Quality.Orange))
                {
                    if (!config.IsMatchExDrawType(exDrawType))
                    {
                        continue;
                    }

                    // With a props table, an orange hero missing from it gets weight 0 and cannot
                    // be drawn. Extra weight is added only when the base weight is positive.
                    if (props != null)
                    {
                        if (props.TryGetValue(id, out var weight))
                        {
                            weights[id] = weight;
                            if (weight > 0 && extProps != null && extProps.TryGetValue(id, out var extWeight))
                            {
                                weights[id] += extWeight;
                            }
                        }
                        else
                        {
                            weights[id] = 0;
                        }
                    }
                }

                // Anything not set above, including orange heroes when props is null, defaults to
                // 1000.
                if (!weights.ContainsKey(id))
                {
                    weights[id] = 1000;
                }
            }

            // Each earlier copy in cards lowers the weight by 20%, up to 80%. A weight of 1000
            // drawn twice becomes 1000 - 1000 * 40 / 100 = 600. Five or more copies leave 200.
            if (cards != null)
            {
                foreach (var kv in cards)
                {
                    if (weights.TryGetValue(kv.Key, out var weight))
                    {
                        var reduce = 20 * kv.Value;
                        if (reduce > 80)
                        {
                            reduce = 80;
                        }

                        weights[kv.Key] = weight - weight * reduce / 100;
                    }
                }
            }

            // The pick is made over the map's keys, so the result is a hero id. It falls back to
            // the shared RandomX when no generator is given.
            var result = (random ?? RandomX.I).Select(weights);
            Pools.Release(weights);
            return result;
        }

        /// <summary>
        /// 晶核招募抽取
        /// </summary>
        public int RaceDrawAccu(Player player, int race, bool isUnlockLeader, RandomX random)
        {
            // Index 1 of the race prop table is treated as an item outcome this method cannot
            // produce, so it logs and returns -1. Every other index draws an orange hero.
            var props = GetRaceDrawAccuProp(race);
            var index = random.Select(props);
            if (index == 1)
            {
                Log.Error($"晶核招募[{(UnitRace) race}] 招募到未配置的道具！");
                return -1;
            }

            var quality = (int)Quality.Orange;
            var exDrawType = ExDrawType.All;
            // The pool may lack an orange entry, for example when isUnlockLeader filters it out.
            // That case returns -1 rather than failing inside Select.
            var items = PlayerExtension.GetDrawPool(isUnlockLeader, (UnitRace) race);
            if (items == null || !items.ContainsKey(quality))
            {
                Log.Error($"晶核招募[{(UnitRace) race}] 不存在对应的史诗池, 解锁先锋|{isUnlockLeader}");
                return -1;
            }

            // Weights for the maximum draw count are used, and ExDrawType.All accepts orange
            // heroes of any type.
            var weights = DrawUnitPropConfigCategory.Instance.GetDrawWeights(
                DrawUnitPropConfigCategory.Instance.MaxDrawCount, quality, DrawType.None);
            return Select(player, items[quality], null, weights, exDrawType, random);
        }

        /// <summary>
        /// 按权重随机品质和招募类型
        /// </summary>
        internal static (int, ExDrawType) RandomDraw(ref DrawParam param, RandomX random, DrawType type, int index)
        {
            // Draws a quality and a type from the draw type's weight table for draw index `index`.
            // Picks above 3 stand for orange with a type: a pick of 4 gives quality 3 and
            // ExDrawType value 1.
            var weights = DrawPropConfigCategory.Instance.GetWeights((int) type, index);
            var exDrawType = ExDrawType.None;
            var quality = random.Select(weights);
            var maxQuality = 3;
            if (quality > maxQuality)
            {
                exDrawType = (ExDrawType) (quality - maxQuality);
                quality = maxQuality;
                // A Special pick becomes the special card's unit id when one is set. Otherwise it
                // is a plain orange of type None.
                if (exDrawType == ExDrawType.Special)
                {
                    if (param.SpecialCard > 0)
                    {
                        quality = param.SpecialCard;
                    }
                    else
                    {
                        exDrawType = ExDrawType.None;
                    }
                }
            }

            return (quality, exDrawType);
        }

        #region 卡池组装
        /// <summary>
        /// Hero ids grouped by quality, for every drawable hero Awake accepts.
        /// </summary>
        public Dictionary<int, List<int>> Configs { get;private set; }
        /// <summary>
        /// The same grouping, limited to heroes whose UnitType is Guard.
        /// </summary>
        public Dictionary<int, List<int>> GuardConfigs { get;private set; }

        //光暗
        public Dictionary<int, List<int>> DimmingConfigs { get; private set; }
        /// <summary>
        /// Guard-type Darkin and Demigod heroes by quality.
        /// </summary>
        public Dictionary<int, List<int>> GuardDimmingConfigs { get; private set; }
        //普通
        public Dictionary<int, List<int>> CommonConfigs { get; private set; }
        /// <summary>
        /// Guard-type heroes of every other race, by quality.
        /// </summary>
        public Dictionary<int, List<int>> GuardCommonConfigs { get; private set; }
        /// <summary>
        /// Race value, then quality, then hero ids, for every accepted hero.
        /// </summary>
        public Dictionary<int, Dictionary<int, List<int>>> RaceConfigs { get; private set; }
        /// <summary>
        /// Race, quality and ids as in RaceConfigs, limited to Guard-type heroes.
        /// </summary>
        public Dictionary<int, Dictionary<int, List<int>>> RaceGuardConfigs { get; private set; }

        /// <summary>
        /// Builds every pool from UnitConfig in one pass. A new dictionary is created for each
        /// property, so calling Awake again rebuilds them from scratch.
        /// </summary>
        public void Awake()
        {
            this.Configs = new Dictionary<int, List<int>>();
            this.GuardConfigs = new Dictionary<int, List<int>>();
            this.DimmingConfigs = new Dictionary<int, List<int>>();
            this.GuardDimmingConfigs = new Dictionary<int, List<int>>();
            this.CommonConfigs = new Dictionary<int, List<int>>();
            this.GuardCommonConfigs = new Dictionary<int, List<int>>();
            this.RaceConfigs = new Dictionary<int, Dictionary<int, List<int>>>();
            this.RaceGuardConfigs = new Dictionary<int, Dictionary<int, List<int>>>();
            
            // Disabled units, summons, OtherWorld units and non-heroes are skipped, so none of the
            // pools contain them.
            foreach (var item in UnitConfigCategory.Instance.Values)
            {
                if (item.Disable)
                {
                    continue;
                }

                if (item.IsSummon)
                {
                    continue;
                }

                if (item.UnitRace == UnitRace.OtherWorld)
                {
                    continue;
                }
                
                if (!item.IsHero)
                {
                    continue;
                }
                
                var race = (int) item.UnitRace;
                var quality = item.Quality;
                // Each accepted hero is filed under its quality in the overall pool, then in its
                // race's pool.
                Configs.Add(quality, item.Id);
                if (!RaceConfigs.TryGetValue(race, out var dic1))
                {
                    dic1 = new Dictionary<int, List<int>>();
                    RaceConfigs[race] = dic1;
                }
                
                dic1.Add(quality, item.Id);
                // Darkin and Demigod go to the dimming pools. All other accepted races go to the
                // common pools.
                if (item.UnitRace == UnitRace.Darkin || item.UnitRace == UnitRace.Demigod)
                {
                    DimmingConfigs.Add(quality , item.Id);
                }
                else if (item.UnitRace != UnitRace.OtherWorld)
                {
                    CommonConfigs.Add(quality , item.Id);
                }

                // Guard-type heroes are filed again in the parallel guard pools, split the same
                // way.
                if (item.UnitType == UnitType.Guard)
                {
                    GuardConfigs.Add(quality ,item.Id);
                    if (!RaceGuardConfigs.TryGetValue(race, out var dic2))
                    {
                        dic2 = new Dictionary<int, List<int>>();
                        RaceGuardConfigs[race] = dic2;
                    }
                    
                    dic2.Add(quality, item.Id);
                    if (item.UnitRace == UnitRace.Darkin || item.UnitRace == UnitRace.Demigod)
                    {
                        GuardDimmingConfigs.Add(quality , item.Id);
                    }
                    else if (item.UnitRace != UnitRace.OtherWorld)
                    {
                        GuardCommonConfigs.Add(quality , item.Id);
                    }
                }
            }
        }
        #endregion
        
        /// <summary>
        /// Maps each draw type to the ticket item its draws consume. Types without a case share the
        /// default ticket.
        /// </summary>
        public int GetTokenId(DrawType type)
        {
            switch (type)
            {
                case DrawType.Normal:
                    return 1071;
                case DrawType.Race:
                    return 1203;
                case DrawType.Friend:
                    return 1038;
                default:
                    return 1201;
            }
        }

        /// <summary>
        /// 消耗招募券或者钻石
        /// </summary>
        /// <param name="type"></param>
        /// <param name="times"></param>
        /// <returns></returns>
        public int GetNeedToken(DrawType type, int times)
        {
            // Friend draws cost 100 tokens per draw, so a ten-pull needs 1000. Every other type
            // costs one ticket per draw.
            if (type == DrawType.Friend)
            {
                return times * 100;
            }

            return  times ;
        }

        /// <summary>
        /// Checks whether a role may draw `num` times. It returns a localization key for the first
        /// failed check, or null when the draw may go ahead.
        /// </summary>
        public string CheckDraw(Role role, int num, DrawType drawType)
        {
            // Allowed counts are 1, or the batch size: 5 for race draws, 10 for everything else.
            if (num != 1 )
            {
                if (num != (drawType == DrawType.Race ? 5 : 10))
                {
                    return "Data_Error";
                }
            }

            // The bag check runs before the ticket check, so a full bag is reported even when
            // tickets are short.
            if (role.UnitContainer.GetHerosCount() >= role.GetHeroBagLimit())
            {
                return "Unit_HeroBagFull";
            }

            var tokenId = GetTokenId(drawType);
            if (role.GetItemNum(tokenId) < GetNeedToken(drawType, num))
            {
                return "NotEnough_Item";
            }

            return null;
        }
        
        /// <summary>
        /// 晶核招募，花费金额
        /// </summary>
        public int GetRaceDrawAccuCost(int race)
        {
            // Dimming races cost 2000 per crystal-core draw, other races 1000.
            if (CollectionUtil.Instance.IsDimmingRace(race))
            {
                return 2000;
            }
            return 1000;
        }
        
        /// <summary>
        /// 晶核招募概率
        /// </summary>
        public int[] GetRaceDrawAccuProp(int race)
        {
            // Dimming races use their own prop table. RaceDrawAccu reads index 1 of it as the item
            // outcome.
            if (CollectionUtil.Instance.IsDimmingRace(race))
            {
                return CommonConfig.RaceDrawAccuDimmingProp;
            }

            return CommonConfig.RaceDrawAccuProp;
        }

        #region 主题招募 - 主题王座主题 - 召唤石

        /// <summary>
        /// 进行主题王座主题活动召唤石招募
        /// </summary>
        /// <param name="themeId">主题活动Id，为0则取第一个符合条件活动</param>
        /// <param name="times">测试次数</param>
        public void Debug_DrawThemeThrone(int times, int themeId = 0)
        {
            // With themeId 0, the first throne-type theme is used. If none exists, 0 is passed on
            // and Debug_DrawThemeShape does its own search for a ShapeDraw2 theme.
            if (themeId == 0)
            {
                foreach (var cfg in ThemesConfigCategory.Instance.Values)
                {
                    if (cfg.ThemeId == (int)ThemeFuncType.ThroneDraw)
                    {
                        themeId = cfg.Id;
                        break;
                    }
                }
            }
                
            Debug_DrawThemeShape(times, themeId);
        }
        
        #endregion
        
        #region 主题招募 - 王国轮盘主题 - 光耀之轮

        /// <summary>
        /// 进行主题王国轮盘主题活动光耀之轮抽奖
        /// </summary>
        /// <param name="themeId">主题活动Id，为0则取第一个符合条件活动</param>
        /// <param name="times">测试次数</param>
        /// <param name="drawId">大奖奖池判断需要，为0时取第一个</param>
        public void Debug_DrawThemeWheel(int times, int themeId, int drawId, bool bigLimited)
        {
            // Simulates `times` wheel spins of one theme against one chosen big reward and logs
            // per-stage and per-entry rates plus guard statistics.
            if (times <= 0)
            {
                Log.Error("轮盘抽奖测试次数必须大于0");
                return;
            }

            if (themeId == 0)
            {
                foreach (var cfg in ThemesConfigCategory.Instance.Values)
                {
                    if (cfg.ThemeId == (int)ThemeFuncType.WheelDraw)
                    {
                        themeId = cfg.Id;
                        break;
                    }
                }
            }

            // The theme must link both a theme-group category and a wheel-draw category. Missing
            // either stops the run.
            var themesCfg = ThemesConfigCategory.Instance.Get(themeId);
            if (themesCfg == null)
            {
                Log.Error($"未配置轮盘主题活动{themeId}");
                return;
            }
            
            var themeCfg = themesCfg.GetCategory2<ThemeConfigCategory>();
            var drawCfg = themesCfg.GetCategory3<ThemeWheelDrawConfigCategory>();
            if (themeCfg == null || drawCfg == null)
            {
                Log.Error($"轮盘主题活动({themesCfg.Name}/{themeId})未配置轮盘奖池");
                return;
            }
            
            ThemeWheelDrawConfig selectedReward = null;
            ThemeConfig selectedGroup = null;
            // A given drawId must be a big reward. Otherwise the first group that has any big
            // reward supplies both the group and its first big reward.
            if (drawId > 0)
            {
                selectedReward = drawCfg.Get(drawId);
                if (selectedReward == null || !selectedReward.IsBigReward)
                {
                    Log.Error($"轮盘主题活动({themesCfg.Name}/{themeId})未配置大奖{drawId}");
                    return;
                }
                
                selectedGroup = themeCfg.GetConfig(selectedReward.Group);
            }
            else
            {
                var groups = themeCfg.GetConfigs();
                if (groups != null)
                {
                    foreach (var group in groups)
                    {
                        selectedGroup = group.Value;
                        var bigRewards = drawCfg.GetBigRewards(group.Key);
                        if (selectedGroup != null && bigRewards.Count > 0)
                        {
                            selectedReward = bigRewards[0];
                            break;
                        }
                    }
                }
            }
            
            if (selectedReward == null || selectedGroup == null)
            {
                Log.Error($"轮盘主题活动({themesCfg.Name}/{themeId})未找到可测试大奖");
                return;
            }
            
            // 取轮盘主题奖池
            if (drawCfg.GetPool(selectedReward.Group).Count <= 0)
            {
                // The chosen group needs at least one pool stage, or no spin could succeed.
                Log.Error($"{nameof(ThemeWheelDrawConfig)}不存在关联主题活动({themesCfg.Name}/{themeId})的分组配置");
                return;
            }
            
            // Cond of the group is the guard count and Cond2 caps how many big rewards may be won
            // when bigLimited is set.
            var guardTimes = selectedGroup.Cond;
            var bigLimit = selectedGroup.Cond2;
            var luck = 0;
            var bigTimes = 0;
            var guardTimes2 = 0;
            var guard = false;
            
            Dictionary<int, int> resultAll = new Dictionary<int, int>();
            Dictionary<int, int> resultGuard = new Dictionary<int, int>();
            Dictionary<int, int> perCountTimesAll = new Dictionary<int, int>();
            Dictionary<int, int> perCountTimesRandom = new Dictionary<int, int>();
            
            Log.Warning($"**开始轮盘主题活动({themesCfg.Name}/{themeId})抽奖测试：总次数({times})，大奖({selectedReward.Id}/{selectedReward.ClassId})，保底次数({guardTimes})");
            
            for (int t = 0; t < times; t++)
            {
                // Once the cap is reached, the big reward is both unguarded and weighted 0 in
                // DrawThemeWheel.
                var bigRewardLimited = bigLimited && bigLimit > 0 && bigTimes >= bigLimit;
                // The last-twenty boost is on at the start and after a guaranteed big reward, and
                // off after a big reward won by the random roll.
                var guardLastTwenty = !guard;
                var card = DrawThemeWheel(drawCfg, selectedReward, guardTimes, ref luck, bigRewardLimited,
                    out var guarantee, RandomX.I, out var countTimes, out var isRandom, guardLastTwenty);
                // A null result means the stage lookup or the weighted roll found nothing, so the
                // run stops and keeps what has been counted.
                if (card == null)
                {
                    Log.Error($"轮盘主题活动({themesCfg.Name}/{themeId})第{t + 1}抽失败");
                    return;
                }

                resultAll.AddValue(card.Id, 1);
                // Spins are counted per pool stage, which is the denominator of the stage rates,
                // and random spins are also counted on their own.
                perCountTimesAll.AddValue(countTimes, 1);
                
                if (isRandom)
                {
                    perCountTimesRandom.AddValue(countTimes, 1);
                }
                
                // Only the chosen big reward counts. Other big rewards in the pool are treated
                // like normal entries.
                if (card.IsBigReward && card.Index == selectedReward.Index)
                {
                    bigTimes++;
                    guard = !guarantee;
                }
                
                if (guarantee)
                {
                    guardTimes2++;
                    resultGuard.AddValue(card.Id, 1);
                }
            }

            // 两种概率
            // 非大奖物品概率受大奖影响 - 实际概率，Pool抽数作为分母
            // 非大奖物品概率以大奖次数平分 - 随机抽数作为分母 
            List<ThemeWheelDrawConfig> orderedPoolConfig = drawCfg.Values.Where(config => config.Group == selectedReward.Group).ToList();
            // Entries are ordered by Pool stage, then Index, so the report lists stages in
            // sequence.
            orderedPoolConfig.Sort((a, b) =>
            {
                var pool = a.Pool.CompareTo(b.Pool);
                return pool == 0 ? a.Index.CompareTo(b.Index) : pool;
            });

            // Index 1 entries across all stages are summed into one line, since each stage has its
            // own Index 1 entry.
            var sameCountPools = orderedPoolConfig.Where(config => config.Index == 1).ToList();
            if (sameCountPools.Count > 0)
            {
                var allTimes   = 0;
                var allTimes2   = 0;
                var allPoolCount = 0;
                var allRandomCount = 0;
                float expectAll = 0,  expectRand  = 0;
                foreach (var pool in sameCountPools)
                {
                    var poolCountAll = perCountTimesAll.GetValue(pool.Pool);
                    var poolCountTimes2 = perCountTimesRandom.GetValue(pool.Pool);
                    allTimes += resultAll.GetValue(pool.Id);
                    allTimes2 += resultGuard.GetValue(pool.Id);
                    allPoolCount += poolCountAll;
                    allRandomCount += poolCountTimes2;
                    // Expected hits add each entry's Prop times the spins in its stage. Dividing
                    // by the total spins gives the blended configured rate.
                    expectAll +=  pool.Prop * poolCountAll;
                    expectRand += pool.Prop * poolCountTimes2;
                }

                // Random hits are total hits minus guaranteed ones, so the random rate leaves out
                // guard payouts.
                var randomHits = allTimes - allTimes2;
                var statRateAll = allPoolCount > 0 ? 100f * allTimes / allPoolCount : 0f;
                var statRateRandom = allRandomCount > 0 ? 100f * randomHits / allRandomCount : 0f;

                var itemsDesc = string.Join("/", sameCountPools.Select(reward => $"{reward.ClassId}x{reward.Amount}").Distinct());
                var expectedAll = allPoolCount > 0 ? 100f * expectAll / allPoolCount : 0f;
                var expectedRandom = allRandomCount > 0 ? 100f * expectRand / allRandomCount : 0f;
                
                Log.Warning($"**Index[1]综合统计：物品[{itemsDesc}] 抽中 {allTimes} 次，随机抽中 {randomHits} 次，" +
                                $"保底 {allTimes2} 次，Pool抽数:{allPoolCount}，随机抽数:{allRandomCount}，" +
                                $"配置综合概率：{expectedAll}%，随机配置综合概率：{expectedRandom}%，" +
                                $"综合统计概率：{statRateAll}%，随机统计概率：{statRateRandom}%");
            }

            foreach (var pool in orderedPoolConfig)
            {
                var amount = resultAll.GetValue(pool.Id);
                var guardAmount = resultGuard.GetValue(pool.Id);
                var poolCount = perCountTimesAll.GetValue(pool.Pool);
                var randCount = perCountTimesRandom.GetValue(pool.Pool);
                // The stage rate counts every hit against all spins in that stage. The random rate
                // counts only non-guard hits against random spins.
                var expectRate = poolCount > 0 ? 100f * amount / poolCount : 0f;
                var statRate = randCount > 0 ? 100f * (amount - guardAmount) / randCount : 0f;
                var guardDesc = pool.IsBigReward ? $"，保底{guardAmount}次" : string.Empty;
                Log.Warning($"Pool[{pool.Pool}] Index[{pool.Index}] 物品[{pool.ClassId}]x{pool.Amount} 抽中 " +
                                $"{amount} 次，Pool抽数:{poolCount}，随机抽数:{randCount}，配置概率：{pool.Prop * 100}%，" +
                                $"阶段统计概率：{expectRate}%，随机统计概率：{statRate}%{guardDesc}");
            }
            
            // The guard share is relative to all spins, not to big-reward wins.
            Log.Warning($"**轮盘保底统计：大奖共{bigTimes}次，其中保底{guardTimes2}次({100f * guardTimes2 / times}%)");
        }

        #endregion

        #region 主题招募 - 愿望奖池（平台愿望）

        /// <summary>
        /// 进行主题平台愿望主题活动愿望招募
        /// </summary>
        /// <param name="themeId">主题活动Id，为0则取第一个符合条件活动</param>
        /// <param name="times">测试次数</param>
        public void Debug_DrawThemeShape(int times, int themeId = 0)
        {
            // Simulates `times` wish draws of a theme and logs per-entry rates, guard counts and
            // streaks of guaranteed wish hits in a row. With themeId 0 it uses the first
            // ShapeDraw2 theme.
            if (themeId == 0)
            {
                foreach (var cfg in ThemesConfigCategory.Instance.Values)
                {
                    if (cfg.ThemeId == (int)ThemeFuncType.ShapeDraw2)
                    {
                        themeId = cfg.Id;
                        break;
                    }
                }
            }
                
            var themesCfg = ThemesConfigCategory.Instance.Get(themeId);
            if (themesCfg == null)
            {
                Log.Error($"未配置主题活动{themeId}");
                return;
            }
            
            // 心愿物品由主题活动配置
            var wishUnit = WishDrawHeroConfigCategory.Instance.GetFirst(themeId);
            // The first wish-hero config for the theme fixes the wished hero and the guard count.
            if (wishUnit == null)
            {
                Log.Error($"{nameof(WishDrawHeroConfig)}不存在关联主题活动({themesCfg.Name}/{themeId})的分组配置");
                return;
            }
            
            // 普通奖池由主题活动配置
            var pool = WishDrawPropConfigCategory.Instance.GetPool(themeId, wishUnit.Hero);
            // This pool is used only to set up counters and for the report. DrawThemeShape reads
            // its own pool for the current pity count.
            if (pool == null)
            {
                Log.Error($"{nameof(WishDrawPropConfig)}不存在关联主题活动({themesCfg.Name}/{themeId})的分组配置");
                return;
            }

            var tenGuards = new List<WishDrawPropConfig>();
            var drawTimes = new Dictionary<int, int>();
            // Counters are keyed by pool position and made only for thresholded entries and the
            // wish entry, the same as in TryDebugThemeWish.
            for (int i = 0, iLen = pool.Count; i < iLen; i++)
            {
                var item = pool[i];
                if (item.Threshold > 0 || item.Index == 0)
                {
                    drawTimes.Add(i, 0);
                }

                // Ten-guard entries make up the pool that every tenth draw picks from.
                if (item.IsTenGuard)
                {
                    tenGuards.Add(item);
                }
            }

            var total = 0;
            var heroTimes = 0;
            var tenGuardProp = 0;
            var guardTimes = wishUnit.GuradTimes;
            var lastWasGuarantee = false;
            Log.Warning($"**开始主题活动({themesCfg.Name}/{themeId})抽奖：总次数({times})，心愿物品({wishUnit.Hero})，保底次数({guardTimes})");
            var resultGuardTimes = 0;
            var resultGuard = new Dictionary<int, int>();
            var resultAll = new Dictionary<int, int>();
            // A streak is a run of wish hits that were each reached by the guard. guardStreak
            // counts every guaranteed hit whose previous wish hit was also guaranteed.
            var maxContinuStreak = 0;
            var currContinuStreak = 0;
            var guardStreak = 0;
            var lastHitWasGuarantee = false;
            for (int t = 0; t < times; t++)
            {
                // DrawThemeShape advances heroTimes, total, tenGuardProp and lastWasGuarantee
                // through the refs, so they must persist across the loop.
                var card = DrawThemeShape(themeId, wishUnit.Hero, guardTimes, drawTimes, tenGuards, ref heroTimes,
                    ref total, ref tenGuardProp, out var guarantee, RandomX.I, false, ref lastWasGuarantee);
                resultAll.AddValue(card.Index, 1);
                if (guarantee)
                {
                    resultGuardTimes++;
                }
                
                // total has already been advanced for this draw, so this checks whether this draw
                // was a tenth draw.
                if (card.IsTenGuard && total % 10 == 0)
                {
                    resultGuard.AddValue(card.Index, 1);
                }

                if (card.Index == 0)
                {
                    // A guaranteed hit right after a guaranteed hit extends the streak. Any other
                    // wish hit closes the streak and starts a new one at 1 or 0.
                    if (lastHitWasGuarantee && guarantee)
                    {
                        currContinuStreak++;
                        guardStreak++;
                    }
                    else
                    {
                        if (currContinuStreak > maxContinuStreak)
                        {
                            maxContinuStreak = currContinuStreak;
                        }
                        currContinuStreak = guarantee ? 1 : 0;
                    }
                    lastHitWasGuarantee = guarantee;
                }
                
                // Only broadcast entries are logged one by one. Wish hits are labelled as guard or
                // luck hits.
                if (card.IsBroadcast)
                {
                    if (card.Index == 0)
                    {
                        if (guarantee)
                            Log.Warning($"**[第{t + 1}/{times}抽]保底触发：获得心愿物品[{wishUnit.Hero}]x1");
                        else
                            Log.Warning($"**[第{t + 1}/{times}抽]幸运触发：获得心愿物品[{wishUnit.Hero}]x1");
                    }
                    else
                    {
                        Log.Warning($"**[第{t + 1}/{times}抽]：获得[{card.ItemId}]x{card.Num}");
                    }
                }
            }
            
            // A streak still open at the end of the run is counted here.
            if (currContinuStreak > maxContinuStreak)
            {
                maxContinuStreak = currContinuStreak;
            }
            
            var wishHit = resultAll.GetValue(0);
            for (var i = 0; i < pool.Count; i++)
            {
                var data = pool[i];
                var hit = resultAll.GetValue(data.Index);
                if (data.Index == 0)
                {
                    Log.Warning($"心愿物品[{wishUnit.Hero}]x{data.Num}抽中 {hit} 次(保底{resultGuardTimes}次)，权重为：" +
                             $"{data.Prop * 100}%，统计概率为：{100f * hit / times}%，扣除保底统计概率为：{100f * (hit - resultGuardTimes) / times}%");
                }
                else if (data.IsTenGuard)
                {
                    var result = resultGuard.GetValue(data.Index);
                    Log.Warning($"第{i}个整十保底物品[{data.ItemId}]x{data.Num}抽中 {hit} 次(保底{result}次)，" +
                             $"权重为：{data.Prop * 100}%，统计概率为：{100f * hit / times}%，扣除保底统计概率为：{100f * (hit - result) / times}%");
                }
                else
                {
                    Log.Warning($"第{i}个普通奖池物品[{data.ItemId}]x{data.Num}抽中 {hit} 次，" +
                             $"权重为：{data.Prop * 100}%，统计概率为：{100f * hit / times}%");
                }
            }

            // The streak rate divides by wishHit - 1 because only hits after the first have a
            // previous hit to compare with.
            var guardExpectRate = wishHit > 1 ? 100f * guardStreak / (wishHit - 1) : 0f;
            Log.Warning($"**连续保底统计：心愿物品共{wishHit}次，其中保底{resultGuardTimes}次({100f * resultGuardTimes / wishHit}%)" +
                     $"，连续保底(上次保底→本次保底)共{guardStreak}次，概率{guardExpectRate}%，最长连续保底{maxContinuStreak}次");
        }

        /// <summary>
        /// Convenience overload that drops the stage and random-draw outputs.
        /// </summary>
        public static ThemeWheelDrawConfig DrawThemeWheel(ThemeWheelDrawConfigCategory category,
            ThemeWheelDrawConfig selectedReward, int guardTimes, ref int luck, bool bigRewardLimited,
            out bool guarantee, RandomX random, bool boostBigRewardInLastTwenty = false)
        {
            return DrawThemeWheel(category, selectedReward, guardTimes, ref luck, bigRewardLimited,
                out guarantee, random, out _, out _, boostBigRewardInLastTwenty);
        }

        /// <summary>
        /// Spins the wheel once. luck counts spins since the last chosen big reward, and countTimes
        /// = luck + 1 picks the pool stage. When the guard is due and the cap is not reached, the
        /// big reward is paid out directly. Otherwise a weighted roll runs.
        /// </summary>
        public static ThemeWheelDrawConfig DrawThemeWheel(ThemeWheelDrawConfigCategory category,
            ThemeWheelDrawConfig selectedReward, int guardTimes, ref int luck, bool bigRewardLimited,
            out bool guarantee, RandomX random, out int drawPool, out bool randomDraw,
            bool boostBigRewardInLastTwenty = false)
        {
            guarantee = false;
            drawPool = 0;
            randomDraw = false;
            // Missing inputs return null with every output cleared, and callers treat null as a
            // failed spin.
            if (category == null || selectedReward == null || random == null)
            {
                return null;
            }

            var countTimes = luck + 1;
            var pools = category.GetPool(selectedReward.Group, countTimes);
            if (pools.Count <= 0)
            {
                return null;
            }
            
            // The stage is reported from the first pool entry, so all entries of a stage must
            // share its Pool value.
            drawPool = pools[0].Pool;
            ThemeWheelDrawConfig config;
            // Example: with a guard of 100 and luck 99, countTimes is 100 and the big reward is
            // guaranteed. While the cap holds, the guard is skipped.
            if (guardTimes > 0 && countTimes >= guardTimes && !bigRewardLimited)
            {
                guarantee = true;
                // 不取所有保底,保底只有一个
                config = category.GetPoolReward(selectedReward.Group, selectedReward.Index, countTimes) ?? selectedReward;
            }
            else
            {
                randomDraw = true;
                // Within 20 spins of the guard the big reward's weight is raised to at least 35.
                // With a guard of 100 this starts at countTimes 80.
                var boostBigRewardWeight = boostBigRewardInLastTwenty && !bigRewardLimited && guardTimes > 0 &&
                                           countTimes >= guardTimes - 20;
                config = random.Select(pools,
                    one =>
                    {
                        // Only the chosen big reward is boosted or blocked. Other entries keep
                        // their configured weights.
                        if (one.IsBigReward && one.Index == selectedReward.Index)
                        {
                            if (boostBigRewardWeight)
                            {
                                return Math.Max(one.Weight, 35);
                            }
                            
                            if (bigRewardLimited)
                            {
                                return 0;
                            }
                        }
                        
                        return one.Weight;
                    });
                // A null here means the weighted roll returned nothing, so the spin fails.
                if (config == null)
                {
                    return null;
                }
            }
            
            // Winning the chosen big reward starts luck again. Anything else stores countTimes,
            // capped at guardTimes, so while the cap holds luck stays at the guard and the guard
            // stays due.
            if (config.IsBigReward && config.Index == selectedReward.Index)
            {
                luck = 0;
            }
            else
            {
                // 保底次数需要计算多一次抽卡的
                luck = guardTimes > 0 ? Math.Min(countTimes, guardTimes) : countTimes;
            }

            return config;
        }

        /// <summary>
        /// Draws once from a wish pool. The order is: hard guard on the wish, then a ten-guard item
        /// on every tenth draw if none came out in this decade, then an optional forced diamond
        /// entry, then a weighted roll. Counters are updated through the refs.
        /// </summary>
        public static WishDrawPropConfig DrawThemeShape(int themeId, int wish, int guardTimes,
            Dictionary<int, int> drawTimes, List<WishDrawPropConfig> tenGuards, ref int heroTimes, ref int totalTimes,
            ref int tenGuardProp, out bool guarantee, RandomX random, bool diamondGuard, ref bool lastWasGuarantee)
        {
            guarantee = false;
            WishDrawPropConfig config = null;
            // The lambda below cannot capture ref parameters, so the last-guarantee flag is copied
            // first.
            var lastGuarantee = lastWasGuarantee;
            
            // Both counts rise before the checks, so the guard fires on the guardTimes-th draw
            // since the last wish hit.
            heroTimes++;
            totalTimes++;
            // The pool is fetched for the current pity count, so entries and weights can differ by
            // stage.
            var pool = WishDrawPropConfigCategory.Instance.GetPool(themeId, wish, heroTimes);
            // The guard pays out pool[0], which must be the wish entry.
            if (heroTimes >= guardTimes)
            {
                guarantee = true;
                config = pool[0];
            }
            else if (totalTimes % 10 == 0 && tenGuardProp == 0 && tenGuards.Count > 0)
            {
                // On every tenth total draw, one ten-guard item is picked with equal odds, unless
                // one already came out in this decade.
                config = random.SelectItem(tenGuards);
            }
            else
            {
                // With diamondGuard set, the first Diamond x20000 entry is used if the pool has
                // one. Otherwise the weighted roll runs.
                if (diamondGuard)
                {
                    for (int i = 0; i < pool.Count; i++)
                    {
                        var item = pool[i];
                        if (item.ItemId == Player.Diamond && item.Num == 20000)
                        {
                            config = item;
                            break;
                        }
                    }
                }

                if (config == null)
                {
                    // Copies of the ref counters for the lambda, which cannot capture ref
                    // parameters.
                    var heroThresholdTimes = totalTimes;
                    var currentHeroTimes = heroTimes;
                    config = random.Select(pool, (p, index) =>
                    {
                        if (p.Index == 0)
                        {
                            // The wish entry is blocked while its own counter is below
                            // HeroThreshold and the total is above it.
                            if (p.HeroThreshold > 0 && drawTimes[index] < p.HeroThreshold &&
                                heroThresholdTimes > p.HeroThreshold)
                            {
                                return 0;
                            }
                            
                            var weight = p.Weight;
                            // After a guaranteed wish hit, the wish weight becomes 420 during the
                            // last 30 draws before the guard. With a guard of 150 that starts at
                            // heroTimes 121, and only for entries with a positive Prop.
                            if (lastGuarantee && currentHeroTimes > guardTimes - 30 && p.Prop > 0)
                            {
                                weight = 420;
                            }

                            return weight;
                        }
                        else
                        {
                            // Thresholded non-wish entries ramp up linearly, as in
                            // TryDebugThemeWish: counter 5 of Threshold 20 with Weight 500 gives
                            // 125.
                            if (p.Threshold > 0 && drawTimes[index] < p.Threshold)
                            {
                                return drawTimes[index] * p.Weight / p.Threshold;
                            }

                            return p.Weight;
                        }
                    });
                }
            }

            // Every tracked counter ages by one, then the drawn entry's counter is reset by its
            // Index.
            foreach (var id in drawTimes.Keys.ToList())
            {
                drawTimes[id] += 1;
            }

            if (drawTimes.ContainsKey(config.Index))
            {
                drawTimes[config.Index] = 0;
            }

            // Any wish hit, guaranteed or rolled, starts the pity count again.
            if (config.Index == 0)
            {
                heroTimes = 0;
            }

            // Drawing a ten-guard item blocks the tenth-draw pick for the rest of the decade. The
            // check below clears the block on every tenth draw, including a block set on that same
            // draw.
            if (config.IsTenGuard)
            {
                tenGuardProp = config.Index;
            }

            if (totalTimes % 10 == 0)
            {
                tenGuardProp = 0;
            }

            // lastWasGuarantee changes only on wish hits, so other rewards in between do not
            // affect the 420 boost.
            if (config.Index == 0)
            {
                lastWasGuarantee = guarantee;
            }

            return config;
        }
        #endregion

        #region 城堡训练营抽卡 - 宝箱抽奖测试

        /// <summary>
        /// Returns the grand prize's dynamic weight, or -1 to force it. Weights are scaled by 10 to
        /// match the other entries. Example: totalWeight 1000 and weight 10 give avgTimes 10000 /
        /// 100 = 100, with min 50 and max 150.
        /// </summary>
        public static int GetDynamicProp(int totalWeight, int weight, int total, int prizeNum, int turnDraw)
        {
            totalWeight *= 10;
            weight *= 10;
            var avgTimes = totalWeight / weight;
            var max = avgTimes * 1.5f;
            var min = avgTimes * 0.5f;
            
            // From 150 spins since the last grand prize (in the example) the prize is forced.
            if (turnDraw >= max)
            {
                return -1;
            }
            
            // Before any grand prize has come out, the scaled base weight is used.
            if (prizeNum == 0)
            {
                return weight;
            }
            
            if (turnDraw <= min)
            {
                // Early in a turn the weight is cut to 30%. With total 400 and prizeNum 2: 100 *
                // 200 / 100 * 0.3 = 60.
                return (int) (weight * (total * 1f / prizeNum) / avgTimes * 0.3f);
            }
            
            if (turnDraw > avgTimes)
            {
                // Past the average the weight is multiplied by four. In the same example: 100 *
                // (200 / 100) * 4 = 800.
                return (int) (weight * (total * 1f / prizeNum / avgTimes) * 4);
            }
            
            // Between min and the average, the same example gives 100 * 2 = 200. The rate moves
            // with how far actual prizes lag or lead total / avgTimes.
            return (int) (weight * (total * 1f / prizeNum / avgTimes));
        }
        
        /// <summary>
        /// Picks a config index for one camp spin. The weights list is cleared and refilled in
        /// place, so the caller can reuse one list. A forced grand prize returns its index without
        /// a roll.
        /// </summary>
        public static int GetDynamicCastleTrainCampDrawIndex(List<CastleTrainCampDrawConfig> configs,
            List<int> weights, int totalWeight, int total, int prizeNum, int turnDraw)
        {
            weights.Clear();
            for (int i = 0; i < configs.Count; i++)
            {
                var config = configs[i];
                if (!config.IsGrandPrize)
                {
                    // Normal entries are scaled by 10 so they stay on the same scale as
                    // GetDynamicProp.
                    weights.Add(config.Weight * 10);
                    continue;
                }
                var value = GetDynamicProp(totalWeight, config.Weight, total, prizeNum, turnDraw);
                if (value == -1)
                {
                    return i;
                }
                weights.Add(value);
            }

            return RandomX.I.Select(weights);
        }

        /// <summary>
        /// 城堡训练营抽取逻辑测试
        /// </summary>
        /// <param name="times"></param>
        /// <param name="drawNum"></param>
        /// <param name="isLow"></param>
        public void Debug_CastleTrainCamp(int times, int drawNum, bool isLow)
        {
            // Simulates `times` rounds of drawNum spins. A spin counter, a grand-prize counter and
            // a turn counter feed the grand prize's dynamic weight.
            var configs = CastleTrainCampDrawConfigCategory.Instance.GetConfig(isLow);
            
            var drawNumTotal = 0;
            var prizeNum = 0;
            var turnDraw = 0;
            // The total weight fed to GetDynamicProp depends on the low or high table, matching
            // the configs loaded above.
            var totalWeight = isLow
                ? CastleTrainCampDrawConfigCategory.Instance.LowTotalWeight
                : CastleTrainCampDrawConfigCategory.Instance.HighTotalWeight;
            var resultDict = new Dictionary<int, int>();
            var grandPrizeIndex = 0;
            var weights = new List<int>(configs.Count);
            for (var i = 0; i < times; i++)
            {
                for (var c = 0; c < drawNum; c++)
                {
                    drawNumTotal++;
                    turnDraw++;
                    
                    var index = GetDynamicCastleTrainCampDrawIndex(configs, weights, totalWeight, drawNumTotal, prizeNum, turnDraw);
                    var config = configs[index];
                    // Only configs with a first bonus are counted. grandPrizeIndex keeps the index
                    // of the last grand prize hit, for the summary.
                    if (config.GetFirstBonus() != null)
                    {
                        resultDict.AddValue(index, 1);
                        if (config.IsGrandPrize)
                        {
                            grandPrizeIndex = index;
                            // A grand prize starts a new turn. After more than 20 prizes the
                            // overall counters start again too.
                            turnDraw = 0;
                            prizeNum++;
                            if (prizeNum > 20)
                            {
                                drawNumTotal = 0;
                                prizeNum = 0;
                            }
                        }
                    }
                }
            }

            var n = times * drawNum;
            // Only the last grand-prize index hit is reported on the summary line. With no hits it
            // reads index 0.
            resultDict.TryGetValue(grandPrizeIndex, out var hit);
            
            Log.Error($"堡垒训练营抽奖测试:总次数{n} {times}次{drawNum}抽");
            Log.Error($"大奖抽出{hit}次 概率:{hit * 1f / n * 100f}");

            foreach (var item in resultDict)
            {
                var config = configs[item.Key];
                Log.Error($"道具:index:{item.Key} id:{config.BonusId1} num:{config.BonusNum1} 抽出:{item.Value}次 概率:{item.Value * 1f / n * 100f}");
            }
        }

        /// <summary>
        /// 宝箱抽奖测试，会重置玩家宝箱次数限制记录
        /// </summary>
        public void Debug_UseBox(string guid, int id, int amount)
        {
            // Opens a box `amount` times for an online player and logs hit rates against
            // configured weights. The player's box limit record is cleared before and after, so
            // earlier limits do not skew the run.
            var player = PlayerComponent.Instance.Get(RadixHelper.UID(guid));
            if (player == null)
            {
                Log.Error("玩家不存在或不在线，该功能需要依托玩家账号进行测试");
                return;
            }

            var role = player.Role;
            var result = new Dictionary<int, int>();
            var group = BoxConfigCategory.Instance.GetConfig(id);
            if (group == null)
            {
                Log.Error($"宝箱[{id}]不存在");
                return;
            }

            // A box config with Count 0 or less opens one item per use.
            var count = 1;
            if (group.Count > 0)
            {
                count = group.Count;
            }

            var weights = Pools.GetList<int>();
            var items = group.GetItems();
            var hasLimit = false;
            role.DrawInfo.BoxRandomRecord = new DData();
            // The weights are computed for the first batch of at most 10. hasLimit reports whether
            // any item has a random limit.
            role.GetRandomBoxWeights(items, weights, ref hasLimit, true, Math.Min(amount, 10));
            var drawn = 0;
            var batch = amount;
            // Without limited items the whole amount is drawn in one batch. With them, batches of
            // at most 10 let the weights be recomputed after limits are recorded.
            while (drawn < amount)
            {
                if (hasLimit)
                {
                    batch = Math.Min(amount - drawn, 10);
                }

                // Each use gives `count` items, so a batch draws batch * count picks. The results
                // are keyed by item position.
                var selected = RandomX.I.SelectMulti(weights, batch * count);
                if (selected == null)
                {
                    role.LogError($"Can't random select box item of {id}");
                    Pools.Release(weights);
                    return;
                }

                foreach (var kv in selected)
                {
                    var item = items[kv.Key];
                    result.AddValue(item.Id, kv.Value);
                    // Limited items store their limit in the record, which changes the weights the
                    // next recompute returns.
                    if (item.RandomLimit != 0)
                    {
                        role.DrawInfo.BoxRandomRecord.SetInt(item.RandomRecordId.ToString(), item.RandomLimit);
                    }
                }

                drawn += batch;
                if (hasLimit && drawn < amount)
                {
                    role.GetRandomBoxWeights(items, weights, ref hasLimit, true, Math.Min(amount - drawn, 10));
                }
            }

            Pools.Release(weights);
            role.DrawInfo.BoxRandomRecord = new DData();
            var totalWeight = 0;
            foreach (var item in items)
            {
                totalWeight += item.Weight;
            }

            // Rates divide hits by `amount`, and the expected rate is each item's weight over the
            // sum of all weights.
            Log.Error($"宝箱抽奖测试:总次数{amount} 总权重{totalWeight} 该测试会重置玩家宝箱次数限制记录");
            foreach (var item in items)
            {
                result.TryGetValue(item.Id, out var hit);
                if (item.RandomLimit > 0)
                {
                    Log.Error($"*** 大奖 物品:{item.ClassId} 数量:{item.Amount} 次数:{hit} 概率:{hit * 1f / amount * 100f}% 权重{item.Weight} 期望概率{item.Weight * 1f / totalWeight * 100f}% 限制数量{item.RandomLimit}***");
                }
                else
                {
                    Log.Error($"物品:{item.ClassId} 数量:{item.Amount} 次数:{hit} 概率:{hit * 1f / amount * 100f}% 权重{item.Weight} 期望概率{item.Weight * 1f / totalWeight * 100f}%");
                }
            }
        }

        #endregion

        #region 测试抽卡概率

        /// <summary>
        /// Simulates `times` draws of a hit rule with a hard guard at 120 and a penalty after quick
        /// hits, then logs the hit rate. The roll range stretches with prop, so prop 110 gives 110
        /// / 10000 = 1.1% and prop 330 gives 330 / 10220 ≈ 3.2%.
        /// </summary>
        public void TestDraw(int times)
        {
            // 上次命中时的抽数，此后每次未命中加1
            int times1 = 0;
            // 距离上次命中次数
            int normalTimes = times1;
            var random = RandomX.I;
            // 总测试次数
            int total = times;
            // 命中次数
            int count = 0;
            for (int i = 1; i <= total; i++)
            {
                normalTimes += 1;
                bool hit = false;
                // The 120th draw since the last hit always hits, but the roll below still runs.
                if (normalTimes >= 120)
                {
                    hit = true;
                }

                // 保底判断
                var lucky = times1 == 0 || times1 >= 50 ? 0 : 1;
                int prop;
                if (normalTimes <= 30)
                {
                    // With lucky 1 the first 30 draws use prop 28, about 28 / 9918 ≈ 0.28%. With
                    // lucky 0 they use 110.
                    prop = 110 - 82 * lucky;
                }
                else if (normalTimes > 30 && normalTimes < 80)
                {
                    // Draws 31..79 use 55 when lucky, about 0.55%, and 110 otherwise.
                    prop = 110 - 55 * lucky;
                }
                else if (normalTimes > 100)
                {
                    // After 100 draws the prop triples to 330. Draws 80..100 use the base 110.
                    prop = 330;
                }
                else
                {
                    prop = 110;
                }
                // 随机数在设置概率中
                if (prop < 0)
                {
                    prop = 0;
                }

                // The range is 10000 shifted by prop - 110, so prop 110 rolls over exactly 10000.
                var value = random.Next(10000 + prop - 110);

                if (!hit)
                {
                    hit = value < prop;
                }

                if (hit)
                {
                    count += 1;
                    // A hit stores how many draws it took, which sets lucky for the following
                    // draws.
                    times1 = normalTimes;
                    normalTimes = 0;
                }
                else
                {
                    // A miss moves times1 toward 50 as well, so the quick-hit penalty wears off
                    // after enough misses.
                    times1 += 1;

                }
            }

            // The final line also shows the pity count left over at the end of the run.
            Log.Warning($"测试抽卡统计：总次数:{total} 命中:{count} 次，命中率:{count * 100f / total}% 当前保底进度:{normalTimes}");
        }

        #endregion
    }
}
