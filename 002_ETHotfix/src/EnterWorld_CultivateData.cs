using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A role that enters has its attribute groups worked out.
	/// </summary>
	[AsyncEvent]
	public class EnterWorld_CultivateData : AAsyncEvent<AsyncEvent.EnterWorld>
	{
		protected override async ETTask Run(AsyncEvent.EnterWorld arg)
		{
			arg.Role.CultivateData.RefreshAll();
			await ETTask.CompletedTask;
		}
	}
}
