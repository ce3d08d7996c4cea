/*
 * Holds one engine talent row and works out from it the attribute bonuses a talent gives at a
 * level and whether a player may raise it. Every public getter first calls Initialize, which reads
 * all columns by name into the protected fields and returns early once m_Initialized is set, so
 * the first read of any property loads the whole row. CheckUp and CheckMaterial return null when
 * the step is allowed and a message key string otherwise.
 */
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
    public class EngineTalentConfig : IConfig
    {
        protected Fix64[] m_AddValues;
        protected int m_AllLevel;
        protected Fix64[] m_AttrValues;
        protected string[] m_Attrs;
        protected int m_Arrange;
        protected int[] m_Cost;
        protected int m_FrontLevel;
        protected int[] m_FrontPoint;
        protected int m_Icon;
        protected int m_MaxLevel;

        /// <summary>
        /// Each getter below follows the same pattern: Initialize runs before the field is
        /// returned, and the protected setters write the field directly without calling Initialize,
        /// which is how Initialize fills them.
        /// </summary>
        public int AllLevel
        {
            get
            {
                Initialize();
                return m_AllLevel;
            }
            protected set => m_AllLevel = value;
        }

        public Fix64[] AttrValues
        {
            get
            {
                Initialize();
                return m_AttrValues;
            }
            protected set => m_AttrValues = value;
        }

        public string[] Attrs
        {
            get
            {
                Initialize();
                return m_Attrs;
            }
            
            protected set => m_Attrs = value;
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

        public int[] Cost
        {
            get
            {
                Initialize();
                return m_Cost;
            }
            protected set => m_Cost = value;
        }

        public int FrontLevel
        {
            get
            {
                Initialize();
                return m_FrontLevel;
            }
            protected set => m_FrontLevel = value;
        }

        public int[] FrontPoint
        {
            get
            {
                Initialize();
                return m_FrontPoint;
            }
            protected set => m_FrontPoint = value;
        }

        public int Icon
        {
            get
            {
                Initialize();
                return m_Icon;
            }
            
            protected set => m_Icon = value;
        }

        public int MaxLevel
        {
            get
            {
                Initialize();
                return m_MaxLevel;
            }
            protected set => m_MaxLevel = value;
        }

        public Fix64[] AddValues
        {
            get
            {
                Initialize();
                return m_AddValues;
            }
            protected set => m_AddValues = value;
        }

        public const int StartPoint = 1;
        /// <summary>
        /// Builds one AttrInfo per entry in Attrs, with a value that grows linearly from level 1. A
        /// level of zero or below gives an empty list. AttrValues and AddValues are indexed in step
        /// with Attrs, so both must be at least as long as Attrs.
        /// </summary>
        public List<AttrInfo> GetAttrInfos(int level)
        {
            List<AttrInfo> attrInfos = new List<AttrInfo>();
            if (level > 0)
            {
                for (int i = 0; i < Attrs.Length; i++)
                {
                    var attr = Attrs[i];
                    // Level 1 gives the base value. For example, AttrValues[i] = 10 and
                    // AddValues[i] = 2 at level 3 give 10 + 2 * 2 = 14.
                    Fix64 value = AttrValues[i] + (level - 1) * AddValues[i];
                    attrInfos.Add(AttrInfo.New(attr,value,0));
                }
            }
            return attrInfos;
        }

        /// <summary>
        /// Lists every attribute name with a zero value, in the same order as GetAttrInfos.
        /// </summary>
        public List<AttrInfo> GetAttrInfosZero()
        {
            List<AttrInfo> attrInfos = new List<AttrInfo>();
            for (int i = 0; i < Attrs.Length; i++)
            {
                attrInfos.Add(AttrInfo.New(Attrs[i], 0, 0));
            }
            return attrInfos;
        }
        /// <summary>
        /// Checks prerequisites in a fixed order: front talents, then overall talent level, then
        /// this talent's current level against its cap. The first check that fails decides the
        /// returned key.
        /// </summary>
        public string CheckUp(Player player)
        {
            // The front requirement is met when any one listed talent reaches FrontLevel; not all
            // of them need to. The check is skipped when FrontLevel is zero or no points are
            // listed.
            if (FrontLevel > 0 && FrontPoint != null && FrontPoint.Length != 0)
            {
                bool reached = false;
                foreach (int point in FrontPoint)
                {
                    if (player.EngineTalentInfo.GetLevel(point) >= FrontLevel)
                        reached = true;
                }
                if (!reached)
                    return "EngineTalent_NoFrontLevel";
            }

            if (AllLevel > 0 && player.EngineTalentInfo.Level < AllLevel)
                return "EngineTalent_NoAllLevel";

            // Reads the field directly rather than through MaxLevel; the earlier FrontLevel access
            // has already run Initialize. The test is equality with the player's current level of
            // this talent.
            if (m_MaxLevel == player.EngineTalentInfo.GetLevel(Id))
                return "EngineTalent_MaxLevel";
            return null;
        }

        /// <summary>
        /// lv indexes Cost directly, so it must lie within the Cost array. The player's count of
        /// the item id shown is compared with that entry.
        /// </summary>
        public string CheckMaterial(Player player,int lv)
        {
            if (player.GetItemNum(1052) < Cost[lv])
                return "NotEnough_Item";
            return null;
        }

        public EngineTalentConfig()
        {
            m_HasBonus = false;
        }

        public override bool Initialize()
        {
            if (m_Initialized) return false;
            Icon = QueryInt("Icon");
            Arrange = QueryInt("Arrange");
            FrontPoint = QueryIntArrayS("FrontPoint");
            FrontLevel = QueryInt("FrontLevel");
            AllLevel = QueryInt("AllLevel");
            MaxLevel = QueryInt("MaxLevel");
            Cost = QueryIntArrayS("Cost");
            Attrs = QueryStringArrayS("Attrs");
            AttrValues = QueryFix64ArrayS("AttrValues");
            AddValues = QueryFix64ArrayS("AddValues");
            return base.Initialize();
        }
    }
}
