/*
 * Loads the config tables as soon as a ConfigComponent wakes.
 */
namespace ETModel
{
	[ObjectSystem]
	public class ConfigComponentAwakeSystem : AwakeSystem<ConfigComponent>
	{
		public override void Awake(ConfigComponent self)
		{
			self.Load();
		}
	}
}
