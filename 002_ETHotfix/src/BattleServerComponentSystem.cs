using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	[ObjectSystem]
	public class BattleServerComponentAwakeSystem : AwakeSystem<BattleServerComponent>
	{
		public override void Awake(BattleServerComponent self)
		{
			self.Awake();
		}
	}

	/// <summary>
	/// The queue drains on each turn of the main loop, the benchmark's as well.
	/// </summary>
	[ObjectSystem]
	public class BattleServerComponentUpdateSystem : UpdateSystem<BattleServerComponent>
	{
		public override void Update(BattleServerComponent self)
		{
			self.Update();
		}
	}

	[ObjectSystem]
	public class BattleServerTestUpdateSystem : UpdateSystem<BattleServerTestComponent>
	{
		public override void Update(BattleServerTestComponent self)
		{
			self.Update();
		}
	}

	/// <summary>
	/// A reload first runs every queued battle.
	/// </summary>
	[ObjectSystem]
	public class BattleServerComponentLoadSystem : LoadSystem<BattleServerComponent>
	{
		public override void Load(BattleServerComponent self)
		{
			self.RefreshTask(0, true);
		}
	}

	/// <summary>
	/// The game server keeps a lazy check's result (7009) as the player's battle of its kind.
	/// </summary>
	public static class BattleResultSystem
	{
		public static ETTask<DData> OnBattleResult(DData args)
		{
			if (SingleComponent<PlayerComponent>.Instance.Players.TryGetValue(args.QueryString("account"), out Player player))
			{
				player.Battles[(BattleType)args.QueryInt("type")] = args.QueryData("response");
			}
			return ResponseUtil.SuccessTask();
		}

		public static DData GetBattleDb(this Player player, BattleType type)
		{
			return player.Battles.GetValueOrDefault(type);
		}
	}
}
