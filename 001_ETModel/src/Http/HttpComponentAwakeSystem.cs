/*
 * Builds the HttpComponent's route table as soon as the component awakes.
 */
namespace ETModel
{
	[ObjectSystem]
	public class HttpComponentAwakeSystem : AwakeSystem<HttpComponent>
	{
		public override void Awake(HttpComponent self)
		{
			self.Load();
		}
	}
}
