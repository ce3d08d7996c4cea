/*
 * Tracks daily charge totals for an activity. A charge event adds the amount to the activity
 * progress and mails every finished task bonus not yet given. The daily reset mails any remaining
 * task bonuses, plus the highest threshold bonus the progress reached. Handler registration is
 * tied to initialization and disposal.
 */
using System;
using ETModel;

namespace ETHotfix
{
    public class Activity_YMDailyCharge : AActivityHandler
    {
        protected override void OnInitialized()
        {
            // Registered on initialization and removed in OnDispose, where the cast selects the
            // Action<Role, int> overload so the same handler is removed.
            Game.EventSystem.Register<Role, int>(10009, RealRoleRecordCharged);
        }

        protected override void OnDispose()
        {
            Game.EventSystem.UnRegister(10009, (Action<Role, int>)RealRoleRecordCharged);
        }

        //如果玩家小于0点领取，则邮件发放上一天的奖励
        public override void OnDaily(Activity activity)
        {
            DoExpiredTaskBonus(activity.Domain, activity);
            if (activity != null && !activity.IsExpired())
            {
                var current = activity.ProgValue;
                if (current <= 0)
                    return;

                ActivityConfig target = null;
                // Configs are taken in ascending Cond order: the loop stops at the first threshold
                // above progress, leaving target as the last one reached; e.g. progress 150 with
                // conds 100 and 200 picks the 100 config.
                foreach (var kv in activity.GetConfigs())
                {
                    var config = kv.Value;
                    if (current < config.Cond) break;
                    target = config;
                }
                if (target != null)
                    MailComponentSystem.Post(Mail.Personal.Create("单日累冲返利", "这是您本次的累冲返利").SetAttach(target.GetBonusInfos(), activity.GetConfig().Name), activity.Domain.Guid);
            }
        }

        void RealRoleRecordCharged(Role role, int amount)
        {
            var activity = role.GetActivity(ID);
            // Roles without this activity ignore the charge.
            if (activity == null) return;
            activity.ProgValue += amount;
            SendMailBonus(role, activity);
        }

        protected override void DoExpiredTaskBonus(Role role, Activity activity, bool expired = true)
        {
            // The expired flag is not used; expired tasks go through the same mailing as charges.
            SendMailBonus(role, activity);
        }

        void SendMailBonus(Role role, Activity activity)
        {
            foreach (var kv in activity.GetGroupTasks())
            {
                foreach (var config in kv.Value)
                {
                    // Tasks in a group are checked in order, and the first unfinished task ends
                    // that group.
                    if (!activity.IsTaskFinish(config.Id)) break;
                    var content = string.Empty;
                    // Groups above 1 use the VIP bonused flag and the total-charge text, others
                    // the normal flag and the daily text; the flag is set before posting, so each
                    // task is mailed at most once.
                    if (config.Group > 1)
                    {
                        if (activity.IsTaskVipBonused(config.Id)) continue;
                        content = ChargeConfig.GetYMTotalMailContent(config.Cond);
                        activity.SetTaskVipBonused(config.Id, true);
                    }
                    else
                    {
                        if (activity.IsTaskBonused(config.Id)) continue;
                        content = ChargeConfig.GetYMDailyMailContent(config.Cond);
                        activity.SetTaskBonused(config.Id, true);
                    }
                    MailComponentSystem.Post(Mail.Personal.Create(MailTitle, content).SetAttach(config.GetBonusInfos(), Name), role.Guid);
                }
            }
        }
    }
}
