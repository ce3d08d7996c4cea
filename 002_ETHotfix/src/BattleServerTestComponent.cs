/*
 * Subclasses the battle queue component unchanged and registers an Awake system that runs the base
 * setup on creation.
 */
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// 战斗测试用的组件
	/// </summary>
	public class BattleServerTestComponent : BattleServerComponent
	{
		
	}



    [ObjectSystem]
	public class BattleServerTestAwakeSystem : AwakeSystem<BattleServerTestComponent>
	{
		public override void Awake(BattleServerTestComponent self)
		{
			self.Awake();
		}
	}
}
