/*
 * Groups equipment drop rows by Chapter after loading and draws a drop quality for a chapter.
 * GetDropQualityConfig collects the Rate of each row in list order, passes them to
 * RandomX.I.Select, and reads the Quality of the row at the returned index. Instance is set in
 * EndInit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ETModel;

namespace ETHotfix
{
    [ConfigAttribute(AppType.Server)]
    public class EquipDropConfigCategory : ACategory<EquipDropConfig>
    {
        private Dictionary<int, List<EquipDropConfig>> m_DropConfigs;

        public static EquipDropConfigCategory Instance;

        protected override void OnInitialized()
        {
            base.OnInitialized();
            m_DropConfigs = new Dictionary<int, List<EquipDropConfig>>();
            dict.Foreach((key, value) =>
            {
                EquipDropConfig config = value;
                // A chapter's list is created the first time a row names that chapter.
                if (!m_DropConfigs.ContainsKey(config.Chapter))
                {
                    m_DropConfigs.Add(config.Chapter, new List<EquipDropConfig>());
                }
                m_DropConfigs[config.Chapter].Add(config);
            });
        }

        public Quality GetDropQualityConfig(int chapter)
        {
            List<EquipDropConfig> chapterConfig = null;
            if (m_DropConfigs.ContainsKey(chapter))
            {
                chapterConfig = m_DropConfigs[chapter];
            }
            // A chapter with no rows throws instead of returning a default quality.
            if (chapterConfig == null)
                throw new Exception($"不存在关卡{chapter}掉落装备配置表");

            var rates = new List<int>();
            foreach (var config in chapterConfig)
            {
                rates.Add(config.Rate);
            }

            // The returned index maps back to chapterConfig because rates is built in the same
            // order.
            int i = RandomX.I.Select(rates);
            // The stored int is cast straight to the Quality enum.
            return (Quality)chapterConfig[i].Quality;
        }

        /// <summary>
        /// Returns null for an unknown chapter, whereas GetDropQualityConfig throws.
        /// </summary>
        public List<EquipDropConfig> GetDropConfigs(int chapter)
        {
            List<EquipDropConfig> chapterConfig = null;
            if (m_DropConfigs.ContainsKey(chapter))
            {
                chapterConfig = m_DropConfigs[chapter];
            }
            return chapterConfig;
        }

        public override Type ConfigType { get; } = typeof(EquipDropConfig);
        public override string ConfigFile { get; } = "Equip/EquipDropConfig";

        public override void EndInit()
        {
            base.EndInit();
            Instance = this;
        }
    }
}
