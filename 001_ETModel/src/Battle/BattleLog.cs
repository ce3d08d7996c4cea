using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;

namespace ETModel
{
	/// <summary>
	/// A battle log kept a day in the Log database (its log and other data in DData bytes).
	/// </summary>
	public class BattleLogRecord
	{
		[BsonId]
		public string Id { get; set; }
		public int Time { get; set; }
		public DateTime CreateAt { get; set; }
		public byte[] Log { get; set; }
		public byte[] Other { get; set; }
	}

	/// <summary>
	/// The game server's battle logs: those of this run in memory (Data), the others in Mongo.
	/// </summary>
	public class BattleLogDataComponent : SingleComponent<BattleLogDataComponent>
	{
		public BattleLogData Data { get; set; }

		public BattleLogDataContainer Container => Data?.Container;
	}

	/// <summary>Gameplay data of the server itself, apart from any role.</summary>
	public static class GameplayDomain
	{
		public static ETTask<T> Create<T>() where T : DDomain, new()
		{
			ETTask<T> task = ETTask<T>.Create(true);
			task.SetResult(new T());
			return task;
		}
	}

	public class BattleLogData : DDomain
	{
		public BattleLogDataContainer Container { get; }

		public BattleLogData() : base(new DData())
		{
			Container = new BattleLogDataContainer(this, new DData());
		}
	}

	public class BattleLogDataContainer : DContainer
	{
		public override string DataKey => "logs";

		public BattleLogDataContainer(DDomain domain, DData db) : base(domain, db) { }

		protected override IRoleObject Create(string uid, DData data)
		{
			return new BattleLogDataEntity(Domain, data, uid);
		}

		public IEnumerable<BattleLogDataEntity> Values => Items.Cast<BattleLogDataEntity>();
	}

	/// <summary>A battle log of this run: its index, when it came ("time") and the log.</summary>
	public class BattleLogDataEntity : IRoleObject
	{
		public override string DataKey => Index;

		public string Index { get; }

		public int Time
		{
			get { return GetInt("time", 0); }
			set { SetInt("time", value); }
		}

		public DData Log
		{
			get { return GetData("log"); }
			set { SetData("log", value); }
		}

		public BattleLogDataEntity(DDomain domain, DData db, string index) : base(domain, db, false, false)
		{
			Index = index;
		}
	}

	/// <summary>
	/// The battle records of every kind: the handlers by BattleType, the lists by kind.
	/// </summary>
	public class BattleRecordComponent : SingleComponent<BattleRecordComponent>
	{
		public Dictionary<int, IBattleRecordHandler> Handlers { get; } = new Dictionary<int, IBattleRecordHandler>();
		public Dictionary<string, BattleRecords> Records { get; } = new Dictionary<string, BattleRecords>();
	}

	public interface IBattleRecordHandler
	{
		string Insert(string guid, int group, DData data, long power);
		void Restore(MultiTask task);
		void Save(MultiTask task);
		void Clear(MultiTask task);
		DData LoadRecords(int group);
		ETTask<byte[]> QueryAsync(long group, string id, bool power);
	}

	/// <summary>The record lists of a kind, by group, and the groups changed since the last save.</summary>
	public class BattleRecords
	{
		public Dictionary<int, List<BattleRecord>> Datas { get; } = new Dictionary<int, List<BattleRecord>>();
		public HashSet<int> Dirties { get; } = new HashSet<int>();
	}

	/// <summary>A recorded battle: its id (its replay's), the role, when and with what power.</summary>
	public class BattleRecord
	{
		public string ID { get; private set; }
		public string Guid { get; private set; }
		public long Time { get; private set; }
		public long Power { get; private set; }
		public DData Client { get; set; }

		public static BattleRecord Create(string id, string guid, long time, long power)
		{
			return new BattleRecord { ID = id, Guid = guid, Time = time, Power = power };
		}

		public static BattleRecord Restore(DData data)
		{
			return Create(data.QueryString("id"), data.QueryString("guid"), data.QueryLong("time"), data.QueryLong("power"));
		}

		public DData Export()
		{
			return new DData("id", ID, "guid", Guid, "time", Time, "power", Power);
		}
	}

	/// <summary>The groups of the level records: a chapter's level, a race's level.</summary>
	public static class BattleRecordGroup
	{
		public static int GetNormal(int chapter, int level)
		{
			return chapter * 1000 + level;
		}

		public static int GetRaceTower(int race, int level)
		{
			return race * 1000 + level;
		}
	}

	/// <summary>Tasks run together: Run waits for all that were added.</summary>
	public class MultiTask : IDisposable
	{
		private readonly List<ETTask> m_Tasks = new List<ETTask>();

		public static MultiTask Create()
		{
			return new MultiTask();
		}

		public void Add(ETTask task)
		{
			m_Tasks.Add(task);
		}

		public async ETTask Run()
		{
			foreach (ETTask task in m_Tasks)
			{
				await task;
			}
		}

		public void Dispose()
		{
			m_Tasks.Clear();
		}
	}

	/// <summary>The field keys of the combat-log entries: "p0", "p1", ...</summary>
	public static class ParamKey
	{
		public static string GetParam(int n)
		{
			return "p" + n;
		}
	}
}
