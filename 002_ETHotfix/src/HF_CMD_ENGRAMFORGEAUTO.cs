/*
 * Implements two one-tap forge commands. The first draws a batch and, for each drawn item, decides
 * whether to keep it or decompose it at once. The second raises custom-tree nodes toward their max
 * for as long as coins and unlock checks allow. The draw command parses a Plan through the static
 * helper, dry-runs the forge levels for every planned draw, and spends all tickets up front. It
 * then draws one at a time, asks ShouldKeep about each item and collects an entry per draw into
 * the round record. The upgrader walks config rows in order, keeping a running invested total that
 * gates node unlocks.
 */
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
    internal static class EngramForgeDrawAutoHelper
    {
        /// <summary>
        /// Short keys used in the round and entry records sent back to the client, so the reader of
        /// the response must use these same names.
        /// </summary>
        private const string TimeKey = "ts";
        private const string DrawCountKey = "n";
        private const string EntriesKey = "es";
        private const string RewardKey = "rw";
        private const string ItemKey = "it";
        private const string ItemIidKey = "iid";
        private const string ItemClassIdKey = "cid";
        private const string ItemDataKey = "db";
        private const string DecomposedKey = "dec";

        /// <summary>
        /// Filter settings from the request. Once TryParse succeeds, DrawCount is 1, 10 or 50 and
        /// MinValueLevel is not negative.
        /// </summary>
        public sealed class Plan
        {
            public int DrawCount;
            public int MinQuality;
            public bool UseAttrFilter;
            public string Attr1;
            public string Attr2;
            public bool UseValueFilter;
            public int MinValueLevel;
            public bool UseAndRelation;
        }

        /// <summary>
        /// Fails and leaves plan null when args is null or the draw count is anything other than
        /// exactly 1, 10 or 50. Every other field falls back to a default when its key is absent.
        /// </summary>
        public static bool TryParse(DData args, out Plan plan)
        {
            plan = null;
            if (args == null)
            {
                return false;
            }

            int drawCount = args.QueryInt(DrawCountKey, 0);
            if (drawCount != 1 && drawCount != 10 && drawCount != 50)
            {
                return false;
            }

            // UseAndRelation is true when "rel" is missing and otherwise follows the sent value,
            // so both filters are combined with AND unless the request sends rel as false.
            plan = new Plan
            {
                DrawCount = drawCount,
                MinQuality = args.QueryInt("q", (int)Quality.Invalid),
                UseAttrFilter = args.QueryBoolean("fa", false),
                Attr1 = args.QueryString("a1", null),
                Attr2 = args.QueryString("a2", null),
                UseValueFilter = args.QueryBoolean("fv", false),
                MinValueLevel = args.QueryInt("v", 0),
                UseAndRelation = !args.ContainsKey("rel") || args.QueryBoolean("rel", false)
            };
            // With a negative minimum, an entry whose level reads the -1 default could pass the
            // value filter. Clamping to 0 keeps a missing level failing.
            if (plan.MinValueLevel < 0)
            {
                plan.MinValueLevel = 0;
            }
            return true;
        }

        /// <summary>
        /// Simulates num draws on local copies of forge level and exp without changing the role,
        /// and returns false as soon as a draw would happen at a level with no config. At a level
        /// whose config Exp is positive, each draw adds one exp, which may roll over into several
        /// levels. A config with Exp of zero or less leaves level and exp unchanged for that draw.
        /// </summary>
        public static bool CanDraw(Role role, int num)
        {
            int level = role.EngramForgeInfo.ForgeLevel;
            int exp = role.EngramForgeInfo.ForgeExp;
            for (int i = 0; i < num; i++)
            {
                EngramForgeLevelConfig config = EngramForgeInfoExtension.GetDrawLevelConfig(level);
                if (config == null)
                {
                    return false;
                }

                if (config.Exp > 0)
                {
                    exp += 1;
                    // Example: at level 3 with Exp 5 and exp 4, one draw makes exp 5, which
                    // becomes exp 0 at level 4. If level 4 has no config, the loop ends here and
                    // the next simulated draw returns false.
                    while (config != null && config.Exp > 0 && exp >= config.Exp)
                    {
                        exp -= config.Exp;
                        level += 1;
                        config = EngramForgeInfoExtension.GetDrawLevelConfig(level);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Items of Orange quality or higher are always kept, whatever the filters say. Items below
        /// MinQuality are always decomposed, and the rest are judged by the optional filters.
        /// </summary>
        public static bool ShouldKeep(EngramForgeItemEns item, EngramForgeItemConfig config, Plan plan)
        {
            if (item == null || config == null || plan == null)
            {
                return false;
            }
            if (config.Quality.IsQualityGreaterOrEqual(Quality.Orange))
            {
                return true;
            }
            if (config.Quality < plan.MinQuality)
            {
                return false;
            }

            // A filter that is switched off counts as passed, so each result only matters when its
            // own flag is on.
            bool attrPass = !plan.UseAttrFilter || CheckAttrFilter(item, config, plan);
            bool valuePass = !plan.UseValueFilter || CheckValueFilter(item, config, plan.MinValueLevel);
            if (plan.UseAttrFilter && plan.UseValueFilter)
            {
                // Example: the attributes match but no entry reaches the value level. That gives
                // false under AND and true under OR.
                return plan.UseAndRelation ? attrPass && valuePass : attrPass || valuePass;
            }
            if (plan.UseAttrFilter)
            {
                return attrPass;
            }
            // With neither filter enabled this returns true, so only the quality floor applies.
            return !plan.UseValueFilter || valuePass;
        }

        /// <summary>
        /// Wraps one batch's entries with the draw count and the current game time. A null list
        /// becomes an empty one, so the record always carries a list.
        /// </summary>
        public static DData BuildRoundData(int drawCount, List<DData> entries)
        {
            DData result = new DData(3);
            result.SetInt(DrawCountKey, drawCount);
            result.SetInt(TimeKey, DateMgr.Game.Now);
            result.Set(EntriesKey, entries ?? new List<DData>());
            return result;
        }

        /// <summary>
        /// A reward with the drawn id and num, plus IID when it is positive, goes under "rw". The
        /// decomposed flag goes under "dec", and the item's identity and snapshot go under "it"
        /// when an item exists.
        /// </summary>
        public static DData BuildEntryData(DData drawData, EngramForgeItemEns item, bool isDecomposed)
        {
            DData reward = new DData("ID", drawData.QueryInt("id", 0), "Num", drawData.QueryInt("num", 0));
            long iid = drawData.QueryLong(ItemIidKey, 0);
            if (iid > 0)
            {
                reward.SetLong("IID", iid);
            }
            DData entry = new DData(3);
            entry.SetData(RewardKey, reward);
            entry.SetBoolean(DecomposedKey, isDecomposed);
            if (item != null)
            {
                entry.SetData(ItemKey, BuildItemData(item));
            }
            return entry;
        }

        /// <summary>
        /// A star of 1 or lower refunds DecNum forge coins when positive. A higher star instead
        /// returns the item's base snapshot plus every non-null snapshot in ConsumeList. Both the
        /// reward record and the forge item are removed, so anything needed from the item must be
        /// read before this call.
        /// </summary>
        public static void Decompose(Role role, EngramForgeItemEns item, EngramForgeItemConfig config, string logFrom)
        {
            if (role == null || item == null || config == null)
            {
                return;
            }

            role.Rewards.Remove(item.IID);
            if (item.Star <= 1)
            {
                if (config.DecNum > 0)
                {
                    role.GiveBonus(ItemId.EngramForgeCoin, config.DecNum, logFrom);
                }
            }
            else
            {
                role.AddEngramForgeSnapshot(item.ExportBaseSnapshot(), logFrom);
                if (item.ConsumeList != null)
                {
                    for (int i = 0; i < item.ConsumeList.Length; i++)
                    {
                        DData snapshot = item.ConsumeList[i];
                        if (snapshot != null)
                        {
                            role.AddEngramForgeSnapshot(EngramForgeItemEns.Clone(snapshot), logFrom);
                        }
                    }
                }
            }
            role.LogItem(item.ClassId, 0, 1, logFrom);
            role.EngramForgeItems.Remove(RadixHelper.UID(item.IID));
        }

        /// <summary>
        /// Passes only if every requested attribute (Attr1, and Attr2 when it differs) is among the
        /// keys the item resolves for entries 0 to EntryNum-1. With nothing requested it passes.
        /// </summary>
        private static bool CheckAttrFilter(EngramForgeItemEns item, EngramForgeItemConfig config, Plan plan)
        {
            List<string> attrs = new List<string>(2);
            if (!string.IsNullOrEmpty(plan.Attr1))
            {
                attrs.Add(plan.Attr1);
            }
            if (!string.IsNullOrEmpty(plan.Attr2) && plan.Attr2 != plan.Attr1)
            {
                attrs.Add(plan.Attr2);
            }
            if (attrs.Count == 0)
            {
                return true;
            }

            HashSet<string> owned = new HashSet<string>();
            for (int i = 0; i < config.EntryNum; i++)
            {
                string attrKey = item.Attrs.ResolveAttrKey(config.Quality, i);
                if (!string.IsNullOrEmpty(attrKey))
                {
                    owned.Add(attrKey);
                }
            }
            for (int i = 0; i < attrs.Count; i++)
            {
                if (!owned.Contains(attrs[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Passes when at least one entry level, read from keys l0, l1 and so on, is at least
        /// minValueLevel. A missing level reads as -1 and so never passes a minimum of 0 or more.
        /// An item with no attrs or no entries fails.
        /// </summary>
        private static bool CheckValueFilter(EngramForgeItemEns item, EngramForgeItemConfig config, int minValueLevel)
        {
            if (item?.Attrs == null || config == null || config.EntryNum <= 0)
            {
                return false;
            }
            for (int i = 0; i < config.EntryNum; i++)
            {
                if (item.Attrs.QueryInt($"l{i}", -1) >= minValueLevel)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Identifies the item by IID and class and attaches its full exported snapshot under the
        /// short keys.
        /// </summary>
        private static DData BuildItemData(EngramForgeItemEns item)
        {
            DData result = new DData(3);
            result.SetLong(ItemIidKey, item.IID);
            result.SetInt(ItemClassIdKey, item.ClassId);
            result.SetData(ItemDataKey, item.ExportSnapshot());
            return result;
        }
    }

    /// <summary>
    /// 英刻抽卡一键操作
    /// </summary>
    public class CMD_ENGRAMFORGE_DRAW_AUTO : RoleCommand
    {
        private const string LogFrom = "EngramForgeDrawAuto";

        public override ushort GetMsgID()
        {
            return 9711;
        }

        /// <summary>
        /// All checks finish before anything is spent: unlock, plan parse, level dry run, then the
        /// ticket count. The whole batch's tickets are then taken in one call before the first
        /// draw.
        /// </summary>
        public override async ETTask<DData> ProcessCommand(Player player, DData args)
        {
            if (!player.IsUnlock(UnlockConstants.UnlockType.EngramForgeEquip))
            {
                return ResponseUtil.CommonError("Unlock_Function");
            }

            if (!EngramForgeDrawAutoHelper.TryParse(args, out EngramForgeDrawAutoHelper.Plan plan))
            {
                return ResponseUtil.CommonError("Data_Error");
            }

            if (!EngramForgeDrawAutoHelper.CanDraw(player.Role, plan.DrawCount))
            {
                return ResponseUtil.CommonError("Data_Error");
            }
            if (!player.Role.CheckCost(ItemId.EngramForgeTicket, plan.DrawCount))
            {
                return ResponseUtil.CommonError("NotEnough_Item");
            }

            player.CostItem(ItemId.EngramForgeTicket, plan.DrawCount, LogFrom);
            List<DData> entries = new List<DData>(plan.DrawCount);
            for (int j = 0; j < plan.DrawCount; j++)
            {
                // A positive "iid" in the draw data points to the forge item that draw created.
                // That item and its config are looked up so the keep filter can be applied.
                DData drawData = player.Role.DrawEngramForgeOnce(LogFrom);
                if (drawData == null)
                {
                    return ResponseUtil.CommonError("Data_Error");
                }

                long iid = drawData.QueryLong("iid", 0);
                EngramForgeItemEns item = iid > 0 ? player.Role.EngramForgeItems.Get(iid) : null;
                EngramForgeItemConfig config = item != null ? EngramForgeItemConfigCategory.Instance.Get(item.ClassId) : null;
                bool isDecomposed = false;
                // A draw with no iid, no stored item or no item config is always recorded as kept.
                if (item != null && config != null && !EngramForgeDrawAutoHelper.ShouldKeep(item, config, plan))
                {
                    // The entry is built before Decompose so the item snapshot is exported while
                    // the item still exists.
                    entries.Add(EngramForgeDrawAutoHelper.BuildEntryData(drawData, item, true));
                    EngramForgeDrawAutoHelper.Decompose(player.Role, item, config, LogFrom);
                    isDecomposed = true;
                }
                if (!isDecomposed)
                {
                    entries.Add(EngramForgeDrawAutoHelper.BuildEntryData(drawData, item, false));
                }
            }

            DData result = new DData(2);
            result.SetData("round", EngramForgeDrawAutoHelper.BuildRoundData(plan.DrawCount, entries));
            result.SetData("bonus", player.Role.ExportBonus());

            return result;
        }
    }

    /// <summary>
    /// 英刻定制升满
    /// </summary>
    public class CMD_ENGRAMFORGE_CUSTOM_AUTO : RoleCommand
    {
        private const string LogFrom = "EngramForgeCustomAuto";

        public override ushort GetMsgID()
        {
            return 9712;
        }

        /// <summary>
        /// Upgrades nodes row by row from arrange 1. The walk stops at an empty row, or at a row
        /// that still has upgradable nodes but could not raise any of them.
        /// </summary>
        public override async ETTask<DData> ProcessCommand(Player player, DData args)
        {
            if (!player.IsUnlock(UnlockConstants.UnlockType.EngramForgeEquip))
            {
                return ResponseUtil.CommonError("Unlock_Function");
            }

            EngramForgeInfo info = player.Role.EngramForgeInfo;
            EngramForgeCustomConfigCategory customConfigs = EngramForgeCustomConfigCategory.Instance;
            // upgraded counts single level-ups across all nodes. totalLevel holds the coins
            // invested in the rows visited so far and is what CheckCustomUnlock receives.
            int upgraded = 0;
            int totalLevel = 0;
            for (int arrange = 1; arrange <= customConfigs.GetArrange(); arrange++)
            {
                List<EngramForgeCustomConfig> row = customConfigs.GetNodes(arrange);
                if (row == null || row.Count <= 0)
                {
                    break;
                }
                // Before any upgrade in a row, that row's existing paid levels are added to
                // totalLevel. For example, a node at level 2 with NeedNum 10 adds 20, and free
                // nodes add nothing.
                foreach (EngramForgeCustomConfig config in row)
                {
                    int level = config != null && !config.isFree ? info.GetCustomLevel(config.Id) : 0;
                    if (level > 0 && config?.NeedNum > 0)
                    {
                        totalLevel += level * config.NeedNum;
                    }
                }

                bool rowHasLimitedNode = false;
                bool rowChanged = false;
                foreach (EngramForgeCustomConfig config in row)
                {
                    if (config == null || config.isFree)
                    {
                        continue;
                    }
                    int level = info.GetCustomLevel(config.Id);
                    int maxLevel = CMD_ENGRAMFORGE_CUSTOM.GetCustomMaxLevel(config);
                    // A node with no positive max, or one already at max, does not mark the row as
                    // limited, so a fully maxed row does not stop the walk.
                    if (maxLevel <= 0 || level >= maxLevel)
                    {
                        continue;
                    }

                    rowHasLimitedNode = true;
                    int targetStep = maxLevel - level;
                    for (int step = 0; step < targetStep; step++)
                    {
                        // The first failed unlock check ends this node's steps, and the loop moves
                        // on to the next node in the row.
                        if (!CMD_ENGRAMFORGE_CUSTOM.CheckCustomUnlock(config, info, totalLevel))
                        {
                            break;
                        }
                        // Running out of coins ends the whole command. It returns success with a
                        // refresh if anything was upgraded earlier, otherwise NotEnough_Item.
                        if (config.NeedNum > 0 && !player.CheckCost(ItemId.EngramForgeCustomCoin, config.NeedNum))
                        {
                            if (upgraded > 0)
                            {
                                RefreshCustom(player);
                                return ResponseUtil.Success;
                            }
                            return ResponseUtil.CommonError("NotEnough_Item");
                        }
                        if (config.NeedNum > 0)
                        {
                            player.CostItem(ItemId.EngramForgeCustomCoin, config.NeedNum, LogFrom);
                            // Spent coins are added to totalLevel at once, so later steps and
                            // nodes see the higher total in their unlock checks.
                            totalLevel += config.NeedNum;
                        }
                        level += 1;
                        info.SetCustomLevel(config.Id, level);
                        upgraded += 1;
                        rowChanged = true;
                    }
                }
                // A row with upgradable nodes that changed none counts as blocked, and later rows
                // are not tried.
                if (rowHasLimitedNode && !rowChanged)
                {
                    break;
                }
            }

            // Nothing upgraded, for example because every node is maxed or locked, reports
            // Data_Error.
            if (upgraded <= 0)
            {
                return ResponseUtil.CommonError("Data_Error");
            }
            RefreshCustom(player);
            return ResponseUtil.Success;
        }

        /// <summary>
        /// Recomputes the custom-tree attributes and flags the custom attribute group to the
        /// client. It runs once per request that upgraded anything.
        /// </summary>
        private static void RefreshCustom(Player player)
        {
            player.Role.CultivateData.RefreshEngramForgeCustomAttr();
            player.AddExtraMessage(Extra2Client.AttrCultivate, (long)AttrCultivate.EngramForgeCustomAttr);
        }
    }
}
