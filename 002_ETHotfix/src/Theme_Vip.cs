/*
 * VIP level rewards tracked by two flag sets: Bonused for the basic reward and VipBonused for the
 * VIP one. A VIP claim pays the VIP infos if the basic was already taken and the full bonus infos
 * otherwise, sets both flags and adds an extra bonus. A non-VIP claim pays only the basic reward.
 * Expiry mails what each finished config still owes under the same rules.
 */
using System.Collections.Generic;


namespace ETHotfix
{
    /// <summary>
    /// VIP等级奖励
    /// </summary>
    public class Theme_Vip : Theme_Expired
    {
        public override string DoBonus(ETModel.Role role, int no)
        {
            ETModel.Theme theme = role.GetTheme(Index);
            if (theme == null)
            {
                return "Activity_Expired";
            }
            ThemeConfig cfg = theme.GetConfig(no);

            // A VIP is blocked only by VipBonused and a non-VIP only by Bonused, so a player who
            // claimed the basic reward and later became VIP can still claim.
            if (theme.IsVip ? theme.IsVipBonused(no) : theme.IsBonused(no))
            {
                return "Data_Error";
            }

            if (theme.IsVip)
            {
                var infos = theme.IsBonused(no) ? cfg.GetVipBonusInfos() : cfg.GetBonusInfos();
                theme.SetBonused(no, true);
                theme.SetVipBonused(no, true);
                role.GiveBonus(infos, Name);
                DoExtraBonus(role, theme, BuildExtraBonus(role, theme, cfg));
                LogToDB(role, no, false, true);
            }
            else
            {
                theme.SetBonused(no, true);
                role.GiveBonus(cfg.GetBasicBonusInfo(), Name);
                LogToDB(role, no, false, false);
            }
          
            return null;
        }

        protected override void DoExpiredBonus(ETModel.Role role, ETModel.Theme theme, bool expired = true)
        {
            ETModel.ThemeFavorPass tfp = theme as ETModel.ThemeFavorPass;
            // A ThemeFavorPass whose NewFlag is false is skipped entirely at expiry.
            if (tfp != null && tfp.NewFlag == false) return;

            Dictionary<int, ThemeConfig> configs = theme.GetConfigs();
            if (configs != null)
            {
                ETModel.BonusInfos extraInfos = ETModel.BonusInfos.Create();
                ETModel.BonusInfos infos = ETModel.BonusInfos.Create();

                bool isVip = theme.IsVip;
                foreach (var kv in configs)
                {
                    // Items are chosen by VipBonused, which is set for every finished config even
                    // for non-VIPs, so a later pass finds nothing for them.
                    if (kv.Key != 0 && theme.IsVipBonused(kv.Key) == false && theme.IsFinish(kv.Key))
                    {
                        theme.SetVipBonused(kv.Key, true);
                        if (isVip)
                        {
                            if (theme.IsBonused(kv.Key))
                            {
                                infos.Add(kv.Value.GetVipBonusInfos());
                            }
                            else
                            {
                                infos.Add(kv.Value.GetBonusInfos());
                            }
                            extraInfos.Add(BuildExtraBonus(role, theme, kv.Value)?.Export());
                            LogToDB(role, kv.Key, expired, isVip);
                        }
                        else if(theme.IsBonused(kv.Key) == false)
                        {
                            // Non-VIPs get the basic reward only if it was not claimed; Bonused
                            // itself is not set here.
                            infos.Add(kv.Value.GetBasicBonusInfo());
                            LogToDB(role, kv.Key, expired, isVip);
                        }
                    }
                }
                // The extra bonus is sent only when the main infos are non-empty.
                if (infos.IsEmpty == false)
                {
                    SendBonus(role, theme, infos.Export(), expired);
                    DoExtraBonus(role, theme, extraInfos);
                }
            }
        }
    }
}
