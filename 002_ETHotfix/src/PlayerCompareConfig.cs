/*
 * Holds one scoring row for the player comparison tables, keyed by a Type code and a Quality. Its
 * single values and per-index arrays are multiplied by levels, stars and awaken counts in the
 * category's score methods. Every public getter calls Initialize before returning its backing
 * field, so values are parsed from the raw row on first read rather than at construction.
 * Initialize fills the fields through the protected setters, which write them directly and so
 * never re-enter Initialize.
 */
using System;
using ETModel;

namespace ETHotfix
{
    public class PlayerCompareConfig : IConfig
    {
        /// <summary>
        /// Every getter here follows the same pattern: trigger the lazy parse, then return the
        /// field, so reading any one property loads all of them.
        /// </summary>
        public int Type
        {
            get
            {
                this.Initialize();
                return m_Type;
            }
            protected set { m_Type = value; }
        }

        protected int m_Type;

        public int Quality
        {
            get
            {
                this.Initialize();
                return m_Quality;
            }
            protected set { m_Quality = value; }
        }

        protected int m_Quality;

        /// <summary>
        /// Score methods read index 0 for the base term; GetHeroScore also reads index 1 for
        /// Demigod and Darkin heroes, so those rows need at least two entries.
        /// </summary>
        public int[] UpScore
        {
            get
            {
                this.Initialize();
                return m_UpScore;
            }
            protected set { m_UpScore = value; }
        }

        protected int[] m_UpScore;

        public int[] LevelScore
        {
            get
            {
                this.Initialize();
                return m_LevelScore;
            }
            protected set { m_LevelScore = value; }
        }

        protected int[] m_LevelScore;

        public int[] StarScore
        {
            get
            {
                this.Initialize();
                return m_StarScore;
            }
            protected set { m_StarScore = value; }
        }

        protected int[] m_StarScore;

        public int[] AwakonScore
        {
            get
            {
                this.Initialize();
                return m_AwakonScore;
            }
            protected set { m_AwakonScore = value; }
        }

        protected int[] m_AwakonScore;

        public int AtlasScore
        {
            get
            {
                this.Initialize();
                return m_AtlasScore;
            }
            protected set { m_AtlasScore = value; }
        }

        protected int m_AtlasScore;

        public int SuitScore
        {
            get
            {
                this.Initialize();
                return m_SuitScore;
            }
            protected set { m_SuitScore = value; }
        }

        protected int m_SuitScore;

        public float Inject
        {
            get
            {
                this.Initialize();
                return m_Inject;
            }
            protected set { m_Inject = value; }
        }

        protected float m_Inject;

        public int PassiveScore
        {
            get
            {
                this.Initialize();
                return m_PassiveScore;
            }
            protected set { m_PassiveScore = value; }
        }

        protected int m_PassiveScore;

        #region equipScore

        /// <summary>
        /// Indexed directly by an equipment piece's star count in the category's equipment scoring,
        /// so it needs an entry for every star value a gold item can reach.
        /// </summary>
        public int[] GoldScore
        {
            get
            {
                this.Initialize();
                return m_GoldScore;
            }
            protected set { m_GoldScore = value; }
        }

        protected int[] m_GoldScore;

        public int RefineScore
        {
            get
            {
                this.Initialize();
                return m_RefineScore;
            }
            protected set { m_RefineScore = value; }
        }

        protected int m_RefineScore;

        public int SoulScore
        {
            get
            {
                this.Initialize();
                return m_SoulScore;
            }
            protected set { m_SoulScore = value; }
        }

        protected int m_SoulScore;

        /// <summary>
        /// 金装额外分数
        /// </summary>
        public int[] GoldSuitScore
        {
            // Only index 0 is read, and only when a hero has exactly four gold-quality pieces.
            get
            {
                this.Initialize();
                return m_GoldSuitScore;
            }
            protected set { m_GoldSuitScore = value; }
        }

        protected int[] m_GoldSuitScore;

        #endregion

        /// <summary>
        /// Only clears the inherited m_HasBonus flag; no row data is read here.
        /// </summary>
        public PlayerCompareConfig()
        {
            this.m_HasBonus = false;
        }

        public override bool Initialize()
        {
            // Once m_Initialized is true, every later property read returns here at once; this
            // class reads the flag but never sets it itself.
            if (this.m_Initialized) return false;

            // Type and Quality become the two keys of the category's lookup index, so a wrong
            // value puts the row in the wrong bucket or lets it replace another row.
            this.Type = QueryInt("Type");
            this.Quality = QueryInt("Quality");
            this.UpScore = QueryIntArrayS("UpScore");
            this.LevelScore = QueryIntArrayS("LevelScore");
            this.StarScore = QueryIntArrayS("StarScore");
            this.AwakonScore = QueryIntArrayS("AwakonScore");
            this.AtlasScore = QueryInt("AtlasScore");
            this.SuitScore = QueryInt("SuitScore");
            this.Inject = QueryFloat("Inject");
            this.PassiveScore = QueryInt("PassiveScore");
            this.GoldScore = QueryIntArrayS("GoldScore");
            this.RefineScore = QueryInt("RefineScore");
            this.SoulScore = QueryInt("SoulScore");
            this.GoldSuitScore = QueryIntArrayS("GoldSuitScore");

            // The base result is returned only on a call that actually parsed; once initialized,
            // calls return false.
            return base.Initialize();
        }
    }
}
