/*
 * Indexes all engram forge custom nodes after loading, so node configs can answer prerequisite
 * questions. OnInitialized groups nodes by Arrange, sorting each group by Id, and builds a
 * separate list of slot nodes ordered by Arrange then Id; a slot's 1-based position in that list
 * is its slot number. The point helpers resolve a point either as a config Id or as a slot number,
 * and treat free nodes, unresolved points and non-positive points as satisfied. Instance is
 * assigned in EndInit, so it is unset until loading finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
    [ConfigAttribute(AppType.Server)]
    public class EngramForgeCustomConfigCategory : ACategory<EngramForgeCustomConfig>
    {
        private Dictionary<int, List<EngramForgeCustomConfig>> m_Groups;
        private List<EngramForgeCustomConfig> m_SlotNodes;

        public static EngramForgeCustomConfigCategory Instance;

        protected override void OnInitialized()
        {
            base.OnInitialized();
            m_Groups = new Dictionary<int, List<EngramForgeCustomConfig>>();
            m_SlotNodes = new List<EngramForgeCustomConfig>();
            // A group is created the first time an Arrange value appears, so only values used by
            // some row become keys.
            foreach (EngramForgeCustomConfig config in dict.Values)
            {
                if (!m_Groups.ContainsKey(config.Arrange))
                {
                    m_Groups.Add(config.Arrange,new List<EngramForgeCustomConfig>());
                }
                m_Groups[config.Arrange].Add(config);
                if (config.isSlot)
                    m_SlotNodes.Add(config);
            }

            foreach (List<EngramForgeCustomConfig> group in m_Groups.Values)
            {
                group.Sort((a,b)=>a.Id.CompareTo(b.Id));
            }

            // Sorting by Arrange then Id makes slot numbering independent of dictionary
            // enumeration order.
            m_SlotNodes.Sort((a,b)=>
            {
                int res = a.Arrange.CompareTo(b.Arrange);
                if (res == 0)
                    return a.Id.CompareTo(b.Id);
                return res;
            });
        }

        /// <summary>
        /// Returns how many distinct Arrange values exist, not the largest one; rows using Arrange
        /// 1, 2 and 5 give 3.
        /// </summary>
        public int GetArrange()
        {
            return m_Groups.Count;
        }

        /// <summary>
        /// Returns null when no node uses the given Arrange.
        /// </summary>
        public List<EngramForgeCustomConfig> GetNodes(int arrange)
        {
            List<EngramForgeCustomConfig> group;
            m_Groups.TryGetValue(arrange,out group);
            return group;
        }

        /// <summary>
        /// Slot numbers start at 1. A result of 0 means the config is null, is not a slot, or is
        /// not in the list.
        /// </summary>
        public int GetSlotIndex(EngramForgeCustomConfig config)
        {
            if (config == null || !config.isSlot || m_SlotNodes == null)
                return 0;
            for (int i = 0; i < m_SlotNodes.Count; i++)
            {
                if (m_SlotNodes[i].Id == config.Id)
                    return i + 1;
            }
            return 0;
        }

        public EngramForgeCustomConfig GetSlotNode(int slot)
        {
            if (slot <= 0 || m_SlotNodes == null || slot > m_SlotNodes.Count)
                return null;
            return m_SlotNodes[slot - 1];
        }

        public EngramForgeCustomConfig GetPointNode(int point)
        {
            if (point <= 0)
                return null;
            // The Id lookup wins; only when Get returns null is the number tried as a slot index.
            // So 3 resolves to config 3 if it exists, and otherwise to the third slot node.
            return Get(point) ?? GetSlotNode(point);
        }

        public bool IsPointActive(EngramForgeInfo info,int point)
        {
            if (point <= 0)
                return true;
            EngramForgeCustomConfig config = GetPointNode(point);
            // A point counts as active when it is non-positive, resolves to nothing, is a free
            // node, or has been activated by the player.
            return config == null || config.isFree || (info != null && info.IsCustomActive(config.Id));
        }

        public bool IsPointMaxLevel(EngramForgeInfo info, int point)
        {
            if (point <= 0)
                return true;
            EngramForgeCustomConfig config = GetPointNode(point);
            return config == null || config.isFree || (info != null && info.GetCustomLevel(config.Id) >= config.GetMaxLevel());
        }

        public bool CheckPointsActive(EngramForgeInfo info, int[] points)
        {
            if (points == null || points.Length == 0)
                return true;
            foreach (int point in points)
            {
                if (!IsPointActive(info,point))
                    return false;
            }
            return true;
        }

        public bool CheckPointsMaxLevel(EngramForgeInfo info, int[] points)
        {
            if (points == null || points.Length == 0)
                return true;
            foreach (int point in points)
            {
                if (!IsPointMaxLevel(info,point))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Unlike the two all-of checks, this one needs only one point at max level; an empty list
        /// still passes.
        /// </summary>
        public bool CheckAnyPointMaxLevel(EngramForgeInfo info, int[] points)
        {
            if (points == null || points.Length == 0)
                return true;
            foreach (int point in points)
            {
                if (IsPointMaxLevel(info,point))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike IsPointActive, an out-of-range slot counts as inactive here.
        /// </summary>
        public bool IsSlotActive(EngramForgeInfo info, int slot)
        {
            EngramForgeCustomConfig config = GetSlotNode(slot);
            return config != null && (config.isFree || (info != null && info.IsCustomActive(config.Id)));
        }

        /// <summary>
        /// Sums level times NeedNum over non-free nodes with a positive NeedNum; a node at level 3
        /// with NeedNum 2 adds 6.
        /// </summary>
        public int GetUsedCoreCount(EngramForgeInfo info)
        {
            if (info == null)
                return 0;
            int count = 0;
            foreach (EngramForgeCustomConfig config in Values)
            {
                if (config != null && !config.isFree && config.NeedNum > 0)
                {
                    count += info.GetCustomLevel(config.Id) * config.NeedNum;
                }
            }
            return count;
        }

        public override Type ConfigType { get; } = typeof(EngramForgeCustomConfig);
        public override string ConfigFile { get; } = "EngramForgeCustomConfig";

        public override void EndInit()
        {
            base.EndInit();
            Instance = this;
        }
    }
}
