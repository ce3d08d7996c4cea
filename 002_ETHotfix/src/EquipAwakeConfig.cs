/*
 * Holds one equipment awakening row: its level, a single fixed-point base attribute, an experience
 * value, and the star and equipment counts tied to it. As with the other configs, each getter
 * calls Initialize first, so the row is read on first use.
 */
using ETModel;

namespace ETHotfix
{
    public class EquipAwakeConfig : IConfig
    {
        protected int m_Level;
        protected Fix64 m_BaseAttr;
        protected int m_Exp;
        protected int m_NeedStar;
        protected int m_NeedEquip;
        public int Level
        {
            get
            {
                Initialize();
                return m_Level;
            }
            protected set => m_Level = value;
        }

        public Fix64 BaseAttr
        {
            get
            {
                Initialize();
                return m_BaseAttr;
            }
            protected set => m_BaseAttr = value;
        }

        public int Exp
        {
            get
            {
                Initialize();
                return m_Exp;
            }
            protected set => m_Exp = value;
        }

        public int NeedStar
        {
            get
            {
                Initialize();
                return m_NeedStar;
            }
            protected set => m_NeedStar = value;
        }

        public int NeedEquip
        {
            get
            {
                Initialize();
                return m_NeedEquip;
            }
            protected set => m_NeedEquip = value;
        }

        public EquipAwakeConfig()
        {
            m_HasBonus = false;
        }

        /// <summary>
        /// Reads each column once by name. BaseAttr is a single Fix64 rather than an array, unlike
        /// the attribute columns of the other configs.
        /// </summary>
        public override bool Initialize()
        {
            if (m_Initialized) return false;
            Level = QueryInt("Level");
            BaseAttr = QueryFix64("BaseAttr");
            Exp = QueryInt("Exp");
            NeedStar = QueryInt("NeedStar");
            NeedEquip = QueryInt("NeedEquip");
            return base.Initialize();
        }
    }
}
