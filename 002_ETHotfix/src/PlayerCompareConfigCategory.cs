/*
 * Turns a team snapshot stored as DData into power scores, one method per game system, each
 * reading its section of the snapshot and pricing it with PlayerCompareConfig rows. OnInitialized
 * indexes the rows by Type, then Quality, and every scoring method looks rows up through
 * GetConfigByType; the type codes used run from 0 for heroes to 9 for drones. Most methods add
 * UpScore[0] once per owned item, plus LevelScore, StarScore or AwakonScore times that item's
 * level, star or awaken count. Instance is set in EndInit and the index is built in OnInitialized,
 * so neither is usable before loading finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;
using UnityEngine;

namespace ETHotfix
{
    [Config(AppType.Server)]
    public class PlayerCompareConfigCategory : ACategory<PlayerCompareConfig>
    {
        /// <summary>
        /// 根据类型分类
        /// </summary>
        private Dictionary<int, Dictionary<int, PlayerCompareConfig>> m_TypeConfigs;

        public override System.Type ConfigType
        {
            get { return typeof(PlayerCompareConfig); }
        }

        public override string ConfigFile
        {
            get { return "PlayerCompareConfig"; }
        }

        /// <summary>
        /// Static handle to the loaded category; it stays null until EndInit runs, and a later load
        /// replaces it.
        /// </summary>
        public static PlayerCompareConfigCategory Instance;

        public override void EndInit()
        {
            // Instance is assigned only after the base end-of-init call returns.
            base.EndInit();
            Instance = this;
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // The index is rebuilt from scratch on each initialization, so rows from an earlier
            // load do not survive.
            m_TypeConfigs = new Dictionary<int, Dictionary<int, PlayerCompareConfig>>();
            foreach (PlayerCompareConfig config in this.dict.Values)
            {
                if (!m_TypeConfigs.ContainsKey(config.Type))
                {
                    m_TypeConfigs[config.Type] = new Dictionary<int, PlayerCompareConfig>();
                }

                // Rows that share both Type and Quality collide here: the one that comes later in
                // dict.Values replaces the earlier one, so each (Type, Quality) pair must be
                // unique in the table.
                m_TypeConfigs[config.Type][config.Quality] = config;
            }
        }

        public Dictionary<int, PlayerCompareConfig> GetConfigs(int type)
        {
            Dictionary<int, PlayerCompareConfig> list;
            if (m_TypeConfigs.TryGetValue(type, out list))
            {
                return list;
            }

            // A missing type yields a fresh empty dictionary instead of null, so callers can chain
            // TryGetValue; anything added to it is not kept.
            return new Dictionary<int, PlayerCompareConfig>();
        }

        /// <summary>
        /// 种类 -> 品阶
        /// </summary>
        public PlayerCompareConfig GetConfigByType(int type, int quality)
        {
            // Returns null when either the type or the quality has no row. Most callers guard with
            // ?. and fall back to 0, but some dereference the result directly and need the row to
            // exist.
            PlayerCompareConfig value;

            if (GetConfigs(type).TryGetValue(quality, out value))
            {
                return value;
            }

            return null;
        }

        /// <summary>
        /// 英雄
        /// </summary>
        public int GetHeroScore(DData team)
        {
            // Sums per-hero scores over the team's slot list; slots whose unit config is missing
            // or not a hero add nothing.
            int score = 0;
            var slotDatas = team.QueryData("team").QueryDataList("SlotInfos");

            // Resonance data is optional; when it is absent the slot set is an empty DData and the
            // level is 0, so no hero counts as resonating.
            DData resonanceData = team.QueryData("resonance");
            var resonanceSlot = resonanceData?.QueryData("p21") ?? new DData();
            int resonanceLevel = resonanceData?.QueryInt("p0", 0) ?? 0;
            int instability = resonanceData?.QueryInt("p4", 0) ?? 0;
            
            foreach (var slotData in slotDatas)
            {
                int unitId = slotData.QueryInt("UnitId");
                long iid = slotData.QueryLong("IID");
                var config = UnitConfigCategory.Instance.Get(unitId);
                if (config == null || !config.IsHero)
                {
                    continue;
                }

                // A hero resonates when the resonance section has entries and its p21 values
                // include the hero's IID passed through RadixHelper.UID; such a hero is scored at
                // the shared level p0 instead of its own.
                bool resonance = resonanceData?.Count > 0 && (resonanceSlot?.Values?.Contains(RadixHelper.UID(iid)) == true);
                int level = slotData.QueryInt("Level");
                int quality = slotData.QueryInt("Quality");
                int awake = slotData.QueryInt("Awaken");
                if (resonance)
                {
                    level = resonanceLevel;
                }
                // The row quality is the unit's Quality, except that SS and SSS heroes use rows 4
                // and 5 of type 0.
                int qualityConfigType = config.Quality;
                if (config.ExQuality == ExQuality.SS)
                {
                    qualityConfigType = 4;
                }
                else if (config.ExQuality == ExQuality.SSS)
                {
                    qualityConfigType = 5;
                }

                var qualityConfig = GetConfigByType(0, qualityConfigType);
                // Example with UpScore {100}, LevelScore {10}, StarScore {50} and AwakonScore
                // {30}: level 60, a quality that GetHeroQualityStar maps to 3, and awaken 2 give
                // 100 + 600 + 150 + 60 = 910. A missing row adds 0, but a present row with a null
                // array throws.
                score += qualityConfig?.UpScore[0] ?? 0;
                score += (qualityConfig?.LevelScore[0] ?? 0) * level;
                score += (qualityConfig?.StarScore[0] ?? 0) *     SingleComponent<CollectionUtil>.Instance.GetHeroQualityStar(quality);
                score += (qualityConfig?.AwakonScore[0] ?? 0)*awake;

                // Demigod and Darkin heroes earn a second set of terms from index 1 of the same
                // row, with the awaken count also passed through GetHeroQualityStar.
                if (config.UnitRace == UnitRace.Demigod || config.UnitRace == UnitRace.Darkin)
                {
                    score += qualityConfig?.UpScore[1] ?? 0;
                    score += (qualityConfig?.LevelScore[1] ?? 0) * level;
                    score += (qualityConfig?.StarScore[1] ?? 0) * SingleComponent<CollectionUtil>.Instance.GetHeroQualityStar(quality);
                    score += (qualityConfig?.AwakonScore[1] ?? 0) * SingleComponent<CollectionUtil>.Instance.GetHeroQualityStar(awake);
                }
            }

            return score;
        }

        /// <summary>
        /// 方舟实验室
        /// </summary>
        public int GetArkLabScore(DData team)
        {
            // Three parts: each collected shape priced by its quality, each shape-fetter level
            // priced by the quality of the fetter's first shape, and the overall shape level.
            int score = 0;
            var shapes = team.QueryData("Shapes");
            if(shapes != null)
            {
                foreach(var kv in shapes)
                {
                    // Shape keys must be numeric strings or int.Parse throws; unknown shape ids
                    // are skipped.
                    ShapesConfig config = ShapesConfigCategory.Instance.Get(int.Parse(kv.Key));
                    if(config != null)
                    {
                        var pconfig = GetConfigByType(1, config.Quality);
                        score += pconfig?.UpScore[0] ?? 0;
                        score += (pconfig?.StarScore[0] ?? 0) * ((kv.Value as DData).QueryInt("st"));
                    }
                }
            }

            DData Atlas = team.QueryData("ShapeFetter");
            if (Atlas != null)
            {
                foreach (var id in ShapeFetterConfigCategory.Instance.Keys)
                {
                    // The loop walks the configured fetter ids, not the snapshot keys, and scores
                    // only fetters whose stored level is above 0.
                    int level = PlayerProfile.ShapeFetters.Get(Atlas, id);
                    if (level > 0)
                    {
                        ShapeFetterConfig config = ShapeFetterConfigCategory.Instance.Get(id);
                        if (config != null && config.Shapes.Length >= 1)
                        {
                            ShapesConfig sconfig = ShapesConfigCategory.Instance.Get(config.Shapes[0]);
                            if (sconfig != null)
                            {
                                var pconfig = GetConfigByType(1, sconfig.Quality);
                                score += (pconfig?.AtlasScore ?? 0) * level;
                            }
                        }
                    }
                }
            }

            int shapeLv = team.QueryInt("ShapeLv", 0);
            // One star step per 20 shape levels, starting at 1: ShapeLv 19 gives 1, 20 gives 2 and
            // 45 gives 3. Mathf.Max keeps negative results at 0, and ShapeLv 0 is forced to 0
            // stars.
            int starLv = Mathf.Max(0, (shapeLv / 20) + 1);
            if( shapeLv == 0)
            {
                starLv = 0;
            }
            // The type 1, quality 0 row holds the shape-level prices and is used without a null
            // check, so that row must exist.
            var Lconfig = GetConfigByType(1, 0);
            score += shapeLv * Lconfig.LevelScore[0];
            score += starLv * Lconfig.StarScore[0];

            return score;
        }

        /// <summary>
        /// 收藏馆
        /// </summary>
        public int GetCollectionsScore(DData team)
        {
            // Each known collection adds its type-2 row's UpScore, plus StarScore times st and
            // LevelScore times lv; each unlocked skill group then adds the SuitScore of the row
            // for its SkillQuality.
            int score = 0;
            var collections = team.QueryData("Collections");
            if (collections != null)
            {
                foreach (var kv in collections)
                {
                    CollectionConfig config = CollectionConfigCategory.Instance.Get(int.Parse(kv.Key));
                    if (config != null)
                    {
                        int lv = (kv.Value as DData).QueryInt("lv", 0);
                        int st = (kv.Value as DData).QueryInt("st", 0);
                        var pconfig = GetConfigByType(2, config.Quality);
                        score += pconfig?.UpScore[0] ?? 0;
                        score += (pconfig?.StarScore[0] ?? 0) * st;
                        score += (pconfig?.LevelScore[0] ?? 0) * lv;
                    }
                }
            }

            List<int> skillGroupIds = team.QueryIntList("CollectionSkills");
            if (skillGroupIds != null)
            {
                foreach (int skillGroupId in skillGroupIds)
                {
                    CollectionGroupConfig skillGroupConfig = CollectionGroupConfigCategory.Instance.GetSkillGroupConfig(skillGroupId);
                    // Skill group ids with no config are skipped instead of failing.
                    if (skillGroupConfig == null)
                    {
                        continue;
                    }

                    var pconfig = GetConfigByType(2, skillGroupConfig.SkillQuality);
                    score += pconfig?.SuitScore ?? 0;
                }
            }

            return score;
        }

        /// <summary>
        /// 装备
        /// </summary>
        public int GetEquipScore(DData team)
        {
            // Builds each hero's loadout with one piece per equip type, taken from owned gear
            // first and resonance-generated gear second, then scores every piece and the hero's
            // set bonuses.
            int score = 0;
            var values = team.QueryData("Equips");
            // Owned equipment grouped by the owner IID stored under er; pieces with no er value
            // are grouped under 0.
            Dictionary<long, List<HeroEquipEns>> unitEquips = new Dictionary<long, List<HeroEquipEns>>();
            if (values?.Count > 0)
            {
                foreach (var kv in values)
                {
                    DData equipData = kv.Value as DData;
                    long iid = equipData.QueryLong("er", 0);
                    List<HeroEquipEns> heroEquip;

                    if (!unitEquips.TryGetValue(iid, out heroEquip))
                    {
                        heroEquip = new List<HeroEquipEns>();
                        unitEquips.Add(iid, heroEquip);
                    }

                    heroEquip.Add(HeroEquipEns.Create(null, kv.Key, equipData));
                }
            }

            // From here on the resonance data is never null, so the lookups below run against an
            // empty DData when the section is absent.
            var resonanceData = team.QueryData("resonance") ?? new DData();
            var resonanceSlot = resonanceData?.QueryData("p21") ?? new DData();
            var resonanceEquipGroup = resonanceData?.QueryData("p5") ?? new DData();
            Dictionary<EquipType, HeroEquipEns> resonanceEquips = new Dictionary<EquipType, HeroEquipEns>();
            Dictionary<EquipType, int> resonanceEquipData = new Dictionary<EquipType, int>();
            foreach (EquipType type in GlobalConstant.EquipTypes)
            {
                // The resonance value is recorded for every equip type whatever its quality, so
                // GetEquip can later build a gold-tier piece from it.
                var equipValue = ResonanceInfo.EquipResonanceValue.Get(resonanceData, (int)type);
                resonanceEquipData.Add(type, equipValue);
                var equip = equipValue.GetEquipInfo();
                // A piece at or above Red is built once per equip type, with owner 0, and shared
                // by every resonating hero. EquipType values are single bits, so Math.Log base 2
                // turns the flag into the child-type index: type 8 becomes 3.
                if (equip.Quality.IsQualityGreaterOrEqual(Quality.Red))
                {
                    var equipId = ItemConfigCategory.Instance.GetHeroEquip((int)Math.Log((int)type, 2), (Quality)equip.Quality);
                    DData uniqueData = new DData();
                    uniqueData.Set("lv", equip.Level);
                    uniqueData.Set("st", equip.Star);
                    uniqueData.Set("ak", equip.Awake);
                    uniqueData.Set("slv", equip.SLevel);
                    uniqueData.Set("ClassId", equipId);
                    var resonanceEquip = EquipEnsExtension.GenerateResonanceEquip(0, uniqueData) as HeroEquipEns;
                    resonanceEquips.Add(type, resonanceEquip);
                    continue;
                }
            }

            List<HeroEquipEns> heroEquips = new List<HeroEquipEns>();
            foreach (var slotData in team.QueryData("team").QueryDataList("SlotInfos"))
            {
                int unitId = slotData.QueryInt("UnitId");
                long iid = slotData.QueryLong("IID");
                var config = UnitConfigCategory.Instance.Get(unitId);
                if (config==null|| !config.IsHero) continue;
                // The buffer is reused across heroes, so it holds only the current hero's pieces
                // when GetSuitScore reads it.
                heroEquips.Clear();
                foreach (EquipType type in GlobalConstant.EquipTypes)
                {
                    var equip = GetEquip(unitEquips, resonanceEquips, resonanceEquipData, resonanceEquipGroup, resonanceSlot, iid, unitId, type);

                    if (equip != null)
                    {
                        heroEquips.Add(equip);
                        // The running total is passed through the helpers, and each one returns it
                        // plus its own additions.
                        score = GetEquipScore(equip, score);
                    }
                }
                score = GetSuitScore(heroEquips, score);            
            }
            return score;
        }


        /// <summary>
        /// True only when the slot data's values include the unit IID passed through
        /// RadixHelper.UID; null slot data or null values give false.
        /// </summary>
        public bool InResonanceUnit(DData slotData, long unitIID)
        {
            return slotData?.Values?.Contains(RadixHelper.UID(unitIID)) == true;
        }

        /// <summary>
        /// Picks the piece for one equip type. An owned piece whose child-type bit matches comes
        /// first. For a resonating hero it then takes the shared Red-or-better resonance piece if
        /// one was built, or else a gold-tier piece generated from the resonance value and the
        /// hero's equip group. A non-resonating hero with no owned piece gets null.
        /// </summary>
        private HeroEquipEns GetEquip(
            Dictionary<long,List<HeroEquipEns>> equips,
            Dictionary<EquipType, HeroEquipEns> resonanceEquips,
            Dictionary<EquipType, int> resonanceEquipData,
            DData resonanceEquipGroup,
            DData slotData,
            long iid,
            int unitId,
            EquipType type)
        {
            List<HeroEquipEns> heroEquips = null;
            HeroEquipEns resonanceEquip = null;

            if (equips?.TryGetValue(iid, out heroEquips) == true && heroEquips != null)
            {
                foreach (var equip in heroEquips)
                {
                    var itemConfig = ItemConfigCategory.Instance.Get(equip.ClassId);
                    // Owned pieces are matched by shifting 1 left by the item's ChildType, so
                    // ChildType 2 matches equip type 4; the first match wins.
                    if (1 << itemConfig.ChildType == (int)type)
                    {
                        return equip;
                    }
                }
            }

            // Because of short-circuiting, resonanceEquips is only checked for resonating units.
            // When it holds the shared piece the branch is skipped and that piece is returned at
            // the end; otherwise resonanceEquip stays null.
            if (this.InResonanceUnit(slotData,iid)&& !resonanceEquips.TryGetValue(type,out resonanceEquip) && resonanceEquipData.TryGetValue(type, out int equipValue))
            {
                var resonanceEquipInfo = equipValue.GetEquipInfo();
                if (resonanceEquipInfo.Quality.IsQualityGreaterOrEqual(Quality.Gold))
                {
                    // The stored group id is keyed by the equip type's enum name followed by the
                    // hero's UID; when that id has no group config, the unit's default group from
                    // EquipResonanceConfigCategory is used instead.
                    int equipGroupId = resonanceEquipGroup?.QueryInt($"{type}{RadixHelper.UID(iid)}") ?? 0;
                    var groupConfig = EquipGroupSkillConfigCategory.Instance.Get(equipGroupId);
                    if (groupConfig == null)
                    {
                        equipGroupId = EquipResonanceConfigCategory.Instance.GetEquipResonanceGroup(unitId);
                        groupConfig = EquipGroupSkillConfigCategory.Instance.Get(equipGroupId);
                    }

                    // An id of 0 or below means no group is available, and the hero gets no piece
                    // for this type.
                    if (equipGroupId <= 0)
                    {
                        return null;
                    }

                    int equipClassId = groupConfig.GetEquip(type);
                    var cUID = RadixHelper.UID(IdGenerater.GenerateId());
                    DData uniqueData = new DData();
                    uniqueData.Set("lv", resonanceEquipInfo.Level);
                    uniqueData.Set("st", resonanceEquipInfo.Star);
                    uniqueData.Set("ak", resonanceEquipInfo.Awake);
                    uniqueData.Set("slv", resonanceEquipInfo.SLevel);
                    uniqueData.Set("ClassId", equipClassId);

                    // The generated piece carries the resonance level, star, awaken and SLevel and
                    // is owned by the hero's IID, unlike the shared pieces generated with owner 0.
                    return EquipEnsExtension.GenerateResonanceEquip(iid, uniqueData) as HeroEquipEns;
                }
            }

            return resonanceEquip;
        }

        /// <summary>
        /// Prices one piece with the type-3 row for its item quality: UpScore[0] when present, and
        /// for gold items GoldScore[star] plus RefineScore per SLevel and SoulScore per awaken.
        /// Example: star 2, SLevel 3 and awaken 1 with GoldScore {0,50,120}, RefineScore 10 and
        /// SoulScore 20 add 120 + 30 + 20 = 170. Items with no item config add nothing, but the row
        /// itself must exist.
        /// </summary>
        private int GetEquipScore(HeroEquipEns equipEns, int score)
        {
            var item = ItemConfigCategory.Instance.Get(equipEns.ClassId);
            if (item != null)
            {
                var config = GetConfigByType(3, item.Quality);
                if (config.UpScore != null && config.UpScore.Length >= 1)
                {
                    score += config.UpScore[0];
                }

                if (item.Quality == (int)Quality.Gold)
                {
                    int star = equipEns.Star;
                    int slv = equipEns.SLevel;
                    int awake = equipEns.Awake;
                    score += config?.GoldScore[star] ?? 0;
                    score += (config?.RefineScore ?? 0) * slv;
                    score += (config?.SoulScore ?? 0) * awake;
                }
            }

            return score;
        }

        /// <summary>
        /// Each attribute type in s_AttrTypes that appears among the hero's set attributes adds the
        /// SuitScore of the type-3 row whose quality is the tuple's second item.
        /// </summary>
        private int GetSuitScore(List<HeroEquipEns> equips, int score)
        {
            var groupAttrs = EquipGroupAttrConfigCategory.Instance.GetEquipGroupAttrs(equips);

            foreach (string type in EquipGroupAttrConfigCategory.s_AttrTypes)
            {
                if (groupAttrs.TryGetValue(type, out var value))
                {
                    var config = GetConfigByType(3, value.Item2);
                    score += config?.SuitScore ?? 0;
                }
            }

            int goldCount = 0;
            
            foreach (var equipEns in equips)
            {
                if (ItemConfigCategory.Instance.Get(equipEns.ClassId).Quality == (int)Quality.Gold)
                {
                    ++goldCount;
                }
            }
            // Only a count of exactly 4 gold pieces earns GoldSuitScore[0]; three gold pieces earn
            // no extra.
            if (goldCount == 4)
            {
                var config = GetConfigByType(3, (int)Quality.Gold);
                score += config?.GoldSuitScore[0] ?? 0;
            }

            return score;
        }

        /// <summary>
        /// 荣耀王座
        /// </summary>
        public int GetThroneScore(DData team)
        {
            // Two passes over the throne entries: the first scores occupied thrones and their
            // attached items, and the second adds an atlas term for every known throne by its
            // star.
            int score = 0;
            var Thrones = team.QueryData("Thrones");

            if (Thrones != null)
            {
                foreach (var kv in Thrones)
                {
                    var Uids = (kv.Value as DData).QueryLongArray("us");
                    // A throne counts in this pass only when its us list holds at least one
                    // positive id; an empty or all-zero list is skipped.
                    if (Uids != null && Uids.Length >= 1)
                    {
                        bool haveBeast = false;
                        foreach (var uid in Uids)
                        {
                            if (uid > 0)
                            {
                                haveBeast = true;
                                break;
                            }
                        }

                        int thronesId = int.Parse(kv.Key);
                        ThroneConfig config = ThroneConfigCategory.Instance.Get(thronesId);
                        if (config != null && haveBeast)
                        {
                            var pconfig = GetConfigByType(4, config.Quality);
                            score += pconfig?.UpScore[0] ?? 0;
                            score += (pconfig?.LevelScore[0] ?? 0) * ((kv.Value as DData).QueryInt("lv", 0));
                            score += (pconfig?.StarScore[0] ?? 0) * ((kv.Value as DData).QueryInt("st", 0));

                            // The it field names another entry in the same Thrones section. That
                            // entry is priced with its own row, level and star, and then
                            // contributes a quarter, truncated: 100 + 10*3 + 20*2 = 170 gives 42.
                            int itemId = (kv.Value as DData).QueryInt("it", 0);
                            if (itemId > 0)
                            {
                                DData itemData = Thrones.QueryData(itemId.ToString());
                                if (itemData != null)
                                {
                                    ThroneConfig itemConfig = ThroneConfigCategory.Instance.Get(itemId);
                                    if (itemConfig != null)
                                    {
                                        var pc = GetConfigByType(4, itemConfig.Quality);
                                        int itemScore=0;
                                        itemScore+= pc?.UpScore[0] ?? 0;
                                        itemScore += (pc?.LevelScore[0] ?? 0) * (itemData.QueryInt("lv", 0));
                                        itemScore += (pc?.StarScore[0] ?? 0) * (itemData.QueryInt("st", 0));
                                        itemScore = (int)(itemScore * 0.25f);
                                        score += itemScore;
                                    }
                                }
                            }
                        }
                    }
                }

                // This pass ignores occupancy: every known throne adds AtlasScore times its star,
                // and a missing row makes the product null and so 0.
                foreach (var kv in Thrones)
                {
                    int thronesId = int.Parse(kv.Key);
                    ThroneConfig config = ThroneConfigCategory.Instance.Get(thronesId);
                    if (config != null)
                    {
                        var pconfig = GetConfigByType(4, config.Quality);
                        score += pconfig?.AtlasScore * ((kv.Value as DData).QueryInt("st", 0)) ?? 0;
                    }
                }
            }

            return score;
        }

        /// <summary>
        /// 巅峰徽章
        /// </summary>
        public int GetEmblemScore(DData team)
        {
            // Each known emblem adds its type-5 row's UpScore; each of its skills then adds the
            // UpScore of the type-5 row looked up by the negated effective skill level.
            int score = 0;
            var Emblems = team.QueryData("Emblems");
            if (Emblems != null)
            {
                foreach (var value in Emblems.Values)
                {
                    int emblemClassId = (value as DData).QueryInt("ClassId", 0);
                    EmblemConfig config = EmblemConfigCategory.Instance.Get(emblemClassId);
                    if (config != null)
                    {
                        var pconfig = GetConfigByType(5, config.Quality);
                        score += pconfig?.UpScore[0] ?? 0;
                        var skillIdList = (value as DData).QueryIntArray("s");
                        if (skillIdList != null && skillIdList.Length >= 1)
                        {
                            var level = (value as DData).QueryInt("lv", 0);
                            for (int i = 0; i < skillIdList.Length; i++)
                            {
                                var sId = EmblemEnsExtension.GetSkillId(skillIdList[i]);
                                // The effective level is the skill's own level plus the emblem's
                                // lv, capped at the skill's MaxLevel: own level 2, emblem lv 3 and
                                // cap 4 give 4, which reads row (5, -4). The skill config must
                                // exist.
                                var sLevel = Math.Min(EmblemSkillConfigCategory.Instance.Get(sId).MaxLevel,EmblemEnsExtension.GetSkillLevel(skillIdList[i]) + level);
                                PlayerCompareConfig sconfig = GetConfigByType(5, -sLevel);
                                score += sconfig?.UpScore[0] ?? 0;
                            }
                        }
                    }
                }
            }
            return score;
        }

        public int GetHolyItemScore(DData team)
        {
            // Nothing is scored unless the team has a HolyItems section, even for resonating
            // heroes.
            int score = 0;
            var holyItems = team.QueryData("HolyItems");
            if (holyItems != null)
            {
                DData resonanceData = team.QueryData("resonance");
                bool isResonance = resonanceData?.Count > 0;
                var resonanceSlot = isResonance ? resonanceData.QueryData("p21") : DData.Empty;
                // Without resonance data the level is -1; the break level and its level config are
                // only read from level 40 upward.
                int resonanceLevel = isResonance ? resonanceData.QueryInt("p6", 0) : -1;
                int breakLevel = resonanceLevel >= 40 ? resonanceData.QueryInt("p8", 0) : 0;
                var slotDatas = team.QueryData("team").QueryDataList("SlotInfos");
                var resonanceLvConfig = resonanceLevel >= 40 ? HolyItemResonanceLvConfigCategory.Instance.Get(breakLevel) : null;

                // Unlocked resonance weapon slots are one base slot, plus the break config's Slot,
                // plus one per 5 levels above 20, capped at 20. Level 45 with Slot 2 gives 1 + 2 +
                // 5 = 8; level 20 or below with no config gives 1.
                int extendLevel = resonanceLevel > 20 ? (resonanceLevel - 20) / 5 : 0;
                int AllSlot = Math.Min(20, 1 + (resonanceLvConfig?.Slot ?? 0) + extendLevel);

                foreach (var slotData in slotDatas)
                {
                    int unitId = slotData.QueryInt("UnitId");
                    var config = UnitConfigCategory.Instance.Get(unitId);
                    if (config != null && config.IsHero)
                    {
                        var pconfig = GetConfigByType(6, (int)config.ExQuality);
                        // Membership is tested here with the unit id, not with the IID-derived UID
                        // that GetHeroScore uses.
                        bool isResonanceUnit = isResonance && ((resonanceSlot?.Values?.Contains(unitId) == true));

                        // 共鸣光辉系统替换成霸主武器
                        if (isResonanceUnit && resonanceLevel > 0)
                        {
                            // A resonating hero is scored only through its weapon slot; if that
                            // slot is not found, or lies at or beyond AllSlot, the hero adds
                            // nothing and its own holy item is ignored.
                            int slot = -1;

                            for (int i = 0; i < 20; i++)
                            {
                                var key = ResonanceInfoExtension.GetSlotKey((int)ResonanceType.Weapon, i);
                                var slotId = resonanceSlot.QueryInt(key);
                                // The hero's own weapon slot; an index below AllSlot scores at
                                // resonance level + 1.
                                if (slotId == unitId)
                                {
                                    slot = i;
                                    break;
                                }
                            }

                            int baseLevel = -1;
                            if (slot < AllSlot && slot >= 0)
                            {
                                baseLevel = resonanceLevel + 1;
                            }

                            if (baseLevel >= 0)
                            {
                                score += pconfig?.UpScore[0] ?? 0;
                                score += (pconfig?.LevelScore[0] ?? 0) * baseLevel;
                            }
                        }
                        else
                        {
                            // Non-resonating heroes, and resonating ones while the resonance level
                            // is 0, are scored from their own holy item keyed by unit id, at
                            // stored lv + 1: lv 4 with LevelScore {20} adds UpScore[0] + 100.
                            var holySlotUnit = holyItems.QueryData(unitId.ToString());
                            if (holySlotUnit != null)
                            {
                                score += pconfig?.UpScore[0] ?? 0;
                                int baseLevel = (holySlotUnit?.QueryInt("lv", 0) ?? 0) + 1;
                                score += (pconfig?.LevelScore[0] ?? 0) * baseLevel;
                            }
                        }
                    }
                }
            }

            return score;
        }

        /// <summary>
        /// Linear in the stored level, priced by the type-7, quality-0 row, which is used without a
        /// null check and must exist.
        /// </summary>
        public int GetWorldTreeScore(DData team)
        {
            int level = team.QueryInt("WorldTree", 0);
            var pconfig = GetConfigByType(7, 0);
            return level * pconfig.LevelScore[0];
        }

        public int GetZodiacScore(DData team)
        {
            // The type-8, quality-0 row is fetched up front but only dereferenced once some zodiac
            // has a positive star, so it must exist for any team with stars.
            int score = 0;
            var pconfig = GetConfigByType(8, 0);

            DData zodiacData = team.QueryData("Zodiac");
            if (zodiacData != null && zodiacData.Count > 0)
            {
                FragmentValue value = ZodiacInfo.s_StarValue;

                foreach (var zodiacConfig in ZodiacConfigCategory.Instance.Values)
                {
                    int star = value.Get(zodiacData, zodiacConfig.Id);
                    if (star > 0)
                    {
                        // Skill stars are priced by LevelScore[0]; every other zodiac type uses
                        // PassiveScore.
                        if (zodiacConfig.Type != ZodiacType.SkillStar)
                        {
                            score += star * pconfig.PassiveScore;
                        }
                        else
                        {
                            score += star * pconfig.LevelScore[0];
                        }
                    }
                }
            }

            return score;
        }

        /// <summary>
        /// 获取无人机战力
        /// </summary>
        /// <param name="team"></param>
        /// <returns></returns>
        public int GetDroneScore(DData team)
        {
            // Unknown drone ids are skipped; for known drones the type-9 row is looked up with the
            // drone id as its quality key, so every drone id needs its own row.
            int score = 0;
            var Drones = team.QueryData("Drones");
            if (Drones != null)
            {
                foreach (var value in Drones)
                {
                    int droneId = int.Parse(value.Key);
                    var config = DroneConfigCategory.Instance.Get(droneId);
				    if(config == null)
                    {
                        continue;
                    }
                    DData data = (DData)value.Value;
                    var drone = DroneEns.Create(null, value.Key, data);
                    var pconfig = GetConfigByType(9, droneId);
                    // Example: level 30, break level 2 and star 4 with arrays {5}, {40} and {25}
                    // give 150 + 80 + 100 = 330.
                    score += drone.Level * pconfig.LevelScore[0];
                    score += drone.BreakLevel * pconfig.AwakonScore[0];
                    score += drone.StarLevel * pconfig.StarScore[0];
                }
            }
            return score;
        }

        /// <summary>
        /// Reads a stored HeroSpirit_0 value instead of computing one, with 0 as the query default
        /// and for a null team.
        /// </summary>
        public int GetHeroSpiritScore(DData team)
        {
            return team?.QueryInt("HeroSpirit_0", 0) ?? 0;
        }
    }
}
