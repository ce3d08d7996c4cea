/*
 * Synthesis theme that, at close and after the base close, sums the rewards of every level config
 * in categories 1 to 3 the player can still claim. It flags each such config as bonused and mails
 * one merged list.
 */
using ETModel;
using System.Collections.Generic;

namespace ETHotfix
{
    public class Theme_YummySynthesis : Theme_RankHomoTask
    {
        private static string Mail_YummySynthesisBoxTitle = Mail.Localize("Mail_YummySynthesisBoxTitle");
        private static string Mail_YummySynthesisBoxContent = Mail.Localize("Mail_YummySynthesisBoxContent");

        protected override void OnClose(Role role, Theme theme)
        {
            base.OnClose(role, theme);
            YummySynthesis yummy = theme as YummySynthesis;
            Dictionary<int, int> dict = new Dictionary<int, int>();
            // Categories 1, 2 and 3 are fixed here, and configs are read per category from
            // YummySynthesisLevelConfigCategory.
            for (int i = 1; i <= 3; ++i)
            {
                List<YummySynthesisLevelConfig> configs = YummySynthesisLevelConfigCategory.Instance.GetConfigs(i);
                for (int j = 0, length = configs.Count; j < length; ++j)
                {
                    YummySynthesisLevelConfig config = configs[j];
                    if (yummy.CheckCanBonus(config.Id))
                    {
                        List<BonusInfo> list = config.GetBonusInfos();
                        if (null != list)
                        {
                            foreach (BonusInfo bonusInfo in list)
                            {
                                if (false == dict.ContainsKey(bonusInfo.ClassId))
                                {
                                    dict.Add(bonusInfo.ClassId, 0);
                                }
                                // Amounts are merged by ClassId: two rewards of 5 and 10 of the
                                // same item become one entry of 15.
                                dict[bonusInfo.ClassId] += bonusInfo.Amount;
                            }
                        }
                        // The flag is set even when the config has no bonus list, so the config is
                        // marked as claimed even if it paid nothing.
                        yummy.SetBonused(config.Id, true);
                    }
                }
            }
            // No mail is sent when nothing was claimable; otherwise the mail is sent at the
            // current game time.
            if (dict.Count > 0)
            {
                List<BonusInfo> list = new List<BonusInfo>();
                foreach (KeyValuePair<int, int> kvp in dict)
                {
                    list.Add(BonusInfo.Build(kvp.Key, kvp.Value));
                }
                MailComponentSystem.Post(Mail.Personal.Create(Mail_YummySynthesisBoxTitle, Mail_YummySynthesisBoxContent)
                  .SetAttach(list, "美味2048").SetSendTime(DateMgr.Game.Now), role.Guid);
            }
        }
    }
}
