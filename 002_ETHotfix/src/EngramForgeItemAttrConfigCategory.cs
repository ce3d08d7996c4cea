/*
 * Indexes engram forge item attribute rows by quality and then by level after loading. A row can
 * then be fetched from the two keys, and the number of levels per quality can be counted. The
 * outer key, called group in the public methods, holds Quality values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
    [ConfigAttribute(AppType.Server)]
    public class EngramForgeItemAttrConfigCategory : ACategory<EngramForgeItemAttrConfig>
    {
        private Dictionary<int, Dictionary<int, EngramForgeItemAttrConfig>> m_Groups;

        public static EngramForgeItemAttrConfigCategory Instance;

        protected override void OnInitialized()
        {
            base.OnInitialized();
            m_Groups = new Dictionary<int, Dictionary<int, EngramForgeItemAttrConfig>>();
            foreach (EngramForgeItemAttrConfig config in dict.Values)
            {
                if (!m_Groups.TryGetValue(config.Quality, out Dictionary<int, EngramForgeItemAttrConfig> group))
                {
                    group = new Dictionary<int, EngramForgeItemAttrConfig>();
                    m_Groups.Add(config.Quality, group);
                }
                // Dictionary.Add throws when two rows share both Quality and Level, so such a
                // table fails to load.
                group.Add(config.Level, config);
            }
        }

        public EngramForgeItemAttrConfig GetConfig(int group, int level)
        {
            return CollectionHelper.Get(m_Groups, group, level);
        }

        /// <summary>
        /// Counts the rows in a quality rather than taking the highest Level: levels 1, 2 and 5
        /// give 3. An unknown quality gives 0.
        /// </summary>
        public int GetMaxLevel(int group)
        {
            if (!m_Groups.TryGetValue(group, out Dictionary<int, EngramForgeItemAttrConfig> configs))
                return 0;
            return configs.Count;
        }

        public List<int> GetGroups()
        {
            return m_Groups.Keys.ToList();
        }

        /// <summary>
        /// Returns null for an unknown quality and a new list otherwise.
        /// </summary>
        public List<EngramForgeItemAttrConfig> GetConfigs(int group)
        {
            if (!m_Groups.TryGetValue(group, out Dictionary<int, EngramForgeItemAttrConfig> configs))
                return null;
            return configs.Values.ToList();
        }

        public override Type ConfigType { get; } = typeof(EngramForgeItemAttrConfig);
        public override string ConfigFile { get; } = "EngramForgeItemAttrConfig";

        public override void EndInit()
        {
            base.EndInit();
            Instance = this;
        }
    }
}
