/*
 * Runs one-time repairs of a role's saved data, each gated by its own key in the role's server
 * profile. The repairs refresh shops behind unlock checks, recount and reset hero spirit plans
 * with refunds, cap one theme's boss damage, mail compensation for class 14004 units, and
 * re-insert a rank for theme 1124. Execute calls them in a fixed order and also reruns
 * RepairRenmeDor's emblem passes under this class's own keys. Each repair starts with TrySetFixed
 * on its key and does nothing when that returns false.
 */
using ETModel;
using MongoDB.Bson;
using System.Collections.Generic;

namespace ETHotfix
{
    public static class RepairDorneTra
    {
        /// <summary>
        /// KeyExample goes with RepairExample; the working keys here run from 25 to 36 and share
        /// one key space with the other repair classes.
        /// </summary>
        public const int KeyExample = 0;

        public const int RefreshZoneCupShop20260203 = 25;//刷新小闭服商品20260203
        public const int RefreshRaceShop20260205 = 26;//干枯刷新小闭服赛参商店
        public const int RefreshHeroSpirit = 27;//修复英魂录
        public const int RefreshGodFallShop20260211 = 28;
        public const int UnitEmblem = 29;//修复纹章
        public const int UnitEmblem2 = 30;//修复纹章2
        public const int UnitEmblem3 = 31;//修复纹章3
        public const int UnitEmblem4 = 32;//修复纹章4
        public const int RefreshThemeBoss = 33;//修正boss主题伤害
        public const int RefreshHero14004 = 34;//刷新符文猎手
        public const int RefreshTeam260326 = 35; //刷新上传编队
        public const int RefreshThemeDamage = 36; //补偿黎明主题排名
        /// <summary>
        /// Repairs run in this order on every call. The repairs with keys already marked fixed
        /// return at once. RepairRenmeDor methods are called here with this class's keys (29-32 of
        /// the one fixed-key space), so they run again.
        /// </summary>
        public static void Execute(Role self)
        {
            RepairRefreshZoneCupShop(self, RefreshZoneCupShop20260203);
            RepairRefreshRaceShop(self, RefreshRaceShop20260205);
            RepairRefreshHeroSpirit(self, RefreshHeroSpirit);
            RepairRefreshGodFallShop(self, RefreshGodFallShop20260211);
            RepairRenmeDor.RepairUnitEmblem(self, UnitEmblem);
            RepairRenmeDor.RepairUnitEmblem2(self, UnitEmblem2);
            RepairRenmeDor.RepairUnitEmblem3(self, UnitEmblem3);
            RepairRenmeDor.RepairUnitEmblem4(self, UnitEmblem4);
            RepairThemeBossDamage(self, RefreshThemeBoss);
            RepairHero14004(self, RefreshHero14004);
            RepairThemeDamage(self, RefreshThemeDamage);
        }
        /// <summary>
        /// Consumes the key without changing any role data; every other repair places its work
        /// after this same TrySetFixed guard.
        /// </summary>
        public static void RepairExample(Role self, int key)
        {
            self.SerProfile.TrySetFixed(key);
        }
        /// <summary>
        /// The key is taken before the unlock check, so a role without unlock 48 uses up the key
        /// with no refresh, and later calls return early. The unlock and shop ids match the method
        /// of the same name in RepairRenmeDor.
        /// </summary>
        public static void RepairRefreshRaceShop(Role self, int key)
        {
            if (!self.SerProfile.TrySetFixed(key)) return;
            if (self.IsUnlock(48))
            {
                PlayShop shop = self.Shops.Get(9);
                if (shop == null) return;
                shop.RefreshShopGood();
            }
        }
        /// <summary>
        /// Same pattern as the race shop repair, with unlock 128 and shop 17; a locked role still
        /// uses up the key.
        /// </summary>
        public static void RepairRefreshZoneCupShop(Role self, int key)
        {
            if (!self.SerProfile.TrySetFixed(key)) return;
            if (self.IsUnlock(128))
            {
                PlayShop shop = self.Shops.Get(17);
                if (shop == null) return;
                shop.RefreshShopGood();
            }
        }
        /// <summary>
        /// Same pattern with unlock 157 and shop 26.
        /// </summary>
        public static void RepairRefreshGodFallShop(Role self, int key)
        {
            if (!self.SerProfile.TrySetFixed(key)) return;
            if (self.IsUnlock(157))
            {
                PlayShop shop = self.Shops.Get(26);
                if (shop == null) return;
                shop.RefreshShopGood();
            }
        }
        /// <summary>
        /// Recomputes, for each of four plans, how much of each need id the plan's spirits account
        /// for, and compares that with the stored plan items. When any id disagrees, the plan is
        /// reset: for the plan in use the stored items are given back as bonuses, active spirits in
        /// the plan are zeroed or removed, and the plan's used items are cleared.
        /// </summary>
        public static void RepairRefreshHeroSpirit(Role self, int key)
        {
            if (!self.SerProfile.TrySetFixed(key)) return;
            if (!self.IsUnlock(155)) return;
            string detail = string.Empty;

            int totalCount = 0;
            bool planChanged = false;
            // i is the plan index; spirit entries are kept per plan under GetEnsId(i, config.Id).
            for (int i = 0; i < 4; ++i)
            {
                Dictionary<int, int> achieves = new Dictionary<int, int>();
                var spirits = HeroSpiritConfigCategory.Instance.GetAll();
                for (int j = 0; j < spirits.Length; ++j)
                {
                    var config = spirits[j] as HeroSpiritConfig;
                    // Skill spirits are left out of the recount, but the reset loop further down
                    // does not skip them.
                    if (config.IsSkill()) continue;
                    int ensId = HeroSpiritEns.GetEnsId(i, config.Id);
                    HeroSpiritEns ens = self.HeroSpiritContainer.Get(ensId);
                    // An active spirit at Star 2 counts 3, an inactive one at Star 2 counts 2, and
                    // a missing entry counts 0 and adds nothing. With Needs [a, b] and a count of
                    // 3, both a and b gain 3, and the amounts add up across spirits.
                    int count = 0;
                    if (ens != null)
                    {
                        if (ens.IsActive)
                        {
                            count += 1;
                        }
                        count += ens.Star;
                    }
                    if (count > 0)
                    {
                        for (int k = 0; k < config.Needs.Length; ++k)
                        {
                            int needId = config.Needs[k];
                            if (!achieves.ContainsKey(needId))
                            {
                                achieves[needId] = 0;
                            }
                            achieves[needId] +=  count; 
                        }
                    }
                }
                //至少有一个弄错了
                int failedCount = 0;
                // Only ids present in achieves are compared, so extra stored ids never count as
                // failures. A null plan reads as 0, so any computed amount fails against it.
                var planItems = self.HeroSpiritInfo.GetPlanItems(i);
                foreach (var kv in achieves)
                {
                    int achieveId = kv.Key;
                    int itemCount = kv.Value;
                    int curCount = planItems?.QueryInt(achieveId.ToString(), 0) ?? 0;
                    if (curCount != itemCount)
                    {
                        ++failedCount;
                    }
                }
                totalCount += failedCount;
                if (failedCount > 0)
                {
                    // The plan number is logged one-based; detail collects every failing plan for
                    // the single log line at the end.
                    detail += $"[方案{i + 1}]|{failedCount} ";
                    // Refunds happen only for the plan in use; other failing plans are still reset
                    // below, but their stored items are not given back. Keys that do not parse as
                    // integers are skipped.
                    if (i == self.HeroSpiritInfo.Plan)
                    {
                        DData data = self.HeroSpiritInfo.GetPlanItems(i);
                        foreach (string strId in data.Keys)
                        {
                            if (int.TryParse(strId, out int id))
                            {
                                int count = data.QueryInt(strId, 0);
                                self.GiveBonus(id, count, "GM", 1, 0L);
                            }
                        }
                    }
                    //清除属性
                    for (int j = 0; j < spirits.Length; ++j)
                    {
                        var config = spirits[j] as HeroSpiritConfig;
                        int ensId = HeroSpiritEns.GetEnsId(i, config.Id);
                        HeroSpiritEns ens = self.HeroSpiritContainer.Get(ensId);
                        // Only active entries are touched: wish entries stay in the container with
                        // Star 0 and are refreshed, while the rest are removed.
                        if (ens != null && ens.IsActive)
                        {
                            if (ens.IsWish)
                            {
                                ens.Star = 0;
                                ens.IsActive = false;
                                ens.AfterEnsRefresh(null, true);
                            }
                            else
                            {
                                self.HeroSpiritContainer.Remove(ensId);
                            }
                        }
                    }
                    // This runs for every failing plan, current or not, and only after the refund
                    // above has read that plan's items.
                    self.HeroSpiritInfo.ClearPlanItemsUse(i);

                    // Only the plan in use affects live totals. Cultivate data is refreshed when
                    // Groups exists, and MaxAchieve is only ever lowered to the recomputed total,
                    // which is then sent to rank 1019 without waiting for the result.
                    if (i == self.HeroSpiritInfo.Plan)
                    {
                        planChanged = true;
                        if (self.CultivateData.Groups != null)
                        {
                            self.CultivateData.RefreshHeroSpirit();
                            self.AddExtraMessage((int)ExtraMessageCode.ChargeLevelReward, (int)ChargeLevelCondition.HeroSpirit);
                        }
                        var achieve = self.HeroSpiritContainer.GetTotalAchieve(i);
                        if (self.HeroSpiritInfo.MaxAchieve > achieve)
                        {
                            self.HeroSpiritInfo.MaxAchieve = achieve;
                            _ = Api.Rank.TryInsertAsync(1019, self.Guid, achieve, 0L, 0L);
                        }
                    }
                }
            }
            // At most one log line per role, written only when some plan had a mismatch.
            if (totalCount > 0)
            {
                self.LogInfo($"英魂录总修复数量{totalCount}, 是否有使用方案|{planChanged}: " + detail);
            }
        }
        /// <summary>
        /// Caps the stored boss damage of theme 3049 at 8500000000. For example, 9000000000 becomes
        /// 8500000000, while a value at or below the cap, or a missing theme, is left alone. No
        /// rank insert follows.
        /// </summary>
        public static void RepairThemeBossDamage(Role self, int key)
        {
            if (!self.SerProfile.TrySetFixed(key)) return;
            int themeId = 3049;
            var theme = self.GetTheme<ThemeBoss>(themeId);
            if (theme == null || theme.BossDamage <= 8500000000L) return;
            theme.BossDamage = 8500000000L;
        }
        /// <summary>
        /// Looks up the unit by class id 14004; if there is no unit, or its quality is too low, no
        /// mail is sent, but the key is still used.
        /// </summary>
        public static void RepairHero14004(Role self, int key)
        {
            if (!self.SerProfile.TrySetFixed(key)) return;
            int unitId = 14004;
            var unit = self.UnitContainer.GetUnitByClassId(unitId, 1);
            if (unit == null) return;
            // Only units above quality 5 get compensation: 1500 diamonds and item 1243, 20 of it at
            // quality 53, 15 at 52 and 10 otherwise.
            if (unit.Quality.IsQualitySmallerOrEqual(5)) return;
            int diamonds = 1500;
            int count = 10;
            if (unit.Quality.Equals(53))
            {
                count = 20;
            }else if (unit.Quality.Equals(52))
            {
                count = 15;
            }
            // The attachment array lists the diamond id with the amount set above, then item 1243
            // with the chosen count. It is exported with source tag GM and posted to this role's
            // Guid.
            Mail mail = Mail.Personal.Create("英雄平衡性调整补偿", "您好！非常感谢您长期以来对英雄「符文猎手」的培养与支持。针对本次停服维护后「符文猎手」的技能平衡性调整，为弥补调整给高星培养带来的影响，我们特为您准备了专项补偿，以此回馈您的陪伴与理解。\n<color=#00000000>空格</color>补偿已为您发放至邮件附件，请您查收。\n<color=#00000000>空格</color>感谢您的理解与支持，祝您游戏愉快！", null)
                .SetAttach(BonusInfo.Export(new int[] { Player.Diamond, diamonds, 1243, count }, null), "GM", false)
                .SetType(1);
            MailComponentSystem.Post(mail, self.Guid);
        }
        /// <summary>
        /// Re-inserts this role into the rank of theme 1124, using the theme's ProgLong2 and the
        /// handler's RankDate. It does nothing when the ThemeComponent instance, the handler or the
        /// role's theme is missing.
        /// </summary>
        public static void RepairThemeDamage(Role self, int key)
        {
            if (!self.SerProfile.TrySetFixed(key)) return;
            int themeId = 1124;
            var handler = SingleComponent<ThemeComponent>.Instance?.GetHandler<Theme_Kuroshio>(themeId);
            if (handler == null) return;
            var theme = self.GetTheme<ThemeKuroshio>(themeId);
            if (theme == null) return;
            SingleComponent<ThemeComponent>.Instance?.TryInsertRank(self, theme, theme.ProgLong2, handler.RankDate);
        }
    }
}
