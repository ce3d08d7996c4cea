/*
 * Mails a one-time charge rebate. The amount the role has really charged beyond activity 55's
 * progress value selects the highest reward tier reached, and only that one tier's bonuses are
 * mailed.
 */
using ETModel;

namespace ETHotfix
{
    /// <summary>
    /// Run-once repairs for this group. Keys live in one profile key space with those of the other
    /// repair classes, so they must stay unique across them.
    /// </summary>
    public static class RepairJalleRo
    {
        public const int KeyExample = 0;
        public const int TotalCharge = 1;
        public static void Execute(Role self)
        {
            RepairTotalCharge(self, TotalCharge);
        }
        public static void RepairExample(Role self, int key)
        {
            self.SerProfile.TrySetFixed(key);
        }
        public static void RepairTotalCharge(Role self, int key)
        {
            if (!self.SerProfile.TrySetFixed(key)) return;
            var activityCharge = self.GetActivity<ActivityYMCharge>(55);
            if (activityCharge == null) return;
            if (activityCharge.IsExpired()) return;

            long charge = self.Charge.RealCharged - activityCharge.ProgValue;
            if (charge <= 0L)
            {
                return;
            }
            // Tiers are read in GetConfigs order, and the loop stops at the first Cond above
            // charge, so it depends on Cond values rising. Example: with Conds 100, 300 and 600, a
            // charge of 400 picks the 300 tier; a charge of 50 picks none and no mail is sent.
            ActivityConfig target = null;
            foreach (var item in activityCharge.GetConfigs())
            {
                ActivityConfig cfg = item.Value;
                if (charge < cfg.Cond)
                {
                    break;
                }
                target = cfg;
            }
            if (target != null)
            {
                Mail mail = Mail.Personal.Create("单日累冲返利", "这是您本次的累冲返利", null)
                    .SetAttach(target.GetBonusInfos(), activityCharge.GetConfig().Name, false);
                MailComponentSystem.Post(mail, self.Guid);
            }
        }
    }
}
