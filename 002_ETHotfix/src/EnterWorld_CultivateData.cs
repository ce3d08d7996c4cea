using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A role that enters has its attribute groups worked out, and its units their emblems' and equipment's.
	/// </summary>
	[AsyncEvent]
	public class EnterWorld_CultivateData : AAsyncEvent<AsyncEvent.EnterWorld>
	{
		protected override async ETTask Run(AsyncEvent.EnterWorld arg)
		{
			arg.Role.CultivateData.RefreshAll();
			foreach (UnitEns unit in arg.Role.UnitContainer.Values)
			{
				unit.RefreshEmblem();
				unit.RefreshEquip();
			}
			await ETTask.CompletedTask;
		}
	}
}
