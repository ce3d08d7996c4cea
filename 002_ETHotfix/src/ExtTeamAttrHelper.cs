/*
 * Turns config tables and saved player data into attribute entries in an AttrGroups, each feature
 * under its own attribute-type key. Two routes are used. Some methods fill an AttribCfg and pass
 * it through RefreshAttr to GlobalAttrHelper.Invoke, one attribute at a time. Others hand a
 * callback to groups.Refresh or GetGroup and write values directly with SetAttr or AddAttr. When a
 * caller supplies the AttribCfg, the caller sets its AttribType and owns it; several public
 * methods catch exceptions and log the failing id rather than rethrow.
 */
using System;
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
    public class ExtTeamAttrHelper
    {
        /// <summary>
        /// Applies an active collection item's BaseAttr ids and then its FixedAttr ids, both scaled
        /// by the item's Star and Level. Inactive items, and items whose config is missing or has
        /// Disable set, add nothing. attrCallback is only forwarded to condition-type entries.
        /// </summary>
        public static void RefreshCollection(AttrGroups groups, AttribCfg cfg, CollectionEns collection, Func<GlobalAttrRequire, int> attrCallback)
        {
            // An exception from a config lookup or from GlobalAttrHelper is logged with the
            // collection id and item name and does not reach the caller.
            try
            {
                if (!collection.IsActive)
                {
                    return;
                }
                var collectionCfg = CollectionConfigCategory.Instance.Get(collection.ID);
                if (collectionCfg == null || collectionCfg.Disable)
                {
                    return;
                }

                // Both id lists go through the same routine, so an id listed in both is applied
                // twice.
                RefreshCollectionAttr(groups, cfg, collectionCfg.BaseAttr, collection.Star, collection.Level, attrCallback);
                RefreshCollectionAttr(groups, cfg, collectionCfg.FixedAttr, collection.Star, collection.Level, attrCallback);
            }
            catch (Exception ex)
            {
                Log.Error($"收藏品[{collection.ID}_{SingleComponent<ItemHelper>.Instance.GetItemName(collection.ID)}]刷新属性错误\n{ex}");
            }
        }

        /// <summary>
        /// Applies one precomputed value through RefreshAttr; the caller's cfg must already carry
        /// AttribType. Errors are logged with the attribute name and value.
        /// </summary>
        public static void RefreshCollectValue(ETModel.AttrGroups groups, AttribCfg cfg, Fix64 value, string attr)
        {
            try
            {
                RefreshAttr(groups, cfg, value, attr);
            }
            catch (Exception ex)
            {
                Log.Error($"收藏品[{attr}_{value}]刷新属性错误\n{ex}");
            }
        }

        /// <summary>
        /// Resolves each id to a CollectionAttrConfig and applies its value for the given level and
        /// star. A null or empty array does nothing. Ids with no config, or whose attribute
        /// PlayerAttrConfigCategory reports as a player attribute, are skipped, so player
        /// attributes never enter the group by this path.
        /// </summary>
        private static void RefreshCollectionAttr(AttrGroups groups, AttribCfg cfg,
            int[] attrIds, int star, int level, Func<GlobalAttrRequire, int> attrCallback)
        {
            if (attrIds == null || attrIds.Length == 0) return;
            foreach (var attrId in attrIds)
            {
                // The as-cast gives null for an entry of another type, which the next check then
                // skips.
                var baseAttr = CollectionAttrConfigCategory.Instance.Get(attrId) as CollectionAttrConfig;
                if (baseAttr == null || PlayerAttrConfigCategory.Instance.IsPlayerAttr(baseAttr.Attr)) continue;
                var value = baseAttr.GetValue(level, star);
                if (baseAttr.Type == ArtifactAttrType.Condition)
                {
                    value = CalculateConditionAttr(star, value, baseAttr, attrCallback);
                }
                // Only positive results are applied: a condition entry of 50 with a multiplier of
                // 0 becomes 0 and adds nothing.
                if (value > 0)
                {
                    RefreshAttr(groups, cfg, value, baseAttr.Attr);
                }
            }
        }

        /// <summary>
        /// Looks up the node type for key (a map/x/y node, as the log shows), pairs that node
        /// config's Attr and AttrValue fields with BuildMulti, and applies each pair with the
        /// caller's cfg. Errors are logged with map and coordinates.
        /// </summary>
        public static void RefreshCollectionStele(AttrGroups groups, AttribCfg cfg, int key)
        {
            try
            {
                var nodeType = CollectionSteleMapConfigCategory.Instance.GetMapNodeType(key);
                var multis = EquipHelper.BuildMulti(CollectionSteleNodeConfigCategory.Instance.Get(nodeType), "Attr", "AttrValue");
                foreach (var pair in multis)
                {
                    RefreshAttr(groups, cfg, pair.Value, pair.Key);
                }
            }
            catch (Exception e)
            {
                Log.Error($"收藏品方碑节点:[{key.GetMap()}_{key.GetX()}_{key.GetY()}]刷新属性错误\n{e}");
            }
        }

        //处理上下限属性加成
        public static Fix64 CalculateConditionAttr(int star, Fix64 value, CollectionAttrConfig attrCfg, Func<GlobalAttrRequire, int> attrCallback)
        {
            // Multiplies a condition-type value by the count GlobalAttrHelper.GetMultiply returns
            // for the condition, attrCfg.Require and the star-dependent limit GetLimit(star). For
            // example, value 12 with a count of 3 gives 36.
            var cond = CollectionConditionConfigCategory.Instance.GetCollectionCondition(attrCfg.Cond);
            int multiply = 0;
            // With no callback, the overload without one is used; otherwise the callback is passed
            // along too.
            if (attrCallback == null)
            {
                multiply = ETModel.SingleComponent<GlobalAttrHelper>.Instance.GetMultiply(cond, attrCfg.Require, attrCfg.GetLimit(star));
            }
            else
            {
                multiply = ETModel.SingleComponent<GlobalAttrHelper>.Instance.GetMultiply(cond, attrCfg.Require, attrCfg.GetLimit(star), attrCallback);
            }
            return value * multiply;
        }

        /// <summary>
        /// Replaces the attribType group with attrs. The group is cleared first, then each
        /// key/value goes through RefreshAttr with a new cfg that has IsEvent set. A null or empty
        /// dictionary returns early and leaves the old values in place.
        /// </summary>
        public static void RefreshShapeAttr(AttrGroups groups, long attribType, Dictionary<string, Fix64> attrs)
        {
            if (attrs != null && attrs.Count > 0)
            {
                groups.Clear(attribType);
                // The cfg is created here and disposed after every key has been applied.
                var cfg = AttribCfg.Create();
                cfg.AttribType = attribType;
                cfg.IsEvent = true;
                attrs.Foreach(key =>
                {
                    RefreshAttr(groups, cfg, attrs[key], key);
                });
                cfg?.Dispose();
            }
        }

        /// <summary>
        /// Looks up the level's AdventureConfig and applies its battle attrs under type 13 with
        /// IsEvent set. An unknown level or an empty list changes nothing, and the group is not
        /// cleared first.
        /// </summary>
        public static void RefreshVipAttr(AttrGroups groups, int level)
        {
            var vip = AdventureConfigCategory.Instance.Get(level);
            if (vip != null)
            {
                List<AttrInfo> attrInfos = vip.GetBattleAttrs();
                if (attrInfos != null && attrInfos.Count > 0)
                {
                    // The using block disposes the cfg even if an attribute throws.
                    using (var cfg = AttribCfg.Create())
                    {
                        cfg.AttribType = 13L;
                        cfg.IsEvent = true;
                        foreach (var info in attrInfos)
                        {
                            RefreshAttr(groups, cfg, info.Value, info.Attr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Computes bless values from level alone and writes them with SetAttr into group 14. Level
        /// 60 gives Hp 18000 and Atk, Def and Res 1200.
        /// </summary>
        public static void RefreshBlessAttr(AttrGroups groups, int level)
        {
            groups.Refresh(14L, (attr) =>
            {
                attr.SetAttr("Hp", level * 300);
                attr.SetAttr("Atk", level * 20);
                attr.SetAttr("Def", level * 20);
                attr.SetAttr("Res", level * 20);
                // Integer division runs first, so the percentage rises only every 25 levels.
                // Levels 0–24 give 0 and skip the percent keys, and level 60 gives 60/25 = 2, then
                // 0.02.
                float per = level / 25 / 100f;
                if (per > 0)
                {
                    attr.SetAttr("G_AtkPercent", per);
                    attr.SetAttr("G_DefendPercent", per);
                    attr.SetAttr("G_HpPercent", per);
                }
            });
        }

        /// <summary>
        /// Adds the zodiac config for (group, level) to the attributeType group. Keys are prefixed
        /// with job's enum name. Integer attributes keep the config value, and the others are
        /// divided by 100, so 250 becomes 2.5.
        /// </summary>
        public static void RefreshZodiac(AttrGroups attrGroups, long attributeType, UnitJob job, int group, int level)
        {
            var config = ZodiacAttrConfigCategory.Instance.GetConfig(group, level);
            if (config.Infos != null)
            {
                var attr = attrGroups.GetGroup(attributeType, true);
                foreach (var info in config.Infos)
                {
                    var isInt = SingleComponent<GlobalAttrHelper>.Instance.GetAttrIsInt(info.Attr);
                    attr.AddAttr($"{job}{info.Attr}", isInt ? info.Value : info.Value / 100f);
                }
            }
        }

        /// <summary>
        /// Same as the job overload, but the key prefix is always UnitType.Hero.
        /// </summary>
        public static void RefreshZodiac(AttrGroups attrGroups, long attributeType, int group, int level)
        {
            var config = ZodiacAttrConfigCategory.Instance.GetConfig(group, level);
            if (config.Infos != null)
            {
                var attr = attrGroups.GetGroup(attributeType, true);
                foreach (var info in config.Infos)
                {
                    var isInt = SingleComponent<GlobalAttrHelper>.Instance.GetAttrIsInt(info.Attr);
                    attr.AddAttr($"{UnitType.Hero}{info.Attr}", isInt ? info.Value : info.Value / 100f);
                }
            }
        }

        /// <summary>
        /// Writes picture entries into group 22, passing each value's int_value rather than the
        /// Fix64 itself. A null dictionary leaves the group untouched.
        /// </summary>
        public static void RefreshPictureAttr(ETModel.AttrGroups attrs, Dictionary<string, Fix64> picture)
        {
            if (picture == null) return;
            attrs.Refresh(22L, (attr) =>
            {
                foreach (var pair in picture)
                {
                    attr.AddAttr(pair.Key, pair.Value.int_value);
                }
            });
        }

        /// <summary>
        /// Same flow as RefreshCollectionStele, using the origin altar map and node tables.
        /// </summary>
        public static void RefreshOriginAltar(AttrGroups groups, AttribCfg cfg, int key)
        {
            try
            {
                var nodeType = OriginAltarMapConfigCategory.Instance.GetMapNodeType(key);
                var multis = EquipHelper.BuildMulti(OriginAltarNodeConfigCategory.Instance.Get(nodeType), "Attr", "AttrValue");
                foreach (var pair in multis)
                {
                    RefreshAttr(groups, cfg, pair.Value, pair.Key);
                }
            }
            catch (Exception e)
            {
                Log.Error($"起源圣坛节点:[{key.GetMap()}_{key.GetX()}_{key.GetY()}]刷新属性错误\n{e}");
            }
        }

        /// <summary>
        /// Resets SubKey to 0 and sets Value and KeyStr on the shared cfg before calling
        /// GlobalAttrHelper.Invoke. Because one cfg is reused across a loop, this reset keeps a
        /// SubKey from a previous use from carrying over.
        /// </summary>
        private static void RefreshAttr(AttrGroups groups, AttribCfg cfg, Fix64 value, string attr)
        {
            cfg.SubKey = 0;
            cfg.Value = value;
            cfg.KeyStr = attr;
            SingleComponent<GlobalAttrHelper>.Instance.Invoke(groups, cfg);
        }

        /// <summary>
        /// Applies up to two attributes from a race bonus config onto battleData, passing 100311
        /// and a per-config adjust key to Invoke. A null config, or a null or empty attribute name,
        /// is skipped. On failure only the config id is logged, not the exception.
        /// </summary>
        public static void RefreshRaceBonus(BattleData battleData, UnitRaceBonusConfig config)
        {
            try
            {
                if (config == null)
                {
                    return;
                }

                // The adjust key combines 23 with config.Id, so each race config gets its own key.
                long adjust = AttrType.BuildKey(23, config.Id);
                if (config.AttrType1 != null && config.AttrType1 != string.Empty)
                {
                    ETModel.SingleComponent<GlobalAttrHelper>.Instance.Invoke(battleData, config.AttrType1, 100311, config.Value1, adjust);
                }

                if (config.AttrType2 != null && config.AttrType2 != string.Empty)
                {
                    ETModel.SingleComponent<GlobalAttrHelper>.Instance.Invoke(battleData, config.AttrType2, 100311, config.Value2, adjust);
                }
            }
            catch (Exception)
            {
                ETModel.Log.Error($"尝试刷新UnitRaceBonusConfig种族加成属性失败：【configID:{config?.Id}】");
            }
        }

        /// <summary>
        /// 刷新配件加成属性
        /// </summary>
        public static void RefreshPartAdditionAttr(AttrGroups groups, DData partData)
        {
            // A null partData returns without touching group 26. Otherwise each entry's key is
            // parsed as an int and its value cast to int, and these look up Hp, Atk and Def
            // additions, which are summed over all parts.
            if (partData == null)
            {
                return;
            }

            // Clearing before the writes makes the sums replace the old totals. A non-numeric key
            // makes int.Parse throw after this clear.
            groups.Clear(26L);

            Fix64 hp = 0;
            Fix64 atk = 0;
            Fix64 def = 0;
            var subKey = $"{UnitType.Hero}";
            foreach (var part in partData)
            {
                hp += UnitPowerConfigCategory.Instance.GetAddition(int.Parse(part.Key), (int)part.Value, UnitAttribute.Hp);
                atk += UnitPowerConfigCategory.Instance.GetAddition(int.Parse(part.Key), (int)part.Value, UnitAttribute.Atk);
                def += UnitPowerConfigCategory.Instance.GetAddition(int.Parse(part.Key), (int)part.Value, UnitAttribute.Def);
            }

            // Totals go under keys such as "HeroG_HpPercent", the enum name followed by the
            // suffix.
            groups.RefreshGroup(subKey + "G_HpPercent", hp, 26L);
            groups.RefreshGroup(subKey + "G_AtkPercent", atk, 26L);
            groups.RefreshGroup(subKey + "G_DefendPercent", def, 26L);
        }

        /// <summary>
        /// 刷新机甲引擎属性
        /// </summary>
        public static void RefreshEngineAttr(AttrGroups attr, int lv)
        {
            // For lv of 0 or less, returns without touching group 27, so earlier values stay.
            // Otherwise it writes five Hero-prefixed base stats, then the attributes of each step
            // config GetCompliances returns for lv; step keys are used without the prefix.
            if (lv <= 0)
            {
                return;
            }

            var subKey = $"{UnitType.Hero}";
            attr.Refresh(27L, (attrs) =>
            {
                // The tuple items map in order to Hp, Atn, Int, Def and Res.
                var tuple = EngineLevelConfigCategory.Instance.GetAddition(lv);
                attrs.AddAttr(subKey + "Hp", tuple.Item1);
                attrs.AddAttr(subKey + "Atn", tuple.Item2);
                attrs.AddAttr(subKey + "Int", tuple.Item3);
                attrs.AddAttr(subKey + "Def", tuple.Item4);
                attrs.AddAttr(subKey + "Res", tuple.Item5);

                var stepConfigs = EngineStepConfigCategory.Instance.GetCompliances(lv);
                if (stepConfigs != null && stepConfigs.Count > 0)
                {
                    foreach (var stepConfig in stepConfigs)
                    {
                        if (!string.IsNullOrEmpty(stepConfig.Attr1))
                        {
                            attrs.AddAttr(stepConfig.Attr1, stepConfig.Value1);
                        }

                        if (!string.IsNullOrEmpty(stepConfig.Attr2))
                        {
                            attrs.AddAttr(stepConfig.Attr2, stepConfig.Value2);
                        }
                    }
                }
            });
        }
        
        /// <summary>
        /// 刷新时装属性
        /// </summary>
        public static void RefreshDressAttr(AttrGroups attrs, Dictionary<string, Fix64> dic)
        {
            // Copies dic into group 31 unchanged. A null dic leaves the group as is, and an empty
            // one still runs Refresh with nothing to add.
            if (dic == null) return;
            attrs.Refresh(31L, (attr) =>
            {
                foreach (var pair in dic)
                {
                    attr.AddAttr(pair.Key, pair.Value);
                }
            });
        }
        
        /// <summary>
        /// 刷新称号属性
        /// </summary>
        public static void RefreshAppellationAttr(AttrGroups attrs, Dictionary<string, Fix64> dic)
        {
            // Same copy as the dress method, into group 16.
            if (dic == null) return;
            attrs.Refresh(16L, (attr) =>
            {
                foreach (var pair in dic)
                {
                    attr.AddAttr(pair.Key, pair.Value);
                }
            });
        }
        
        /// <summary>
        /// 刷新角色形象属性
        /// </summary>
        public static void RefreshPlayerImageAttr(AttrGroups attrs, Dictionary<string, Fix64> dic)
        {
            // Same copy as the dress method, into group 24.
            if (dic == null) return;
            attrs.Refresh(24L, (attr) =>
            {
                foreach (var pair in dic)
                {
                    attr.AddAttr(pair.Key, pair.Value);
                }
            });
        }
        
        /// <summary>
        /// 刷新城堡巅峰之神属性
        /// </summary>
        public static void RefreshCastlePeakGodAttr(AttrGroups attr, int lv)
        {
            // For lv of 0 or less, does nothing. Otherwise it writes the level's flat and percent
            // Atk and Hp with the Hero prefix into group 21; an unknown level adds nothing inside
            // Refresh.
            if (lv <= 0)
            {
                return;
            }

            var subKey = $"{UnitType.Hero}";
            attr.Refresh(21L, (attrs) =>
            {
                var attribute = CastlePeakGodConfigCategory.Instance.Get(lv);
                if (attribute != null)
                {
                    attrs.AddAttr(subKey + "Atk",attribute.Atk);
                    attrs.AddAttr(subKey + "G_AtkPercent",attribute.AtkP);
                    attrs.AddAttr(subKey + "Hp",attribute.Hp);
                    attrs.AddAttr(subKey + "G_HpPercent",attribute.HpP);
                }
            });
        }
        
        /// <summary>
        /// 刷新世界树属性
        /// </summary>
        public static void RefreshWorldTreeAttr(AttrGroups attr, int lv)
        {
            if (lv <= 0)
            {
                return;
            }
            // Writes up to six Attr/Value pairs from the level's config, skipping any pair whose
            // name is null or empty.
            attr.Refresh(38L, (attrs) =>
            {
                var attribute = WorldTreeConfigCategory.Instance.Get(lv);
                if (attribute != null)
                {
                    if (!string.IsNullOrEmpty(attribute.Attr1))
                    {
                        attrs.AddAttr(attribute.Attr1 ?? "", attribute.Value1);
                    }

                    if (!string.IsNullOrEmpty(attribute.Attr2))
                    {
                        attrs.AddAttr(attribute.Attr2 ?? "", attribute.Value2);
                    }

                    if (!string.IsNullOrEmpty(attribute.Attr3))
                    {
                        attrs.AddAttr(attribute.Attr3 ?? "", attribute.Value3);
                    }

                    if (!string.IsNullOrEmpty(attribute.Attr4))
                    {
                        attrs.AddAttr(attribute.Attr4 ?? "", attribute.Value4);
                    }

                    if (!string.IsNullOrEmpty(attribute.Attr5))
                    {
                        attrs.AddAttr(attribute.Attr5 ?? "", attribute.Value5);
                    }

                    if (!string.IsNullOrEmpty(attribute.Attr6))
                    {
                        attrs.AddAttr(attribute.Attr6 ?? "", attribute.Value6);
                    }
                }
            });
        }

        /// <summary>
        /// 刷新王座属性
        /// </summary>
        public static void RefreshThroneAttr(AttrGroups groups, long attribType, Dictionary<string, Fix64> attrs)
        {
            // Same flow as RefreshShapeAttr: a null or empty dictionary leaves the old values.
            if (attrs != null && attrs.Count > 0)
            {
                groups.Clear(attribType);
                var cfg = AttribCfg.Create();
                cfg.AttribType = attribType;
                cfg.IsEvent = true;
                attrs.Foreach(key =>
                {
                    RefreshAttr(groups, cfg, attrs[key], key);
                });
                cfg?.Dispose();
            }
        }

        /// <summary>
        /// 刷新引擎天赋属性
        /// </summary>
        public static void RefreshEngineTalent(AttrGroups groups, long attribType, Dictionary<string, Fix64> attrs)
        {
            // Unlike RefreshShapeAttr, this clears the group before the emptiness check, so a null
            // or empty dictionary removes the previous talent values.
            groups?.Clear(attribType);
            if (attrs != null && attrs.Count > 0)
            {
                groups.Clear(attribType);
                var cfg = AttribCfg.Create();
                cfg.AttribType = attribType;
                cfg.IsEvent = true;
                attrs.Foreach(key =>
                {
                    RefreshAttr(groups, cfg, attrs[key], key);
                });
                cfg?.Dispose();
            }
        }

        
        /// <summary>
        /// 刷新钓鱼属性
        /// </summary>
        public static void RefreshFishingAttr(AttrGroups groups, int level, int star)
        {
            // Takes the level's FishLevelConfig attributes and scales each by (1 +
            // starCfg.AttrValue / 100), writing into group 41. An unknown level returns before
            // anything is set.
            groups.Refresh(41L, (attr) =>
            {
                var fishCfg = FishLevelConfigCategory.Instance.Get(level);
                if (fishCfg == null) return;
                // The star row is looked up at star + 1, so star 0 reads row 1.
                var starCfg = FishRodStarConfigCategory.Instance.Get(star + 1);
                var multies = EquipHelper.BuildMulti(fishCfg, "Attr", "AttrValue");
                foreach (var multi in multies)
                {
                    attr.SetAttr(multi.Key, multi.Value * (1 + starCfg.AttrValue / 100));
                }
            });
        }

        /// <summary>
        /// 刷新鱼竿属性
        /// </summary>
        public static void RefreshFishRodAttr(AttrGroups groups, int level, int star)
        {
            // Same scaling as fishing, using FishRodLevelConfig into group 43, with the same star
            // + 1 row offset.
            groups.Refresh(43L, (attr) =>
            {
                var starCfg = FishRodStarConfigCategory.Instance.Get(star + 1);
                var levelCfg = FishRodLevelConfigCategory.Instance.Get(level);
                if (levelCfg != null)
                {
                    var multis = EquipHelper.BuildMulti(levelCfg, "Attr", "AttrValue");
                    foreach (var multi in multis)
                    {
                        attr.SetAttr(multi.Key, multi.Value * (1 + starCfg.AttrValue / 100));
                    }
                }
            });
        }

        /// <summary>
        /// 刷新鱼觉醒属性
        /// </summary>
        public static void RefreshFishsAttr(AttrGroups groups, long attribType, Dictionary<string, Fix64> attrs)
        {
            // Same as RefreshEngineTalent: the group is cleared even when attrs is null or empty.
            groups?.Clear(attribType);
            if (attrs != null && attrs.Count > 0)
            {
                groups.Clear(attribType);
                var cfg = AttribCfg.Create();
                cfg.AttribType = attribType;
                cfg.IsEvent = true;
                attrs.Foreach(key =>
                {
                    RefreshAttr(groups, cfg, attrs[key], key);
                });
                cfg?.Dispose();
            }
        }

        /// <summary>
        /// 刷新称号属性
        /// </summary>
        public static void RefreshTitleLevelAttr(AttrGroups groups, int level)
        {
            // Writes the level's attributes into group 45. Integer attributes are kept as is and
            // the others are divided by 100, as in RefreshZodiac.
            groups.Refresh(45L, (attr) =>
            {
                var levelCfg = TitleLevelConfigCategory.Instance.Get(level);
                if (levelCfg == null) return;
                var multis = EquipHelper.BuildMulti(levelCfg, "Attr", "AttrValue");
                foreach (var multi in multis)
                {
                    var isInt = SingleComponent<GlobalAttrHelper>.Instance.GetAttrIsInt(multi.Key);
                    attr.SetAttr(multi.Key, isInt ? multi.Value : multi.Value / 100f);
                }
            });
        }

        /// <summary>
        /// 刷新无人机属性
        /// </summary>
        public static void RefreshDroneAttr(AttrGroups groups, long attribType, Dictionary<string, Fix64> attrs)
        {
            // Clears the group once, then applies attrs, so an empty dictionary leaves the group
            // empty.
            groups?.Clear(attribType);
            if (attrs != null && attrs.Count > 0)
            {
                var cfg = AttribCfg.Create();
                cfg.AttribType = attribType;
                cfg.IsEvent = true;
                attrs.Foreach(key =>
                {
                    RefreshAttr(groups, cfg, attrs[key], key);
                });
                cfg?.Dispose();
            }
        }

        /// <summary>
        /// 刷新改造属性
        /// </summary>
        public static void RefreshEngramForgeAttr(AttrGroups attr, int lv)
        {
            // For lv of 0 or less, group 50 is cleared rather than left with old values.
            if (lv <= 0)
            {
                attr?.Clear(50L);
                return;
            }

            var subKey = $"{UnitType.Hero}";
            attr.Refresh(50L, (attrs) =>
            {
                var attribute = EngramForgeBattleLevelConfigCategory.Instance.Get(lv);
                if (attribute != null)
                {
                    // BaseAttr slots 0, 1 and 2 map to Hp, Atk and Defend. The key is "Defend",
                    // not "Def".
                    attrs.AddAttr(subKey + "Hp",attribute.BaseAttr[0]);
                    attrs.AddAttr(subKey + "Atk",attribute.BaseAttr[1]);
                    attrs.AddAttr(subKey + "Defend",attribute.BaseAttr[2]);
                }
            });
        }

        /// <summary>
        /// 刷新改造配置器属性
        /// </summary>
        public static void RefreshEngramForgeItemAttr(AttrGroups attr, List<DData> list)
        {
            // For each item, classId selects the item config, and lv = st + ak selects base stats
            // by quality. Then each of EntryNum slots reads a{i} as an index into the quality's
            // attribute pool and l{i} as an entry row. For example, st 2 and ak 1 give lv 3; slot
            // 0 with a0 = 4 and l0 = 0 reads row 1, pool[4]'s array, element 2.
            var subKey = $"{UnitType.Hero}";
            attr.Refresh(51L, (attrs) =>
            {
                if (list != null && list.Count > 0)
                {
                    foreach (var item in list)
                    {
                        int classId = item.QueryInt("classId", 0);
                        EngramForgeItemConfig itemCfg = EngramForgeItemConfigCategory.Instance.Get(classId);
                        // lv also indexes the entry arrays later, so lv 0 skips every entry.
                        int lv = item.QueryInt("st", 0)+item.QueryInt("ak",0);
                        EngramForgeItemAttrConfig attrCfg = EngramForgeItemAttrConfigCategory.Instance.GetConfig(itemCfg.Quality, lv);
                        if (attrCfg != null)
                        {
                            attrs.AddAttr(subKey + "Hp",attrCfg.BaseAttr[0]);
                            attrs.AddAttr(subKey + "Atk",attrCfg.BaseAttr[1]);
                            attrs.AddAttr(subKey + "Defend",attrCfg.BaseAttr[2]);
                        }

                        DData attribute = item.QueryData("attrs");
                        if (attribute != null)
                        {
                            var pool = itemCfg.Quality.GetEngramForgeAttrPool();
                            for (int i = 0; i < itemCfg.EntryNum; i++)
                            {
                                var idx = attribute.QueryInt("a"+i, 0);
                                var level = attribute.QueryInt("l"+i, 0);
                                // A missing pool or an out-of-range index skips that slot instead
                                // of throwing.
                                if (pool == null || idx < 0 || idx >= pool.Length) continue;
                                var k = pool[idx];
                                // Entry rows are numbered from 1, so a stored level of 0 reads row
                                // 1.
                                var entryCfg = EngramForgeEntryConfigCategory.Instance.Get((level+1));
                                var entry = entryCfg?.QueryFix64ArrayS(k);
                                // The array is read at lv - 1, so lv must be between 1 and its
                                // length.
                                if (entry == null || lv <= 0 || lv > entry.Length) continue;
                                var isInt = SingleComponent<GlobalAttrHelper>.Instance.GetAttrIsInt(k);
                                var v = entry[lv - 1];
                                attrs.AddAttr(k ?? "", isInt ? v : v / 100f);
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 刷新改造词条属性
        /// </summary>
        public static void RefreshEngramForgeCustomAttr(AttrGroups attr, DData data)
        {
            // A null data clears group 52. Otherwise every custom config is checked: a stored
            // level v > 0 on a non-slot config picks Value1–Value5, and each Attr[i] is paired
            // with value[i].
            if (data == null)
            {
                attr?.Clear(52L);
                return;
            }
            attr.Refresh(52L, (attrs) =>
            {
                foreach (EngramForgeCustomConfig config in EngramForgeCustomConfigCategory.Instance.Values)
                {
                    int v = EngramForgeInfo.CustomLevelValue.Get(data, config.Id);
                    if(v > 0 && !config.isSlot)
                    {
                        Fix64[] value = config.Value1;
                        // A v outside 1–5 keeps the Value1 default.
                        switch(v)
                        {
                            case 1: value = config.Value1; break;
                            case 2: value = config.Value2; break;
                            case 3: value = config.Value3; break;
                            case 4: value = config.Value4; break;
                            case 5: value = config.Value5; break;
                        }
                        // Attr and the chosen value array are paired by index, so the value array
                        // must be at least as long as Attr.
                        for (int i = 0; i < config.Attr.Length; i++)
                        {
                            var k = config.Attr[i];
                            var isInt = SingleComponent<GlobalAttrHelper>.Instance.GetAttrIsInt(k);
                            attrs.AddAttr(k ?? "",isInt ? value[i] : value[i] / 100f);
                        }
                    }
                }
            });
        }
    }

}
