/*
 * Builds the handler table as soon as the dispatcher component awakes.
 */
namespace ETModel
{
	[ObjectSystem]
	public class MessageDispatcherComponentAwakeSystem : AwakeSystem<MessageDispatcherComponent>
	{
		public override void Awake(MessageDispatcherComponent self)
		{
			self.Load();
		}
	}
}
