/*
 * Hooks MailComponent's awake event and forwards it to MailComponentSystem.Awake.
 */
using ETModel;

namespace ETHotfix
{
    [ObjectSystem]
    public class MailComponentAwakeSystem : AwakeSystem<MailComponent> 
    {
        public override void Awake(MailComponent self)
        {
            MailComponentSystem.Awake(self);
        }
    }
}
