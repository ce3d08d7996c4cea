using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A role that enters gets the zones' aliases (message 522).
	/// </summary>
	[AsyncEvent]
	public class EnterWorld_DistAlias : AAsyncEvent<AsyncEvent.EnterWorld>
	{
		protected override async ETTask Run(AsyncEvent.EnterWorld arg)
		{
			SingleComponent<DistAliasComponent>.Instance?.LoadDistAlias(arg.Role);
			await ETTask.CompletedTask;
		}
	}
}
