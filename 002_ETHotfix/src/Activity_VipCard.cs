/*
 * Runs a month-card and season-card activity. Each step mails one bonus per uncompensated day for
 * each card the role holds, then moves the activity's balance time to the start of today. Config 1
 * serves the month card and config 2 the season card. BuildExtraBonus adds a profit-scaled diamond
 * amount to a copy of the config bonuses. Head and chat frame flags are cleared when the role
 * lacks either card.
 */
using System;
using System.Diagnostics;
using ETModel;

namespace ETHotfix
{
    public class Activity_VipCard : AActivityHandler
    {
        protected string Mail_MCardTitle = Mail.Localize("Mail_MCardTitle");
        protected string Mail_SCardTitle = Mail.Localize("Mail_SCardTitle");
        protected string Mail_PCardTitle = Mail.Localize("Mail_PCardTitle");

        protected string Mail_MCardContent = Mail.Localize("Mail_MCardContent");
        protected string Mail_SCardContent = Mail.Localize("Mail_SCardContent");
        protected string Mail_PCardContent = Mail.Localize("Mail_PCardContent");

        /// <summary>
        /// Both balance calls must run before BalanceTime is reset, because GetCompensateDays
        /// counts days from the old BalanceTime; reversing the order would give zero days.
        /// </summary>
        protected override void OnStep(Role role, Activity activity)
        {
            BalanceMonthCard(role, activity);
            BalanceSeasonCard(role, activity);
            activity.BalanceTime = DateMgr.Game.GetDayStartTime();

            // Runs when either card is missing: the listed head and chat frame ids are replaced by
            // the fallback ids and the matching flag bits are cleared.
            if (!role.IsInMonthCard() || !role.IsInSeasonCard())
            {
                if (role.Figure.Frame == 36048)
                    role.Figure.Frame = 36001;
                PlayerProfile.HeadFrameFlags.Set(role.Profile, 47, false);
                if (role.Profile.ChatFrame == 37006)
                    role.Profile.ChatFrame = 37001;
                PlayerProfile.ChatFrameFlags.Set(role.Profile, 5, false);
            }
        }

        protected override void DoExtraBonus(Role role, Activity activity, BonusInfos bonusInfo)
        {
            // A null bonus skips the base handling entirely.
            if (bonusInfo == null) return;
            base.DoExtraBonus(role, activity, bonusInfo);
        }

        protected override BonusInfos BuildExtraBonus(Role role, Activity activity, ActivityConfig config, BonusInfos bonus = null, bool msg = false)
        {
            // Only config ids 1 and 2 produce an amount, which comes from the role's profit on the
            // first bonus amount; any other id leaves amount at 0 and returns bonus unchanged,
            // which may be null.
            var infos = config.GetFirstBonus();
            var amount = 0;
            switch (config.Id)
            {
                case 1:
                    amount = role.GetProfit(infos.Amount, nameof(PlayerProfit.MonthCardDiamond));
                    break;
                case 2:
                    amount = role.GetProfit(infos.Amount, nameof(PlayerProfit.SeasonCardDiamond));
                    break;
            }

            if (amount > 0)
            {
                if (bonus == null) bonus = BonusInfos.Create();
                bonus.Add(ItemType.Material, amount, Player.Diamond);
            }
            return bonus;
        }
        #region 发放未补偿的天数

        /// <summary>
        /// Calls compile only in DEBUG builds; logs an error when the bonus is not diamond
        /// material.
        /// </summary>
        [Conditional("DEBUG")]
        void AssertDiamond(BonusInfo info)
        {
            if (info.Type != ItemType.Material || info.ClassId != Player.Diamond)
            {
                Log.Error($"ActivityVipCard奖励配置异常，第一个奖励必须配置为钻石！！！");
            }
        }
        private void BalanceMonthCard(Role role, Activity activity)
        {
            if (role.Charge.MonthCardDeadLine <= 0) return;

            var currTime = DateMgr.Game.GetDayStartTime();
            // Capping at the deadline counts only days while the card was active; e.g. BalanceTime
            // three days ago and a deadline one day ago gives 2 days, or 1 if type 1 was already
            // bonused.
            var days = GetCompensateDays(activity, 1, Math.Min(role.Charge.MonthCardDeadLine, currTime));
            if (days <= 0) return;

            var config = activity.GetConfig(1);
            var bonuses = BonusInfos.Create();
            foreach (var t in config.GetBonusInfos())
            {
                bonuses.Add(t);
            }
            // The return value is ignored because bonuses is non-null and gets the diamond amount
            // added in place.
            BuildExtraBonus(role, activity, config, bonuses);
            if (bonuses == null) return;

            while (days > 0)
            {
                days--;
                // Decrementing first stamps the last mail at currTime; with days 3 the send times
                // are currTime minus two days, minus one day, then currTime. Each mail carries the
                // same bonus set and writes one log record.
                var sendTime = currTime - days * TimeUtils.OneDaySecond;
                MailComponentSystem.Post(Mail.Personal.Create(Mail_MCardTitle, Mail_MCardContent).SetAttach(bonuses.Export(), Name).SetSendTime(sendTime), role.Guid);
                LogToDB(role, activity, 1, true);
            }
        }

        private void BalanceSeasonCard(Role role, Activity activity)
        {
            if (role.Charge.SeasonCardDeadLine <= 0) return;

            var currTime = DateMgr.Game.GetDayStartTime();
            // Same flow as the month card, using config 2 and the season card deadline.
            var days = GetCompensateDays(activity, 2, Math.Min(role.Charge.SeasonCardDeadLine, currTime));
            if (days <= 0) return;

            var config = activity.GetConfig(2);
            var bonuses = BonusInfos.Create();
            foreach (var t in config.GetBonusInfos())
            {
                bonuses.Add(t);
            }
            BuildExtraBonus(role, activity, config, bonuses);
            if (bonuses == null) return;
            while (days > 0)
            {
                days--;
                var sendTime = currTime - days * TimeUtils.OneDaySecond;
                MailComponentSystem.Post(Mail.Personal.Create(Mail_SCardTitle, Mail_SCardContent).SetAttach(bonuses.Export(), Name).SetSendTime(sendTime), role.Guid);
                LogToDB(role, activity, 2, true);
            }
        }

        private int GetCompensateDays(Activity activity, int type, long currTime)
        {
            var passTime = currTime - activity.BalanceTime;
            if (passTime <= 0) return 0;
            // Whole days only, so 2.5 days of difference yields 2.
            int days = (int)(passTime / TimeUtils.OneDaySecond);
            // When less than a day passed and the type was bonused, days becomes -1, which callers
            // reject with their days <= 0 check.
            if (activity.IsBonused(type))
            {
                days -= 1;                      //如果首次功能购买的0点正好是结算时间则不结算
            }
            return Math.Min(days, 30);          //最多给出30天
        }
        #endregion
    }
}
