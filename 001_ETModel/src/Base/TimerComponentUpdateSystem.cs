/*
 * Each main-loop frame, forwards to TimerComponent.Update to complete due waits.
 */
namespace ETModel
{
	[ObjectSystem]
	public class TimerComponentUpdateSystem : UpdateSystem<TimerComponent>
	{
		public override void Update(TimerComponent self)
		{
			self.Update();
		}
	}
}
