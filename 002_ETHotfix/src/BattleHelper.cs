using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// Battles: the game server sends a role's battle to the battle server to be checked (inner
	/// command 7008; a lazy check answers later with 7009), and the battle server runs a field to
	/// its end on a worker thread.
	/// </summary>
	public static class BattleHelper
	{
		public const int G2B_BATTLE_CHECK = 7008;
		public const int B2G_BATTLE_RESULT = 7009;
		public const int G2G_QUERY_BATTLE_LOG = 7034;

		/// <summary>Wall-clock ms a battle may take before it counts as timed out.</summary>
		public const long TimeOutMs = 10000;

		/// <summary>
		/// The battle server's inner command 7008: a check is answered when it has run; a lazy
		/// one at once, and its result posted to the game server later (7009).
		/// </summary>
		public static async ETTask<DData> OnBattleCheck(DData args)
		{
			BattleServerComponent server = SingleComponent<BattleServerComponent>.Instance;
			if ((BattleCheckKind)args.QueryInt("checkKind") != BattleCheckKind.Lazy)
			{
				return await server.EnqueueTask(args);
			}
			server.Enqueue(args);
			return ResponseUtil.Success;
		}

		/// <summary>
		/// Runs the field at the level to its end (or its time-out) on a worker thread, then on the
		/// main loop hands it to onEnd; false when it failed.
		/// </summary>
		public static ETTask<bool> RunBattle(BaseBattleField battleField, int lv, Action<BaseBattleField> onEnd)
		{
			ETTask<bool> task = ETTask<bool>.Create(true);
			Task.Run(() =>
			{
				bool isSucc = true;
				try
				{
					Stopwatch watch = Stopwatch.StartNew();
					battleField.Start(lv);
					while (battleField.State == BattleState.Running)
					{
						battleField.Update();
						if (watch.ElapsedMilliseconds > TimeOutMs)
						{
							battleField.BattleInfo.IsTimeOut = true;
							break;
						}
					}
				}
				catch (Exception e)
				{
					Log.Error($"battle {battleField.BattleType} {battleField.BattleId}: {e}");
					battleField.IsDisposed = true;
					isSucc = false;
				}
				ThreadSynchronizationContext.Instance.Post(() =>
				{
					try
					{
						onEnd(battleField);
					}
					catch (Exception e)
					{
						Log.Error(e);
						isSucc = false;
					}
					SingleEntity<BattleMgr>.Instance?.RemoveBattle(battleField.BattleId);
					task.SetResult(isSucc);
				});
			});
			return task;
		}

		/// <summary>
		/// The role's units as a battle team: each unit's class and the Hp, Atk and Def its sources
		/// add (its own groups, and the role's Hero* attributes; a defence is named Defend or Def).
		/// </summary>
		public static List<DData> BuildTeam(Role role)
		{
			List<DData> team = new List<DData>();
			foreach (UnitEns unit in role.UnitContainer.Values)
			{
				DData data = new DData("IID", unit.IID, "UnitId", unit.ClassId);
				foreach ((string key, string attr) in new[] { ("Hp", "Hp"), ("Atk", "Atk"), ("Def", "Defend"), ("Def", "Def") })
				{
					Fix64 value = unit.BattleData.Attrs.Groups.Values.Aggregate(Fix64.New(0), (sum, g) => sum + g.Get(attr));
					value = role.CultivateData.Groups.Groups.Values.Aggregate(value, (sum, g) => sum + g.Get($"{UnitType.Hero}{attr}"));
					data.SetInt(key, data.QueryInt(key) + value.int_value);
				}
				team.Add(data);
			}
			return team;
		}

		/// <summary>
		/// Has the battle server check a battle of the role (args: "seed", "chapter", "lv", and
		/// "checkKind"; never a benchmark run); answers the check's log, or an error.
		/// </summary>
		public static async ETTask<DData> QueryBattle(BattleType type, Player player, DData args)
		{
			args.Remove("TestKey");
			args.SetInt("type", (int)type);
			args.SetString("account", player.Account);
			args.SetInt("dist", App.DistId);
			args.Set("team", BuildTeam(player.Role));
			DData log = await InnerCommand.Send(AppType.Battle, G2B_BATTLE_CHECK, args);
			if (log.ContainsKey("iswin"))
			{
				await Keep(player, type, args, log);
			}
			return log;
		}

		/// <summary>
		/// Keeps a checked battle: its log a day (BattleLogData), a won level battle in the
		/// records of its kind (by the team's power: what its units add), and an entry in the
		/// role's "p4" combat-log mailbox (p0 the time, p1 the kind, p2 the level group, p3 the
		/// result, the log index and the team's power as link fragments).
		/// </summary>
		private static async ETTask Keep(Player player, BattleType type, DData args, DData log)
		{
			string index = await SingleComponent<BattleLogDataComponent>.Instance.AddLogAsync(log);
			int chapter = args.QueryInt("chapter");
			int lv = args.QueryInt("lv");
			long power = args.QueryDataList("team").Sum(u => (long)u.QueryInt("Hp") + u.QueryInt("Atk") + u.QueryInt("Def"));
			BattleRecordComponent records = SingleComponent<BattleRecordComponent>.Instance;
			bool isWin = log.QueryBoolean("iswin");
			if (isWin)
			{
				switch (type)
				{
					case BattleType.Normal:
						records.RecordNormal(player, chapter, lv, log, power);
						break;
					case BattleType.Tower:
						records.RecordTower(player, lv, log, power);
						break;
					case BattleType.RaceTower:
						records.RecordRaceTower(player, args.QueryInt("race"), lv, log, power);
						break;
					case BattleType.TrialTowerSingle:
					case BattleType.TrialTowerAll:
						records.RecordTrialTower(player, lv, log, power, type);
						break;
				}
			}
			DData fragments = new DData("iswin", isWin, "log", index, "power", power);
			DData entry = new DData(ParamKey.GetParam(0), DateMgr.Game.Now, ParamKey.GetParam(1), (int)type, ParamKey.GetParam(2), BattleRecordGroup.GetNormal(chapter, lv), ParamKey.GetParam(3), fragments.ToRedisX());
			await SingleComponent<LogRecordComponent>.Instance.Get("p4").WriteAsync(player.Guid, entry);
		}

		/// <summary>
		/// A battle the client skips: the battle server checks it at once, its log becomes the
		/// battle's result (GetBattleDb) and its outcome is set in response; answers the error, or null.
		/// </summary>
		public static async ETTask<DData> StartJumpBattle(BattleType type, Player player, DData args, DData response)
		{
			DData log = await QueryBattle(type, player, args);
			if (!ErrType.IsSuccess(log))
			{
				return log;
			}
			player.Battles[type] = log;
			response.Set("iswin", log.QueryBoolean("iswin"));
			return null;
		}

		/// <summary>
		/// The check of an automatic (idle) battle, which the queue puts behind the others.
		/// </summary>
		public static ETTask<DData> QueryBattleAuto(BattleType type, Player player, DData args)
		{
			args.SetBoolean("isHook", true);
			return QueryBattle(type, player, args);
		}
	}

	/// <summary>A battle waiting in the battle server's queue.</summary>
	public class BattleServerTask
	{
		public DData Data { get; }
		public int BattleType { get; }
		public int Priority { get; set; }
		public long No { get; }
		public long EnqueueTime { get; } = DateMgr.Game.GetMillisecond();

		public BattleServerTask(DData data, int battleType, int priority, long no)
		{
			Data = data;
			BattleType = battleType;
			Priority = priority;
			No = no;
		}
	}

	/// <summary>
	/// The battles of one kind: queued, done and their times, this hour and today.
	/// </summary>
	public class BattleServerData
	{
		private readonly BattleType m_Type;
		private int m_Hour;
		private int m_HourCount;
		private float m_HourTime;
		private float m_HourMax;
		private int m_DayCount;
		private float m_DayTime;
		private float m_DayMax;

		public int Waiting { get; private set; }

		public BattleServerData(BattleType type, int hour)
		{
			m_Type = type;
			m_Hour = hour;
		}

		public void Add()
		{
			Waiting++;
		}

		public void Remove()
		{
			Waiting--;
		}

		public void RefreshTime(float seconds)
		{
			m_HourCount++;
			m_HourTime += seconds;
			m_HourMax = Math.Max(m_HourMax, seconds);
			m_DayCount++;
			m_DayTime += seconds;
			m_DayMax = Math.Max(m_DayMax, seconds);
		}

		/// <summary>
		/// The line of the hour that ended (empty when none ran), and a new hour begins.
		/// </summary>
		public string RefreshHour(int hour)
		{
			string line = m_HourCount == 0 ? string.Empty : $"[{m_Type}] {m_HourCount} in hour {m_Hour}, {m_HourTime / m_HourCount:0.###} s each, at most {m_HourMax:0.###} s, {Waiting} waiting";
			m_Hour = hour;
			m_HourCount = 0;
			m_HourTime = 0;
			m_HourMax = 0;
			return line;
		}

		/// <summary>
		/// The day's line (empty when none ran); the automatic one at the day's end starts a new day.
		/// </summary>
		public string Print(bool isAuto)
		{
			string line = m_DayCount == 0 ? string.Empty : $"[{m_Type}] {m_DayCount} today, {m_DayTime / m_DayCount:0.###} s each, at most {m_DayMax:0.###} s";
			if (isAuto)
			{
				m_DayCount = 0;
				m_DayTime = 0;
				m_DayMax = 0;
			}
			return line;
		}
	}
}
