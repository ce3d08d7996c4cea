/*
 * Holds one engram forge item attribute row: a quality, a level and an integer array of base
 * attributes. Like the other configs here, it loads lazily by column name on the first property
 * read. EngramForgeItemAttrConfigCategory looks these rows up by quality and level.
 */
using ETModel;

namespace ETHotfix
{
    public class EngramForgeItemAttrConfig : IConfig
    {
        protected int m_Quality;
        protected int m_Level;
        protected int[] m_BaseAttr;

        public int Quality
        {
            get
            {
                Initialize();
                return m_Quality;
            }
            protected set => m_Quality = value;
        }

        public int Level
        {
            get
            {
                Initialize();
                return m_Level;
            }
            protected set => m_Level = value;
        }

        public int[] BaseAttr
        {
            get
            {
                Initialize();
                return m_BaseAttr;
            }
            protected set => m_BaseAttr = value;
        }

        public EngramForgeItemAttrConfig()
        {
            m_HasBonus = false;
        }

        /// <summary>
        /// Reads the three columns once; later calls return early while m_Initialized is set.
        /// </summary>
        public override bool Initialize()
        {
            if (m_Initialized) return false;
            Quality = QueryInt("Quality");
            Level = QueryInt("Level");
            BaseAttr = QueryIntArrayS("BaseAttr");
            return base.Initialize();
        }
    }
}
