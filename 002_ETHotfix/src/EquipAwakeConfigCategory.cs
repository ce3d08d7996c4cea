/*
 * Builds lookup data over all awakening rows once they are loaded and exposes it through Instance,
 * which is set only in EndInit.
 */
using System;
using System.Collections.Generic;
using ETModel;
namespace ETHotfix
{
    [Config(AppType.Server)]
    public class EquipAwakeConfigCategory : ACategory<EquipAwakeConfig>
    {
        /// <summary>
        /// Maps each NeedStar value to the highest awakening Level that requires it. Rows of levels
        /// 1 and 2 needing star 3 and level 3 needing star 4 give {3: 2, 4: 3}.
        /// </summary>
        public Dictionary<int, int> m_AwakeLimit;
        public static EquipAwakeConfigCategory Instance;
        /// <summary>
        /// Counts rows, so it equals the top level only when levels run 1..Count without gaps.
        /// </summary>
        public int MaxAwake { get { return Count; } }
        public int MinStar = int.MaxValue; //最低觉醒升星

        protected override void OnInitialized()
        {
            base.OnInitialized();

            m_AwakeLimit = new Dictionary<int, int>();
            dict.Foreach((k, v) =>
            {
                EquipAwakeConfig config = v;

                if (config.NeedStar < MinStar)
                    MinStar = config.NeedStar;

                if (m_AwakeLimit.ContainsKey(config.NeedStar))
                {
                    if (config.Level > m_AwakeLimit[config.NeedStar])
                        m_AwakeLimit[config.NeedStar] = config.Level;
                }
                else
                {
                    m_AwakeLimit.Add(config.NeedStar, config.Level);
                }
            });
        }

        public override Type ConfigType { get; } = typeof(EquipAwakeConfig);
        public override string ConfigFile { get; } = "Equip/EquipAwakeConfig";

        public override void EndInit()
        {
            base.EndInit();
            Instance = this;
        }
    }
}
