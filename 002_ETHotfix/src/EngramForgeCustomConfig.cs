/*
 * Describes one node of an engram forge customisation tree: which attributes it grants per level,
 * how many levels it has, and what must already be unlocked before a player can raise it.
 * Attribute values come from five per-level arrays chosen by GetLevelValues. CheckUp asks
 * EngramForgeCustomConfigCategory.Instance about the nodes listed in Points and about the total
 * cores spent. As in the other configs, each getter triggers Initialize so the row loads on first
 * access, and the Check methods return null for success or an error key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
    public class EngramForgeCustomConfig : IConfig
    {
        protected int[] m_Points;
        protected bool m_isSlot;
        protected bool m_isFree;
        protected int m_NeedNum;
        protected int m_UnlcokType;
        protected int m_UnlockValue;
        protected int m_Arrange;
        protected string[] m_Attr;
        protected Fix64[] m_Value1;
        protected Fix64[] m_Value2;
        protected Fix64[] m_Value3;
        protected Fix64[] m_Value4;
        protected Fix64[] m_Value5;

        /// <summary>
        /// Slot nodes have a single level; every other node has five, matching the five value
        /// arrays.
        /// </summary>
        public int GetMaxLevel()
        {
            return isSlot ? 1 : 5;
        }

        /// <summary>
        /// Returns the attributes granted at a level, pairing names with values up to the shorter
        /// of the two arrays. A short value row therefore drops trailing attributes instead of
        /// failing. Level zero or below, or missing data, gives an empty list.
        /// </summary>
        public List<AttrInfo> GetAttrInfos(int level)
        {
            List<AttrInfo> attrInfos = new List<AttrInfo>();
            if (level <= 0 || Attr == null || Attr.Length == 0)
                return attrInfos;
            Fix64[] values = GetLevelValues(level);
            if (values == null || values.Length == 0)
                return attrInfos;
            int count = Math.Min(Attr.Length, values.Length);
            for (int i = 0; i < count; i++)
            {
                attrInfos.Add(AttrInfo.New(Attr[i], values[i], 0));
            }
            return attrInfos;
        }

        /// <summary>
        /// Uses the same names as GetAttrInfos with every value set to zero; returns an empty list
        /// when Attr is missing.
        /// </summary>
        public List<AttrInfo> GetAttrInfosZero()
        {
            List<AttrInfo> attrInfos = new List<AttrInfo>();
            if (Attr == null || Attr.Length == 0)
                return attrInfos;
            for (int i = 0; i < Attr.Length; i++)
            {
                attrInfos.Add(AttrInfo.New(Attr[i], 0, 0));
            }
            return attrInfos;
        }

        /// <summary>
        /// Every failing condition returns the same key. Free nodes are never upgraded through this
        /// path, and a node already at GetMaxLevel is rejected.
        /// </summary>
        public string CheckUp(Player player)
        {
            if (player == null || player.EngramForgeInfo == null)
                return "Data_Error";
            if (isFree)
                return "Data_Error";

            int level = player.EngramForgeInfo.GetCustomLevel(Id);
            int maxLevel = GetMaxLevel();
            if (maxLevel <= 0 || level >= maxLevel)
                return "Data_Error";

            // UnlcokType picks the prerequisite rule. 0 needs every node in Points active. 1 needs
            // every one at max level. 2 needs at least one at max level plus at least UnlockValue
            // cores already spent. Any other value rejects the upgrade.
            switch (UnlcokType)
            {
                case 0:
                    if (!EngramForgeCustomConfigCategory.Instance.CheckPointsActive(player.EngramForgeInfo, Points))
                        return "Data_Error";
                    break;
                case 1:
                    if (!EngramForgeCustomConfigCategory.Instance.CheckPointsMaxLevel(player.EngramForgeInfo, Points))
                        return "Data_Error";
                    break;
                case 2:
                    if (!EngramForgeCustomConfigCategory.Instance.CheckAnyPointMaxLevel(player.EngramForgeInfo, Points))
                        return "Data_Error";
                    // For example, two non-free nodes at levels 3 and 1, each with NeedNum 2,
                    // count 3*2 + 1*2 = 8 cores, which passes an UnlockValue of 8.
                    if (EngramForgeCustomConfigCategory.Instance.GetUsedCoreCount(player.EngramForgeInfo) < UnlockValue)
                        return "Data_Error";
                    break;
                default:
                    return "Data_Error";
            }

            return null;
        }

        /// <summary>
        /// The cost check is skipped when NeedNum is zero or negative; otherwise the player must
        /// hold NeedNum of the custom coin.
        /// </summary>
        public string CheckMaterial(Player player)
        {
            if (player == null)
                return "Data_Error";
            if (NeedNum > 0 && !player.CheckCost(ItemId.EngramForgeCustomCoin, NeedNum))
                return "NotEnough_Item";
            return null;
        }

        /// <summary>
        /// Clamps level into 1..GetMaxLevel before choosing an array. A non-slot node asked for
        /// level 7 reads Value5, and a slot node asked for level 3 reads Value1.
        /// </summary>
        private Fix64[] GetLevelValues(int level)
        {
            switch (Math.Max(1, Math.Min(level, GetMaxLevel())))
            {
                case 1: return Value1;
                case 2: return Value2;
                case 3: return Value3;
                case 4: return Value4;
                case 5: return Value5;
                default: return Value1;
            }
        }

        public bool isSlot
        {
            get
            {
                Initialize();
                return m_isSlot;
            }
            protected set => m_isSlot = value;
        }

        public bool isFree
        {
            get
            {
                Initialize();
                return m_isFree;
            }
            protected set => m_isFree = value;
        }

        public int NeedNum
        {
            get
            {
                Initialize();
                return m_NeedNum;
            }
            protected set => m_NeedNum = value;
        }

        public int UnlcokType
        {
            get
            {
                Initialize();
                return m_UnlcokType;
            }
            protected set => m_UnlcokType = value;
        }

        public int UnlockValue
        {
            get
            {
                Initialize();
                return m_UnlockValue;
            }
            protected set => m_UnlockValue = value;
        }

        public int Arrange
        {
            get
            {
                Initialize();
                return m_Arrange;
            }
            protected set => m_Arrange = value;
        }

        public int[] Points
        {
            get
            {
                Initialize();
                return m_Points;
            }
            protected set => m_Points = value;
        }

        public string[] Attr
        {
            get
            {
                Initialize();
                return m_Attr;
            }
            protected set => m_Attr = value;
        }

        public Fix64[] Value1
        {
            get
            {
                Initialize();
                return m_Value1;
            }
            protected set => m_Value1 = value;
        }

        public Fix64[] Value2
        {
            get
            {
                Initialize();
                return m_Value2;
            }
            protected set => m_Value2 = value;
        }

        public Fix64[] Value3
        {
            get
            {
                Initialize();
                return m_Value3;
            }
            protected set => m_Value3 = value;
        }

        public Fix64[] Value4
        {
            get
            {
                Initialize();
                return m_Value4;
            }
            protected set => m_Value4 = value;
        }

        public Fix64[] Value5
        {
            get
            {
                Initialize();
                return m_Value5;
            }
            protected set => m_Value5 = value;
        }

        public EngramForgeCustomConfig()
        {
            m_HasBonus = false;
        }

        /// <summary>
        /// Loads every column of the row by name; the early return on m_Initialized keeps later
        /// getter calls from reading the row again.
        /// </summary>
        public override bool Initialize()
        {
            if (m_Initialized) return false;
            isSlot = QueryBoolean("isSlot");
            isFree = QueryBoolean("isFree");
            NeedNum = QueryInt("NeedNum");
            UnlcokType = QueryInt("UnlcokType");
            UnlockValue = QueryInt("UnlockValue");
            Arrange = QueryInt("Arrange");
            Points = QueryIntArrayS("Points");
            Attr = QueryStringArrayS("Attr");
            Value1 = QueryFix64ArrayS("Value1");
            Value2 = QueryFix64ArrayS("Value2");
            Value3 = QueryFix64ArrayS("Value3");
            Value4 = QueryFix64ArrayS("Value4");
            Value5 = QueryFix64ArrayS("Value5");
            return base.Initialize();
        }
    }
}
