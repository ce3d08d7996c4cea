/*
 * On world entry, refreshes hero resonance on the role and holy resonance on its player, only once
 * the player has resonance unlocked.
 */
using ETModel;
using MongoDB.Bson;


namespace ETHotfix
{
    [AsyncEvent]
    public class EnterWorld_ResonanceInfo : AAsyncEvent<AsyncEvent.EnterWorld>
    {
        protected override async ETTask Run(AsyncEvent.EnterWorld arg)
        {
            if (arg.Role.Player.IsUnlockResonance())
            {
                arg.Role.ResonanceInfo.RefreshHeroResonance(true);
                arg.Role.Player.ResonanceInfo.RefreshHolyResonance(true);
            }
            // Completes at once; both refreshes above run synchronously.
            await ETTask.CompletedTask;
        }
    }
}
