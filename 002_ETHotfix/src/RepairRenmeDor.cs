/*
 * Runs one-time repairs of a role's saved data, each gated by its key through TrySetFixed. They
 * re-upload two team line-ups to an outside service, rebuild the reward board points attribute
 * from adventure configs, reconcile which unit holds which emblem, refresh a shop and re-insert
 * theme 3049's rank. Execute runs them in a fixed order, and RepairDorneTra also calls the emblem
 * passes under its own keys. The emblem passes keep two links in step: the emblem slots on a unit
 * and the Equiper on each emblem.
 */
using ETModel;
using MongoDB.Bson;
using System;
using System.Collections.Generic;

namespace ETHotfix
{
    public static class RepairRenmeDor
    {
        public const int KeyExample = 0;
        public const int UploadTeam20260122 = 3;
        public const int RewardBoardMaxPoints = 4;//刷新悬赏板属性上限
        public const int UnitEmblem = 5;//刷新纹章1
        public const int UnitEmblem2 = 6;//刷新纹章2
        public const int UnitEmblem3 = 7;//刷新纹章3
        public const int UnitEmblem4 = 8;//刷新纹章4
        public const int RefreshZoneCupShop20260211 = 9;//刷新小闭服商品20260211
        public const int RefreshThemeBoss = 10;//刷新boss主题排名

        public const int UnitEmblem5 = 11;//刷新纹章5

        public const int RefreshTeam260326 = 12; //刷新上传编队

        public const int RefreshRaceShop20260427 = 13;//刷新金皇城商店

        /// <summary>
        /// Emblem passes run in this order. The first drops Equiper links that the unit's slots do
        /// not back, the next two rebuild links from slot 0, the fourth settles emblems held in
        /// more than one slot, and the fifth, run later, drops links to units that no longer exist.
        /// </summary>
        public static void Execute(Role self)
        {
            RepairUploadTeam(self, UploadTeam20260122);
            RepairRewardBoardMaxPoints(self, RewardBoardMaxPoints);
            RepairUnitEmblem(self, UnitEmblem);
            RepairUnitEmblem2(self, UnitEmblem2);
            RepairUnitEmblem3(self, UnitEmblem3);
            RepairUnitEmblem4(self, UnitEmblem4);
            RepairRefreshZoneCupShop(self, RefreshZoneCupShop20260211);
            RepairThemeBossDamage(self, RefreshThemeBoss);
            RepairUnitEmblem5(self, UnitEmblem5);
            RepairRefreshRaceShop(self, RefreshRaceShop20260427);
        }
        public static void RepairExample(Role self, int key)
        {
            self.SerProfile.TrySetFixed(key);
        }

        /// <summary>
        /// The key is taken before the unlock check, so a role without unlock 48 loses this refresh
        /// for good; the ids match RepairDorneTra's method of the same name.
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
        /// Same pattern with unlock 128 and shop 17.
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
        /// Same pattern with unlock 157 and shop 26; Execute here does not call it.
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
        /// Uploads the PVP team and then the YijieRank team; a missing PVP team returns before the
        /// second upload is tried. UploadTeamData is async void and not awaited, so this method
        /// returns once each send is under way, and a failed send only reaches the log.
        /// </summary>
        public static async void RepairUploadTeam(this Role self, int key)
        {
            if (!self.SerProfile.TrySetFixed(key)) return;
            var teamEns = self.GetTeam(TeamType.PVP);
            if (teamEns == null)
            {
                return;
            }
            UploadTeamData(self, teamEns);
            var teamEns2 = self.GetTeam(TeamType.YijieRank);
            if (teamEns2 == null)
            {
                return;
            }
            UploadTeamData(self, teamEns2);
        }

        /// <summary>
        /// Builds one flat DData record per team with guid, power, number and shape as strings. For
        /// each filled Guard, Armor and Turret slot, it also stores a nested unit-id-to-power
        /// record as a string under army, armor or turret.
        /// </summary>
        static async void UploadTeamData(Role self ,TeamEns teamEns)
        {
            DData data = new DData();
            data.Set("guid", self.Guid);
            data.Set("linepower", teamEns.Power.ToString());
            data.Set("linenum", teamEns.No.ToString());
            data.Set("castle", $"{teamEns.Shape}");
            UnitEns unit1 = teamEns.GetUnit((int)EquipSlotType.Guard);
            if (unit1 != null)
            {
                DData army = new DData($"{unit1.UnitId}", $"{unit1.Power}");
                data.Set("army", army.ToString());
            }
            UnitEns unit2 = teamEns.GetUnit((int)EquipSlotType.Armor);
            if (unit2 != null)
            {
                DData army = new DData($"{unit2.UnitId}", $"{unit2.Power}");
                data.Set("armor", army.ToString());
            }
            UnitEns unit3 = teamEns.GetUnit((int)EquipSlotType.Turret);
            if (unit3 != null)
            {
                DData army = new DData($"{unit3.UnitId}", $"{unit3.Power}");
                data.Set("turret", army.ToString());
            }
            DData heroDict = new DData();
            DData pioneerDict = new DData();
            // Team members are sorted by unit type: Charger units go under pioneer and Guard units
            // under hero, each as unit id mapped to level:quality:power. For example, level 80,
            // quality 5 and power 12000 give 80:5:12000. Other types and missing units are
            // skipped.
            foreach (var kv in teamEns.IID2Slot)
            {
                UnitEns unit = self.GetUnit(kv.Key);
                if (unit == null) continue;
                UnitType unitType = unit.Config().UnitType;
                switch (unitType)
                {
                    case UnitType.Charger:
                        {
                            pioneerDict.Add($"{unit.UnitId}", $"{unit.Level}:{unit.Quality}:{unit.Power}");
                            break;
                        }
                    case UnitType.Guard:
                        heroDict.Add($"{unit.UnitId}", $"{unit.Level}:{unit.Quality}:{unit.Power}");
                        break;
                }
            }
            // Empty groups are left out of the record rather than sent as empty entries.
            if (heroDict.Count > 0)
            {
                data.Set("hero", heroDict.ToString());
            }
            if (pioneerDict.Count > 0)
            {
                data.Set("pioneer", pioneerDict.ToString());
            }
            DData result = await DA.SendLineArray(data);
            // A result with no code reads as 0 and is logged like any code other than 200.
            if (result.QueryInt("code", 0) != 200)
            {
                ETModel.Log.Error($"Send LineArray failed : [ guid : {self.Guid}, result : {result.ToString()} ]");
            }
        }

        /// <summary>
        /// Rebuilds the attribute from scratch: it is reset to 0, then the RewardBoardMaxPoints
        /// values of each adventure config with Id at most Charge.Level are added. The loop breaks
        /// at the first larger Id, so it depends on Values being in rising Id order. At level 3
        /// with Ids 1 to 5, configs 1, 2 and 3 are summed.
        /// </summary>
        public static void RepairRewardBoardMaxPoints(Role self, int key)
        {
            if (!self.SerProfile.TrySetFixed(key)) return;
            self.ProfitData.SetAttr("RewardBoardMaxPoints", (Fix64)0);
            var profitData = self.ProfitData;
            foreach (AdventureConfig adventureConfig in AdventureConfigCategory.Instance.Values)
            {
                if (self.Charge.Level < adventureConfig.Id)
                {
                    break;
                }

                List<AttrInfo> attrInfo = adventureConfig.GetAttrs();
                if (attrInfo != null && attrInfo.Count > 0)
                {
                    foreach (var info in attrInfo)
                    {
                        if (info.Attr == "RewardBoardMaxPoints")
                        {
                            profitData.AddAttr(info.Attr, info.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears Equiper on an emblem whose recorded unit exists but holds it in no slot. An
        /// emblem pointing at a missing unit is skipped here and left for RepairUnitEmblem5.
        /// </summary>
        public static void RepairUnitEmblem(Role self, int key)
        {
            if (!self.SerProfile.TrySetFixed(key)) return;
            foreach(EmblemEns emblem in self.Emblems.Values)
            {
                if (emblem.Equiper <= 0)
                {
                    continue;
                }

                UnitEns unitEns = self.GetUnit(emblem.Equiper);
                if (unitEns == null)
                {
                    continue;
                }
                
                if (unitEns.GetEmblemSlot(emblem.IID) < 0)
                {
                    emblem.Equiper = 0;
                }
            }
        }

        /// <summary>
        /// Points each emblem in slot 0 back at its unit; if two units hold the same emblem there,
        /// the one iterated last wins. Slot 0 ids with no matching emblem are left in place.
        /// </summary>
        public static void RepairUnitEmblem2(Role self, int key)
        {
            if (!self.SerProfile.TrySetFixed(key)) return;
            foreach (UnitEns unit in self.UnitContainer.Values)
            {
                if (unit.GetEmblem(0) > 0)
                {
                    long emblemIID = unit.GetEmblem(0);
                    EmblemEns emblem = self.Emblems.Get(emblemIID);
                    if (emblem != null)
                    {
                        emblem.Equiper = unit.IID;
                    }
                }
            }
        }

        /// <summary>
        /// Like RepairUnitEmblem2, but it also empties slot 0 when the emblem it names no longer
        /// exists.
        /// </summary>
        public static void RepairUnitEmblem3(Role self, int key)
        {
            if (!self.SerProfile.TrySetFixed(key)) return;
            foreach (UnitEns unit in self.UnitContainer.Values)
            {
                if (unit.GetEmblem(0) > 0)
                {
                    long emblemIID = unit.GetEmblem(0);
                    EmblemEns emblem = self.Emblems.Get(emblemIID);
                    if (emblem == null)
                    {
                        unit.SetEmblem(0, 0);
                    }
                    else
                    {
                        emblem.Equiper = unit.IID;
                    }
                }
            }
        }

        /// <summary>
        /// Covers slots 0 and 1. It first empties slots that name missing emblems; then, for each
        /// emblem found in more than one slot, it keeps the holder with the highest Power and
        /// empties the rest. Example: emblem E in unit A slot 0 at power 900 and in unit B slot 1
        /// at power 1200 leaves B holding E, clears A's slot 0 and sets E.Equiper to B. A unit
        /// holding E in both of its slots counts twice, so one of its own slots gets cleared.
        /// </summary>
        public static void RepairUnitEmblem4(Role self, int fixKey) {
            if (!self.SerProfile.TrySetFixed(fixKey)) {
                return;
            }
            Dictionary<long, List<(long unitIID, long power, int eIndex)>> dic = new Dictionary<long, List<(long unitIID, long power, int eIndex)>>();
            foreach (UnitEns unit in self.UnitContainer.Values) {
                for (int i = 0, ie = 2;i< ie; ++i) {
                    if (unit.GetEmblem(i) > 0) {
                        long iid = unit.GetEmblem(i);
                        EmblemEns emblem = self.Emblems.Get(iid);
                        if (emblem == null) {
                            unit.SetEmblem(i, 0);
                        }else {
                            if (!dic.ContainsKey(iid)) {
                                dic.Add(iid, new List<(long, long, int)>());
                            }
                            dic[iid].Add((unit.IID, unit.Power, i));
                        }
                    }
                }
            }
            if (dic.Count <= 0) {
                return;
            }
            foreach (long iid in new List<long>(dic.Keys)) {
                var list = dic[iid];
                // Emblems with a single holder keep their Equiper unchanged in this pass.
                if (list.Count <= 1) { //只有1个或没有就不管了
                    continue;
                }
                // List.Sort is not stable, so holders with equal power have no defined order and
                // either may be kept.
                list.Sort((a,b)=> b.power.CompareTo(a.power));
                //只保留第一个，其他都去掉 (unitIID, power)
                for (int i = 1; i < list.Count; ++i) {
                    UnitEns unit = self.GetUnit(list[i].unitIID);
                    if (unit != null) {
                        unit.SetEmblem(list[i].eIndex, 0);
                    }
                }
                self.Emblems.Get(iid).Equiper = list[0].unitIID;
            }
        }
        /// <summary>
        /// Re-inserts theme 3049's rank with the role's current BossDamage and the handler's
        /// RankDate; a missing ThemeComponent, handler or theme makes it do nothing.
        /// </summary>
        public static void RepairThemeBossDamage(Role self, int key)
        {
            if (!self.SerProfile.TrySetFixed(key)) return;
            int themeId = 3049;
            var handler = SingleComponent<ThemeComponent>.Instance?.GetHandler<Theme_ThemeBoss>(themeId);
            if (handler == null) return;
            var theme = self.GetTheme<ThemeBoss>(themeId);
            if (theme == null) return;
            SingleComponent<ThemeComponent>.Instance?.TryInsertRank(self, theme, theme.BossDamage, handler.RankDate);
        }

        /// <summary>
        /// Clears Equiper on emblems whose recorded unit is gone, the case RepairUnitEmblem skips;
        /// unit slots are not touched.
        /// </summary>
        public static void RepairUnitEmblem5(Role self, int fixKey)
        {
            if (!self.SerProfile.TrySetFixed(fixKey))
            {
                return;
            }
            foreach (EmblemEns emblem in self.Emblems.Values)
            {
                if (emblem.Equiper > 0)
                {
                    UnitEns unitEns = self.GetUnit(emblem.Equiper);
                    if (unitEns == null)
                    {
                        emblem.Equiper = 0;
                    }
                }
            }
        }
    }
}
