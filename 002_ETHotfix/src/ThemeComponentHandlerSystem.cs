/*
 * Hooks ThemeComponent into engine events: it reloads the component when it loads, and passes the
 * entering role to the theme singleton on each world entry.
 */
using ETModel;

namespace ETHotfix
{
    [ObjectSystem]
    public class ThemeComponentLoadSystem : LoadSystem<ThemeComponent>
    {
        public override void Load(ThemeComponent self)
        {
            self.Load(true);
        }
    }

    #region event

    [AsyncEvent]
    public class EnterWorld_Theme : AAsyncEvent<AsyncEvent.EnterWorld>
    {
        protected override async ETTask Run(AsyncEvent.EnterWorld arg)
        {
            // Completes synchronously; the await only fulfils the async signature.
            SingleComponent<ThemeComponent>.Instance.OnEnterWorld(arg.Role);
            await ETTask.CompletedTask;
        }
    }

    #endregion
}
