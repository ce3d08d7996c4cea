/*
 * Pushes shared rush progress to players. Update walks the module's SyncDirties, broadcasts each
 * entry so that a reached role's matching Theme copies its ProgValue into ShareProgValue, then
 * clears the set so each entry is sent once. AddProgress changes only the current working entry.
 * GetProgress reads the entry for the theme's start time and gives 0 when none exists.
 */
using ETModel;


namespace ETHotfix
{
    public static class ThemeRushModuleSystem
    {
        public static void Update(this ThemeRushModule self)
        {
            foreach (ThemeRushData value in self.SyncDirties)
            {
                SingleComponent<PlayerComponent>.Instance.BroadcastAction(r => self.OnUpdate(r, value), "ThemeRushModule");
            }
            self.SyncDirties.Clear();
        }

        private static void OnUpdate(this ThemeRushModule self, Role role, ThemeRushData data)
        {
            Theme theme = role.GetTheme(data.ThemeId);
            if (theme != null)
            {
                theme.ShareProgValue = data.ProgValue;
            }
        }

        public static void AddProgress(this ThemeRushModule self, Theme theme, int prog)
        {
            ThemeRushData value = self.GetWorking(theme.ID);
            if (value != null)
            {
                value.ProgValue += prog;
            }
        }

        public static int GetProgress(this ThemeRushModule self, Theme theme)
        {
            ThemeRushData value = self.GetValue(theme.ID, theme.StartTime);
            return value?.ProgValue ?? 0;
        }
    }
}
