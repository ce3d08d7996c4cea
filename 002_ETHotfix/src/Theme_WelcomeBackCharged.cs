/*
 * Welcome-back charge theme. Charge events (id 10002) add the charged amount to the role's theme
 * progress while the theme is in its startup state, and each day step settles expired bonuses.
 */
using System;
using ETModel;


namespace ETHotfix
{
    public class Theme_WelcomeBackCharged : Theme_Expired
    {
        protected override void OnInitialized()
        {
            Game.EventSystem.Register<Role, int>(10002, RoleRecordCharged);
        }

        protected override void OnDispose()
        {
            Game.EventSystem.UnRegister(10002, new Action<Role, int>(RoleRecordCharged));
        }

        protected override void OnStep(Role role, Theme theme)
        {
            // Each step mails the remaining rewards with expired set to true.
            DoExpiredBonus(role, theme, true);
        }

        private void RoleRecordCharged(Role role, int amount)
        {
            Theme theme = role.GetTheme(ID);
            if (theme != null && (theme as ThemeWelcomeBackBase).IsInStartupState())
            {
                theme.AddProgressValue(amount);
            }
        }
    }
}
