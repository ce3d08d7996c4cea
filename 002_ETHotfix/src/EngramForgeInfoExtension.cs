/*
 * Extension methods that create engram forge items with random attribute entries, run single forge
 * draws, and build the per-team equip and skill data read from a role's forge state. A draw goes
 * through DrawEngramForgeOnce, SelectEngramForgeDrawIndex (with HitEngramForgeRed for the red pity
 * roll), SelectEngramForgeItem, then GiveBonus, and ends with AddEngramForgeExp. Those steps share
 * role.EngramForgeInfo: DrawNum and Guarantee drive the red pity, per-class red draw counts drive
 * red balancing, and ForgeLevel/ForgeExp pick the draw table. Stored attributes hold pool indices
 * that ResolveAttrKey maps back to keys through the same quality pools used when building them.
 */
using System.Linq;

namespace ETHotfix
{
    public static class EngramForgeInfoExtension
    {
        /// <summary>
        /// Slot of the level's Probability array that stands for red; SelectEngramForgeItem turns
        /// it into quality 6 - 2 = 4.
        /// </summary>
        private const int EngramForgeRedDrawIndex = 6;
        /// <summary>
        /// How many distinct red-draw-count groups, counted from the lowest, get the main weight
        /// when balancing red items.
        /// </summary>
        private const int EngramForgeRedBalancePickCount = 3;
        private const int EngramForgeRedBalanceMainWeight = 100;
        private const int EngramForgeRedBalanceOffWeight = 8;
        /// <summary>
        /// Precision handed to RandomX.True together with each red chance.
        /// </summary>
        private const int EngramForgeRedProbabilityPrecision = 1_000_000;

        /// <summary>
        /// Adds amount separate items, each with its own uid and its own rolled attributes,
        /// starting at level 1, star 1, awake 0. Nothing is added when amount is zero or negative,
        /// or when classId has no config.
        /// </summary>
        public static void AddEngramForge(this ETModel.Role role, long seed, int classId, int amount, string from, int magicType = 0)
        {
            if (amount <= 0)
            {
                return;
            }
            EngramForgeItemConfig cfg = EngramForgeItemConfigCategory.Instance.Get(classId);
            if (cfg == null)
            {
                role.LogError($"Bad engram forge item({classId}) to add, please check!!!");
                return;
            }

            for (int i = 0; i < amount; i++)
            {
                // A positive seed is tried on every pass; once an item already holds that id, the
                // loop below swaps it for a generated one.
                long uid = seed > 0 ? seed : ETModel.IdGenerater.GenerateId();
                while (role.EngramForgeItems.Contains(ETModel.RadixHelper.UID(uid)))
                {
                    uid = ETModel.IdGenerater.GenerateId();
                }

                ETModel.DData data = new ETModel.DData("ClassId", classId, "lv", 1, "st", 1, "ak", 0);
                data.Set("attrs", BuildEngramForgeAttrs(cfg));
                // The uid found here goes in as the seed, so the snapshot method starts from it
                // and repeats the collision check.
                AddEngramForgeSnapshot(role, data, from, magicType, uid);
                LogUtil.LogItem(role, classId, 1, 1, from);
            }
        }

        /// <summary>
        /// Stores a copy of an item DData under a free uid and returns that uid, or 0 when data is
        /// null or its ClassId has no config.
        /// </summary>
        public static long AddEngramForgeSnapshot(this ETModel.Role role, ETModel.DData data, string from, int magicType = 0, long seed = 0)
        {
            if (data == null)
            {
                return 0;
            }
            int classId = data.QueryInt("ClassId");
            if (EngramForgeItemConfigCategory.Instance.Get(classId) == null)
            {
                role.LogError($"Bad engram forge snapshot({classId}) to add, please check!!!");
                return 0;
            }

            long uid = seed > 0 ? seed : ETModel.IdGenerater.GenerateId();
            while (role.EngramForgeItems.Contains(ETModel.RadixHelper.UID(uid)))
            {
                uid = ETModel.IdGenerater.GenerateId();
            }

            ETModel.DData itemData = ETModel.EngramForgeItemEns.Clone(data);
            ETModel.EngramForgeItemEns item =
                role.EngramForgeItems.New(ETModel.RadixHelper.UID(uid), itemData) as ETModel.EngramForgeItemEns;
            // Fills BaseItemData only when the item was created as an EngramForgeItemEns and
            // doesn't already carry one.
            if (item != null && item.BaseItemData == null)
            {
                item.BaseItemData = item.BuildBaseSnapshot();
            }

            // magicType 1 stores the item without adding an entry to role.Rewards; any other value
            // is passed through.
            if (magicType != 1)
            {
                role.Rewards.Add(uid, classId, 1, magicType);
            }
            return uid;
        }

        /// <summary>
        /// Performs one draw and returns id, num, iid and red, or null when neither the next nor
        /// the current forge level has a config. Index 0, or a quality with no items, pays 20 forge
        /// coins with iid 0 instead of an item.
        /// </summary>
        public static ETModel.DData DrawEngramForgeOnce(this ETModel.Role role, string logFrom)
        {
            ETModel.EngramForgeInfo info = role.EngramForgeInfo;
            EngramForgeLevelConfig levelConfig = GetDrawLevelConfig(info.ForgeLevel);
            if (levelConfig == null)
            {
                return null;
            }

            bool isRed;
            bool useRedGuarantee;
            int index = SelectEngramForgeDrawIndex(role, levelConfig, out isRed, out useRedGuarantee);
            int classId = SelectEngramForgeItem(role, index);
            int amount = 1;
            long uid = 0;
            if (classId <= 0)
            {
                classId = ItemId.EngramForgeCoin;
                amount = 20;
            }
            else
            {
                // Only item outcomes get a uid; it goes to GiveBonus and comes back as iid, and a
                // zero uid marks the coin payout below.
                uid = ETModel.IdGenerater.GenerateId();
            }

            role.GiveBonus(classId, amount, logFrom, 0, uid);

            // Guarantee records how many draws this red took (DrawNum was already raised for this
            // draw), then DrawNum restarts. A red roll that fell back to coins keeps the counter
            // running.
            if (useRedGuarantee)
            {
                if (isRed && uid > 0)
                {
                    info.Guarantee = info.DrawNum;
                    info.DrawNum = 0;
                }
            }

            // Per-class red counts feed SelectBalancedRedEngramForgeItem on later draws.
            if (isRed && uid > 0)
            {
                info.AddRedDrawTimes(classId);
            }
            // Experience is added on every completed draw, coin payouts included.
            AddEngramForgeExp(role);
            return new ETModel.DData("id", classId, "num", amount, "iid", uid, "red", isRed);
        }

        /// <summary>
        /// Returns an index into levelConfig.Probability. With no Red chance or no BottomLine, red
        /// is left out and DrawNum is not touched; otherwise DrawNum is raised first, so the draw
        /// that reaches BottomLine counts. Example: BottomLine 80, so the 80th draw since the last
        /// red makes DrawNum 80 and is forced red.
        /// </summary>
        private static int SelectEngramForgeDrawIndex(ETModel.Role role, EngramForgeLevelConfig levelConfig, out bool isRed, out bool useGuarantee)
        {
            isRed = false;
            useGuarantee = false;
            int[] probability = levelConfig.Probability;
            if (probability == null || probability.Length == 0)
            {
                return 0;
            }

            if (levelConfig.Red <= 0f || levelConfig.BottomLine <= 0)
            {
                return SelectEngramForgeWeightWithoutRed(probability);
            }

            useGuarantee = true;
            role.EngramForgeInfo.DrawNum += 1;

            if (HitEngramForgeRed(role, levelConfig))
            {
                isRed = true;
                return EngramForgeRedDrawIndex;
            }

            // Red's weight is zeroed so red comes only from the roll above, and the remaining
            // slots keep their configured weights.
            int[] nonRedWeights = new int[probability.Length];
            for (int i = 0; i < probability.Length; i++)
            {
                nonRedWeights[i] = i == EngramForgeRedDrawIndex ? 0 : probability[i];
            }
            return SelectEngramForgeWeight(nonRedWeights);
        }

        /// <summary>
        /// Red is certain once DrawNum reaches BottomLine; before that the chance depends on
        /// Guarantee, the draw count of the previous red.
        /// </summary>
        private static bool HitEngramForgeRed(ETModel.Role role, EngramForgeLevelConfig levelConfig)
        {
            if (role?.EngramForgeInfo == null || levelConfig == null || levelConfig.Red <= 0f
                || levelConfig.BottomLine <= 0)
            {
                return false;
            }

            if (role.EngramForgeInfo.DrawNum >= levelConfig.BottomLine)
            {
                return true;
            }

            float target = levelConfig.Red;
            if (role.EngramForgeInfo.Guarantee == 0)
            {
                // Guarantee stays 0 until a red is recorded, because it is then set from a DrawNum
                // of at least 1, so this is the plain configured chance.
                return ETModel.RandomX.I.True(target, EngramForgeRedProbabilityPrecision);
            }

            // With Red 0.02, 1/Red is 50. Guarantee 60 gives denominator -10 and probability 0.02
            // + 0.1 = 0.12. Guarantee 50 uses Red itself, and Guarantee 10 gives 0.02 - 1/40 < 0,
            // which returns false.
            float denominator = 1f / target - role.EngramForgeInfo.Guarantee;
            float probability = denominator == 0 ? target : target - 1f / denominator;
            if (probability <= 0f)
            {
                return false;
            }
            if (probability >= 1f)
            {
                return true;
            }
            return ETModel.RandomX.I.True(probability, EngramForgeRedProbabilityPrecision);
        }

        /// <summary>
        /// Returns 0 when no weight is positive, which keeps an all-zero table from reaching
        /// RandomX.Select; negative weights are left out of the total only.
        /// </summary>
        private static int SelectEngramForgeWeight(int[] weights)
        {
            int total = 0;
            for (int i = 0; i < weights.Length; i++)
            {
                total += System.Math.Max(0, weights[i]);
            }
            if (total <= 0)
            {
                return 0;
            }
            return ETModel.RandomX.I.Select(weights);
        }

        /// <summary>
        /// Same red-free pick as the non-red path of SelectEngramForgeDrawIndex, but DrawNum is not
        /// counted.
        /// </summary>
        private static int SelectEngramForgeWeightWithoutRed(int[] probability)
        {
            if (probability == null || probability.Length == 0)
            {
                return 0;
            }

            int[] nonRedWeights = new int[probability.Length];
            for (int i = 0; i < probability.Length; i++)
            {
                nonRedWeights[i] = i == EngramForgeRedDrawIndex ? 0 : probability[i];
            }
            return SelectEngramForgeWeight(nonRedWeights);
        }

        /// <summary>
        /// Returns a pool index taken from candidates, or -1 when there are none. Each candidate is
        /// weighted by attrWeights at its pool index; missing or negative weights count as 0, and
        /// an all-zero set falls back to a uniform pick.
        /// </summary>
        internal static int SelectEngramForgeAttrPoolIndex(System.Collections.Generic.List<int> candidates, int[] attrWeights)
        {
            if (candidates == null || candidates.Count <= 0)
            {
                return -1;
            }

            int[] weights = new int[candidates.Count];
            int total = 0;
            for (int i = 0; i < candidates.Count; i++)
            {
                int poolIndex = candidates[i];
                int weight = attrWeights != null && poolIndex >= 0 && poolIndex < attrWeights.Length
                    ? attrWeights[poolIndex]
                    : 0;
                weight = System.Math.Max(0, weight);
                weights[i] = weight;
                total += weight;
            }

            int selectedIndex = total > 0
                ? ETModel.RandomX.I.Select(weights)
                : ETModel.RandomX.I.Next(candidates.Count);
            // A selection outside the list falls back to the first candidate.
            if (selectedIndex < 0 || selectedIndex >= candidates.Count)
            {
                return candidates[0];
            }
            return candidates[selectedIndex];
        }

        private static int SelectEngramForgeItem(ETModel.Role role, int index)
        {
            // Index 0 is the coin outcome and needs no item.
            if (index == 0)
            {
                return 0;
            }

            System.Collections.Generic.List<int> candidates = new System.Collections.Generic.List<int>();
            // Draw index maps to item quality by subtracting 2, e.g. index 3 gives quality 1;
            // every config of that quality is a candidate.
            int quality = index - 2;
            foreach (EngramForgeItemConfig item in EngramForgeItemConfigCategory.Instance.Values)
            {
                if (item.Quality == quality)
                {
                    candidates.Add(item.Id);
                }
            }
            if (candidates.Count <= 0)
            {
                return 0;
            }
            if (quality == (int)Quality.Red)
            {
                return SelectBalancedRedEngramForgeItem(role, candidates);
            }
            // Qualities other than red pick uniformly among their items.
            return candidates[ETModel.RandomX.I.Next(candidates.Count)];
        }

        /// <summary>
        /// Favours red items drawn least often. Classes are sorted by red draw count, then by id,
        /// and every class in the first three distinct counts gets weight 100 and the rest 8.
        /// Example: counts A0, B0, C1, D2, E5 form groups 1, 1, 2, 3, 4, so A to D get 100 and E
        /// gets 8, making E 8 out of 408.
        /// </summary>
        private static int SelectBalancedRedEngramForgeItem(ETModel.Role role, System.Collections.Generic.List<int> redClassIds)
        {
            ETModel.EngramForgeInfo info = role?.EngramForgeInfo;
            if (info == null || redClassIds == null || redClassIds.Count <= 0)
            {
                return 0;
            }

            System.Collections.Generic.List<int> orderedClassIds = redClassIds
                .OrderBy(info.GetRedDrawTimes)
                .ThenBy(classId => classId)
                .ToList();
            System.Collections.Generic.HashSet<int> mainClassIds = new System.Collections.Generic.HashSet<int>();
            int groupIndex = 0;
            int lastTimes = int.MinValue;
            foreach (int classId in orderedClassIds)
            {
                int times = info.GetRedDrawTimes(classId);
                if (times != lastTimes)
                {
                    groupIndex++;
                    lastTimes = times;
                }
                if (groupIndex > EngramForgeRedBalancePickCount)
                {
                    break;
                }
                mainClassIds.Add(classId);
            }

            // Weights follow redClassIds' original order, not the sorted list, so the selected
            // index reads from redClassIds.
            int[] weights = new int[redClassIds.Count];
            for (int i = 0; i < redClassIds.Count; i++)
            {
                weights[i] = mainClassIds.Contains(redClassIds[i])
                    ? EngramForgeRedBalanceMainWeight
                    : EngramForgeRedBalanceOffWeight;
            }

            int selectedIndex = ETModel.RandomX.I.Select(weights);
            if (selectedIndex < 0 || selectedIndex >= redClassIds.Count)
            {
                return redClassIds[ETModel.RandomX.I.Next(redClassIds.Count)];
            }
            return redClassIds[selectedIndex];
        }

        /// <summary>
        /// Fills slots a0..a(EntryNum-1) with attribute pool indices and l0.. with level indices
        /// picked from the quality's level weights. With no pool or no EntryNum the result is an
        /// empty DData.
        /// </summary>
        private static ETModel.DData BuildEngramForgeAttrs(EngramForgeItemConfig config)
        {
            ETModel.DData attrs = new ETModel.DData();
            string[] attrPool = GetEngramForgeAttrPool(config.Quality);
            int[] attrWeights = GetEngramForgeAttrWeight(config.Quality);
            int[] attrLevelWeights = GetEngramForgeAttrLevelWeights(config.Quality);
            if (attrPool == null || attrPool.Length == 0 || config.EntryNum <= 0)
            {
                return attrs;
            }

            System.Collections.Generic.List<int> candidates = new System.Collections.Generic.List<int>(attrPool.Length);
            for (int i = 0; i < attrPool.Length; i++)
            {
                candidates.Add(i);
            }

            for (int i = 0; i < config.EntryNum; i++)
            {
                // Once every pool index has been used, the pool is refilled, so entries repeat
                // only after a full cycle.
                if (candidates.Count <= 0)
                {
                    for (int poolIndex = 0; poolIndex < attrPool.Length; poolIndex++)
                    {
                        candidates.Add(poolIndex);
                    }
                }

                int attrIndex = SelectEngramForgeAttrPoolIndex(candidates, attrWeights);
                // Removes by value, so a chosen pool index can't return before the refill.
                // Example: pool of 3 with EntryNum 5 gives three distinct indices, then two more
                // distinct from each other.
                candidates.Remove(attrIndex);
                attrs.SetInt($"a{i}", attrIndex);
                attrs.SetInt($"l{i}", SelectEngramForgeWeight(attrLevelWeights));
            }
            return attrs;
        }

        /// <summary>
        /// Adds one experience and levels up while it reaches the next level's Exp, carrying the
        /// remainder. Example: Exp 3 at the next level and ForgeExp 2 goes to level + 1 with 0
        /// left. With no next config, or an Exp of zero or less, experience stops growing.
        /// </summary>
        private static void AddEngramForgeExp(ETModel.Role role)
        {
            ETModel.EngramForgeInfo info = role.EngramForgeInfo;
            EngramForgeLevelConfig nextLevelConfig =
                EngramForgeLevelConfigCategory.Instance.Get(info.ForgeLevel + 1);
            if (nextLevelConfig == null || nextLevelConfig.Exp <= 0)
            {
                return;
            }

            info.ForgeExp += 1;
            while (nextLevelConfig != null && nextLevelConfig.Exp > 0 && info.ForgeExp >= nextLevelConfig.Exp)
            {
                info.ForgeExp -= nextLevelConfig.Exp;
                info.ForgeLevel += 1;
                nextLevelConfig = EngramForgeLevelConfigCategory.Instance.Get(info.ForgeLevel + 1);
            }
        }

        /// <summary>
        /// Treats None or lower as Main, then keeps the team type only when its team config sets
        /// EngramMutex; otherwise returns None, which the equip lookups then use as the team key.
        /// </summary>
        public static ETModel.TeamType NormalizeEquipTeamType(this ETModel.TeamType teamType)
        {
            if (teamType <= ETModel.TeamType.None)
            {
                teamType = ETModel.TeamType.Main;
            }
            RoleTeamConfig teamConfig = RoleTeamConfigCategory.Instance.GetConfig(teamType);
            if (teamConfig == null || !teamConfig.EngramMutex)
            {
                return ETModel.TeamType.None;
            }
            return teamType;
        }

        /// <summary>
        /// Draw odds come from the next level's config, falling back to the current level when
        /// there is no next one.
        /// </summary>
        public static EngramForgeLevelConfig GetDrawLevelConfig(int forgeLevel)
        {
            return EngramForgeLevelConfigCategory.Instance.Get(forgeLevel + 1)
                   ?? EngramForgeLevelConfigCategory.Instance.Get(forgeLevel);
        }

        /// <summary>
        /// Qualities outside 0 to 5 use pool 0; the weight and level lookups below do the same.
        /// </summary>
        public static string[] GetEngramForgeAttrPool(this int quality)
        {
            switch (quality)
            {
                case 0:
                    return CommonConfig.EngramForgeItemAttrPool0;
                case 1:
                    return CommonConfig.EngramForgeItemAttrPool1;
                case 2:
                    return CommonConfig.EngramForgeItemAttrPool2;
                case 3:
                    return CommonConfig.EngramForgeItemAttrPool3;
                case 4:
                    return CommonConfig.EngramForgeItemAttrPool4;
                case 5:
                    return CommonConfig.EngramForgeItemAttrPool5;
                default:
                    return CommonConfig.EngramForgeItemAttrPool0;
            }
        }

        public static int[] GetEngramForgeAttrWeight(int quality)
        {
            switch (quality)
            {
                case 0:
                    return CommonConfig.EngramForgeItemAttrWeight0;
                case 1:
                    return CommonConfig.EngramForgeItemAttrWeight1;
                case 2:
                    return CommonConfig.EngramForgeItemAttrWeight2;
                case 3:
                    return CommonConfig.EngramForgeItemAttrWeight3;
                case 4:
                    return CommonConfig.EngramForgeItemAttrWeight4;
                case 5:
                    return CommonConfig.EngramForgeItemAttrWeight5;
                default:
                    return CommonConfig.EngramForgeItemAttrWeight0;
            }
        }

        public static int[] GetEngramForgeAttrLevelWeights(int quality)
        {
            switch (quality)
            {
                case 0:
                    return CommonConfig.EngramForgeItemAttrLevel0;
                case 1:
                    return CommonConfig.EngramForgeItemAttrLevel1;
                case 2:
                    return CommonConfig.EngramForgeItemAttrLevel2;
                case 3:
                    return CommonConfig.EngramForgeItemAttrLevel3;
                case 4:
                    return CommonConfig.EngramForgeItemAttrLevel4;
                case 5:
                    return CommonConfig.EngramForgeItemAttrLevel5;
                default:
                    return CommonConfig.EngramForgeItemAttrLevel0;
            }
        }

        /// <summary>
        /// Slot values may be a stored key string, returned as is, or an int or long pool index
        /// resolved against the quality's pool. An index out of range gives null, and any other
        /// type gives its string form.
        /// </summary>
        public static string ResolveAttrKey(this ETModel.DData attrs, int quality, int slot)
        {
            object value = attrs?.Query($"a{slot}");
            if (value == null)
            {
                return null;
            }
            if (value is string key)
            {
                return key;
            }
            if (value is int or long)
            {
                int poolIndex = value is int intValue ? intValue : (int)(long)value;
                string[] pool = GetEngramForgeAttrPool(quality);
                if (pool == null || poolIndex < 0 || poolIndex >= pool.Length)
                {
                    return null;
                }
                return pool[poolIndex];
            }
            return value.ToString();
        }

        /// <summary>
        /// Lists the items equipped in slots 1 to MaxEquipSlot for the normalized team, skipping
        /// empty slots and uids with no stored item. Returns an empty list when there is no role or
        /// item container.
        /// </summary>
        public static System.Collections.Generic.List<ETModel.DData> GetEquipDatas(ETModel.EngramForgeInfo info, ETModel.TeamType teamType = ETModel.TeamType.None)
        {
            System.Collections.Generic.List<ETModel.DData> datas = new System.Collections.Generic.List<ETModel.DData>();
            if (info?.Domain == null)
            {
                return datas;
            }
            teamType = NormalizeEquipTeamType(teamType);
            ETModel.Role role = info.Domain;
            if (role.EngramForgeItems == null)
            {
                return datas;
            }

            for (int slot = 1; slot <= EngramForgeInfo.MaxEquipSlot; slot++)
            {
                long uid = info.GetEquipIid(teamType, slot);
                if (uid <= 0)
                {
                    continue;
                }
                ETModel.EngramForgeItemEns item = role.EngramForgeItems.Get(uid);
                if (item == null)
                {
                    continue;
                }
                ETModel.DData data = new ETModel.DData();
                data.SetInt("slot", slot);
                data.SetInt("classId", item.ClassId);
                data.SetInt("st", item.Star);
                data.SetInt("ak", item.Awake);
                data.SetData("attrs", item.Attrs);
                datas.Add(data);
            }
            return datas;
        }

        /// <summary>
        /// num counts active slots whatever is equipped, while list has one entry per equipped item
        /// found, with cid and clv added when a child item exists in that slot.
        /// </summary>
        public static ETModel.DData GetEquipSkillDatas(ETModel.EngramForgeInfo info, ETModel.TeamType teamType = ETModel.TeamType.None)
        {
            ETModel.DData data = new ETModel.DData();
            System.Collections.Generic.List<ETModel.DData> skills = new System.Collections.Generic.List<ETModel.DData>();
            data.SetInt("num", 0);
            data.Set("list", skills);
            if (info?.Domain == null)
            {
                return data;
            }
            teamType = NormalizeEquipTeamType(teamType);
            ETModel.Role role = info.Domain;

            int activeSlotNum = 0;
            for (int slot = 1; slot <= EngramForgeInfo.MaxEquipSlot; slot++)
            {
                if (EngramForgeCustomConfigCategory.Instance.IsSlotActive(info, slot))
                {
                    activeSlotNum++;
                }
            }
            data.SetInt("num", activeSlotNum);

            if (role.EngramForgeItems == null)
            {
                return data;
            }

            for (int slot = 1; slot <= EngramForgeInfo.MaxEquipSlot; slot++)
            {
                long uid = info.GetEquipIid(teamType, slot);
                if (uid <= 0)
                {
                    continue;
                }
                ETModel.EngramForgeItemEns item = role.EngramForgeItems.Get(uid);
                if (item == null)
                {
                    continue;
                }

                ETModel.DData skill = new ETModel.DData("id", item.ClassId, "lv", GetEquipSkillLevel(item), "slot", slot);

                long childUid = info.GetEquipChildIid(teamType, slot);
                ETModel.EngramForgeItemEns childItem = childUid > 0 ? role.EngramForgeItems.Get(childUid) : null;
                if (childItem != null)
                {
                    skill.SetInt("cid", childItem.ClassId);
                    skill.SetInt("clv", GetEquipSkillLevel(childItem));
                }
                skills.Add(skill);
            }
            return data;
        }

        /// <summary>
        /// Skill level is Star plus Awake kept within 1 to 10, e.g. star 7 with awake 5 gives 10,
        /// and 0 with 0 gives 1.
        /// </summary>
        private static int GetEquipSkillLevel(ETModel.EngramForgeItemEns item)
        {
            return System.Math.Max(1, System.Math.Min(10, item.Star + item.Awake));
        }

        /// <summary>
        /// Counts stored items whose ClassId matches, one per item.
        /// </summary>
        public static int GetItemHave(ETModel.EngramForgeItemContainer container, int classId)
        {
            int count = 0;
            foreach (ETModel.EngramForgeItemEns item in container.Values)
            {
                if (classId == item.ClassId)
                {
                    count++;
                }
            }
            return count;
        }
    }
}
