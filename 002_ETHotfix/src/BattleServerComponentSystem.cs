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

		/// <summary>Starts a battle of the kind: its seed and the team it is fought with (the units of the team type).</summary>
		public static void AddBattle(this Player player, BattleType type, long seed, TeamType teamType, bool replace)
		{
			if (replace || !player.BattleStarts.ContainsKey(type))
			{
				player.Battles.Remove(type);
				player.BattleStarts[type] = new DData("seed", seed, "team", new DData("type", (int)teamType, "units", BattleHelper.BuildTeam(player.Role)));
			}
		}

		public static long GetBattleSeed(this Player player, BattleType type)
		{
			return player.BattleStarts.GetValueOrDefault(type)?.QueryLong("seed") ?? 0;
		}

		public static DData GetBattleTeam(this Player player, BattleType type)
		{
			return player.BattleStarts.GetValueOrDefault(type)?.QueryData("team");
		}

		public static void RemoveBattle(this Player player, BattleType type)
		{
			player.Battles.Remove(type);
			player.BattleStarts.Remove(type);
		}

		/// <summary>Ends the battle of the kind with an error: the key's, or the error answer given.</summary>
		public static DData CommonError(this Player player, BattleType type, string key)
		{
			return player.CommonError(type, ResponseUtil.CommonError(key));
		}

		public static DData CommonError(this Player player, BattleType type, DData error)
		{
			player.RemoveBattle(type);
			return error;
		}
	}
}
