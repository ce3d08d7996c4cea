/*
 * Forge theme that pays each config's basic bonus. DoBonus claims one number directly, and expiry
 * mails every finished, unclaimed config except key 0 in one batch.
 */
using ETModel;
using System.Collections.Generic;

namespace ETHotfix
{
    public class Theme_ThroneForge : Theme_Expired
    {
        public override string DoBonus(Role role, int no)
        {
            Theme theme = role.GetTheme(Index);
            if (theme == null)
            {
                return "Activity_Expired";
            }
            if (theme.IsBonused(no))
            {
                return "Data_Error";
            }
            // The flag is set before the bonus is given and logged, so a second claim of the same
            // number returns Data_Error.
            theme.SetBonused(no, true);
            ThemeConfig config = theme.GetConfig(no);
            role.GiveBonus(config.GetBasicBonusInfo(), Name);
            LogToDB(role, no, false, false);
            return null;
        }

        protected override void DoExpiredBonus(Role role, Theme theme, bool expired = true)
        {
            Dictionary<int, ThemeConfig> configs = theme.GetConfigs();
            if (configs != null)
            {
                BonusInfos infos = BonusInfos.Create();

                foreach (var kv in configs)
                {
                    // Key 0 is skipped at expiry, and flags are set as items are collected, so a
                    // repeat call adds nothing.
                    if (kv.Key != 0 && theme.IsBonused(kv.Key) == false && theme.IsFinish(kv.Key))
                    {
                        theme.SetBonused(kv.Key, true);
                        LogToDB(role, kv.Key, expired, false);
                        infos.Add(kv.Value.GetBasicBonusInfo());
                    }
                }

                if (infos.IsEmpty == false)
                {
                    SendBonus(role, theme, infos.Export(), expired);
                }
            }
        }
    }
}
