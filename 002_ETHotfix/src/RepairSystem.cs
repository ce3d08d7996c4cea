using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A role that enters gets the one-time repairs it has not had yet (each step once, by its key
	/// in SerProfile).
	/// </summary>
	[AsyncEvent]
	public class EnterWorld_Repair : AAsyncEvent<AsyncEvent.EnterWorld>
	{
		protected override async ETTask Run(AsyncEvent.EnterWorld arg)
		{
			RepairJalleRo.Execute(arg.Role);
			RepairRenmeDor.Execute(arg.Role);
			RepairDorneTra.Execute(arg.Role);
			await ETTask.CompletedTask;
		}
	}
}
