/*
 * Holds one equipment drop row: a chapter, a quality, an item and a rate, read lazily by column
 * name on the first property access. EquipDropConfigCategory groups these rows by Chapter and
 * passes each Rate to its random selection of a quality.
 */
using ETModel;

namespace ETHotfix
{
    public class EquipDropConfig : IConfig
    {
        protected int m_Chapter;
        protected int m_Quality;
        protected int m_Item;
        protected int m_Rate;

        public int Chapter
        {
            get
            {
                Initialize();
                return m_Chapter;
            }
            protected set => m_Chapter = value;
        }

        public int Quality
        {
            get
            {
                Initialize();
                return m_Quality;
            }
            protected set => m_Quality = value;
        }

        public int Item
        {
            get
            {
                Initialize();
                return m_Item;
            }
            protected set => m_Item = value;
        }

        public int Rate
        {
            get
            {
                Initialize();
                return m_Rate;
            }
            protected set => m_Rate = value;
        }

        public EquipDropConfig()
        {
            m_HasBonus = false;
        }

        /// <summary>
        /// Loads all four columns once; the early return on m_Initialized skips repeat reads.
        /// </summary>
        public override bool Initialize()
        {
            if (m_Initialized) return false;
            Chapter = QueryInt("Chapter");
            Quality = QueryInt("Quality");
            Item = QueryInt("Item");
            Rate = QueryInt("Rate");
            return base.Initialize();
        }
    }
}
