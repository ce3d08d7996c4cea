/*
 * Composes emblems in one request, merging five copies of each class id into one of the next id
 * until the target class id `item` is reached. Free emblems are those that are unlocked and
 * unequipped with a class id below the target; they are pooled by quality, with one pool entry per
 * copy of a stack. A first pass walks class ids upward from the first green emblem and carries
 * each id's merge count into `reserve` under the next id. A second pass over `reserve` totals the
 * gold, lists the copies to consume and notes ids whose carried count goes past what the next
 * merge uses. Gold is checked before anything changes; only then are copies deducted, targets
 * granted and surplus intermediates handed back.
 */
namespace ETHotfix;

using System;
using System.Collections.Generic;
using ETModel;

public class CMD_EMBLEM_ALLCOMPOSE : RoleCommand
{
    public override ushort GetMsgID() => 4244;

    public override async ETTask<DData> ProcessCommand(Player player, DData args)
    {
        var endItem = args.QueryInt("item");
        _ = args.QueryLongList("iids");
        // The first green emblem from the config list is the lowest id in the merge chain.
        var startItem = ItemConfigCategory.Instance.GetItemsByQualityType(ItemType.Emblem, Quality.Green)[0];

        // category分类以及放入需求变量中
        var dict = new Dictionary<int, List<EmblemEns>>();
        foreach (EmblemEns e in player.Emblems.Values)
        {
            // Locked or equipped emblems never enter the pools, and neither do emblems already at
            // or above the target id.
            if (!e.Lock && !e.IsEquip && e.ClassId < endItem)
            {
                var quality = e.GetQuality();
                if (!dict.ContainsKey(quality))
                    dict.Add(quality, new List<EmblemEns>());
                // A stack counts once a copy.
                for (var n = 0; n < e.Amount; n++)
                    dict[quality].Add(e);
            }
        }

        var reserve = new Dictionary<int, int>();
        // Example: 12 pooled copies for id S give exp 12 and canUp 2, passed on to S+1; a pool of
        // 3 at S+1 then gives exp 2 + 3 = 5 and canUp 1, so the target S+2 gets 1. Pools are
        // looked up by quality, so ids that share a quality read the same list.
        for (var i = startItem; i < endItem; i++)
        {
            reserve.TryGetValue(i, out var lastExp);
            var quality = (int)ItemConfigCategory.Instance.GetItemQuality(i);
            dict.TryGetValue(quality, out var canUses);
            var exp = lastExp + (canUses?.Count ?? 0);
            var canUp = exp / 5;        ///每5个可合成下一级
            reserve.AddValue(i + 1, canUp);
        }
        // 判断是否继续计算
        if (reserve.GetValue(endItem) <= 0)
            return ResponseUtil.CommonError("Emblem_Cant_Compose");

        var cost = 0;
        // The count carried into the target id is the number of target emblems granted below.
        var length = reserve[endItem];
        var composed = new Dictionary<int, int>();
        var iids = new List<long>();
        var currentCost = 0;
        var needComposed = new Dictionary<int, int>();
        foreach (var pair in reserve)
        {
            // `reserve` keys are one above the id whose copies were merged, so the source id is
            // the key minus one.
            var itemId = pair.Key - 1;
            var quality = (int)ItemConfigCategory.Instance.GetItemQuality(itemId);
            var canUses = dict.ContainsKey(quality) ? dict[quality] : new List<EmblemEns>();
            var singleCost = EmblemCostConfigCategory.Instance.GetCostConfig(itemId, 5);
            // Gold is the per-merge `ItemNum1` times the number of merges made from this id.
            cost += singleCost.ItemNum1 * pair.Value;
            // Copies taken from stock are the five needed per merge minus those made by the
            // previous id's merges. Using the example above: at S, 2*5 - 0 = 10 copies are
            // consumed; at S+1, 1*5 - 2 = 3. A negative result, such as 5 - 7 = -2, means 2 merged
            // copies are left over.
            var realNum = pair.Value * 5 - currentCost;
            currentCost = pair.Value;
            if (realNum > 0) //消耗
            {
                composed.AddValue(itemId, realNum);
                for (var i = 0; i < realNum; i++)
                {
                    // The first `realNum` pool entries are taken. A stack appears once per copy,
                    // so one IID can be listed several times, and each listing removes one copy
                    // below.
                    iids.Add(canUses[i].IID);
                }
            }
            else if (realNum < 0)      //增加
            {
                needComposed[itemId] = Math.Abs(realNum);
            }
        }
        // The only failure after planning comes before any deduction, so a gold shortage leaves
        // the inventory as it was.
        if (!player.CheckGold(cost))
            return ResponseUtil.CommonError("NotEnough_Gold");
        player.UseGold(cost, "纹章一键合成");
        foreach (var id in iids)
        {
            var entity = player.Emblems.Get(id);
            entity.Amount -= 1;
        }
        // Each target emblem is granted with its own freshly generated id.
        for (var i = 0; i < length; i++)
        {
            var iid = IdGenerater.GenerateId();
            player.GiveBonus(endItem, 1, "纹章一键合成", 0, iid);
        }

        //极品成就
        player.Role.AddTaskRecord(TASKTYPE.TASK_1110, length);
        // Leftover intermediates are granted one at a time, each with a new id.
        if (needComposed.Count > 0)
        {
            foreach (var pair in needComposed)
            {
                for (var i = 0; i < pair.Value; i++)
                {
                    var iid = IdGenerater.GenerateId();
                    player.GiveBonus(pair.Key, 1, "纹章一键合成", 0, iid);
                }
            }
        }
        return await ResponseUtil.SuccessTask();
    }

    public CMD_EMBLEM_ALLCOMPOSE() { }
}
