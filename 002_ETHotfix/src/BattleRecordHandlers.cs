/*
 * Keeps battle records per battle kind in two places. The in-memory BattleRecords holds the
 * groups, and the Log database holds one serialized groups document per kind plus each record's
 * replay under its id. Insert updates memory, writes the new replay and deletes the replays of
 * records it pushed out. Restore loads the stored document back into memory, and Save merges only
 * the changed groups into it. Subclasses set only the kind and, for some, ByPower.
 */
using System.Collections.Generic;
using System.Linq;
using ETModel;
using MongoDB.Bson.Serialization.Attributes;

namespace ETHotfix
{
	/// <summary>
	/// The record lists of a battle kind, saved in the Log database by kind (its groups, each a
	/// list of records).
	/// </summary>
	public class BattleRecordList
	{
		[BsonId]
		public int Type { get; set; }
		public string Groups { get; set; }
	}

	/// <summary>A recorded battle's replay, under its record id.</summary>
	public class BattleRecordReplay
	{
		[BsonId]
		public string Id { get; set; }
		public byte[] Data { get; set; }
	}

	/// <summary>
	/// The records of one battle kind: each group keeps Capacity records, the latest (FIFO), or
	/// by power the lowest-power ones; a record's replay is kept while it is listed.
	/// </summary>
	public abstract class ABattleRecordHandler : IBattleRecordHandler
	{
		public abstract int Type { get; }

		protected virtual int Capacity => 10;

		protected virtual bool ByPower => false;

		/// <summary>
		/// Looked up again on every access, keyed by the kind's number as text.
		/// </summary>
		protected BattleRecords Records => SingleComponent<BattleRecordComponent>.Instance.GetRecords(Type.ToString(), true);

		public string Insert(string guid, int group, DData data, long power)
		{
			// With ByPower, a record that CheckInsert rejects for this group, power and capacity
			// gets no id and no replay.
			if (ByPower && !Records.CheckInsert(group, power, Capacity))
			{
				return null;
			}
			string id = RadixHelper.UID(IdGenerater.GenerateId());
			// Taking the group's ids before the insert lets the ids missing afterwards be found.
			// For example, with a full group a…j, inserting k drops a, so Except yields a and its
			// replay is deleted. A group without a list starts empty.
			List<string> before = Records.Datas.GetValueOrDefault(group)?.Select(r => r.ID).ToList() ?? new List<string>();
			Records.Insert(group, id, guid, power, DateMgr.Game.Now, Capacity, ByPower);
			// Not awaited, so the id is returned before the replay write finishes.
			Mongo.Log.ReplaceAsync<BattleRecordReplay>(r => r.Id == id, new BattleRecordReplay { Id = id, Data = data.ToBytes() }, true).Coroutine();
			foreach (string dropped in before.Except(Records.Datas[group].Select(r => r.ID)))
			{
				Mongo.Log.DeleteAsync<BattleRecordReplay>(r => r.Id == dropped).Coroutine();
			}
			return id;
		}

		public void Restore(MultiTask task)
		{
			task.Add(RestoreAsync());
		}

		private async ETTask RestoreAsync()
		{
			BattleRecordList list = await Mongo.Log.FindAsync<BattleRecordList>(l => l.Type == Type);
			// With no stored document, Restore is given null.
			Records.Restore(list == null ? null : new DData(list.Groups), Capacity);
		}

		public void Save(MultiTask task)
		{
			task.Add(SaveAsync());
		}

		/// <summary>
		/// Writes the changed groups over the saved ones.
		/// </summary>
		private async ETTask SaveAsync()
		{
			DData changed = Records.GetForSave();
			// Nothing changed: the database is not read or written.
			if (changed == null)
			{
				return;
			}
			BattleRecordList list = await Mongo.Log.FindAsync<BattleRecordList>(l => l.Type == Type);
			// The merge keeps stored groups that did not change. For example, with groups 1 and 2
			// stored and only 2 changed, group 1 stays as stored and group 2 is replaced.
			DData groups = list == null ? new DData() : new DData(list.Groups);
			foreach (KeyValuePair<string, object> group in changed)
			{
				groups.Set(group.Key, group.Value);
			}
			await Mongo.Log.ReplaceAsync<BattleRecordList>(l => l.Type == Type, new BattleRecordList { Type = Type, Groups = groups.ToString() }, true);
			// Cleared only after the write completes, so changes stay marked if the write throws.
			Records.Dirties.Clear();
		}

		public void Clear(MultiTask task)
		{
			// Memory is emptied at once; the document's deletion runs within the task.
			Records.Clear();
			task.Add(ClearAsync());
		}

		private async ETTask ClearAsync()
		{
			await Mongo.Log.DeleteAsync<BattleRecordList>(l => l.Type == Type);
		}

		public DData LoadRecords(int group)
		{
			// A group with no records answers an empty list rather than null.
			return new DData("type", Type, "group", group, "list", Records.ExportToClient(group) ?? new List<DData>());
		}

		/// <summary>The replay of a record; null when there is none.</summary>
		public async ETTask<byte[]> QueryAsync(long group, string id, bool power)
		{
			return (await Mongo.Log.FindAsync<BattleRecordReplay>(r => r.Id == id))?.Data;
		}
	}

	/// <summary>
	/// Normal, Tower, RaceTower and both TrialTower kinds keep records by power; the kinds below
	/// keep the latest ones.
	/// </summary>
	public class NormalBattleRecordHandler : ABattleRecordHandler
	{
		public override int Type => (int)BattleType.Normal;
		protected override bool ByPower => true;
	}

	public class TowerBattleRecordHandler : ABattleRecordHandler
	{
		public override int Type => (int)BattleType.Tower;
		protected override bool ByPower => true;
	}

	public class RaceTowerBattleRecordHandler : ABattleRecordHandler
	{
		public override int Type => (int)BattleType.RaceTower;
		protected override bool ByPower => true;
	}

	public class TrialTowerSingleBattleRecordHandler : ABattleRecordHandler
	{
		public override int Type => (int)BattleType.TrialTowerSingle;
		protected override bool ByPower => true;
	}

	public class TrialTowerAllBattleRecordHandler : ABattleRecordHandler
	{
		public override int Type => (int)BattleType.TrialTowerAll;
		protected override bool ByPower => true;
	}

	public class LadderBattleRecordHandler : ABattleRecordHandler
	{
		public override int Type => (int)BattleType.Ladder;
	}

	public class LegionBossBattleRecordHandler : ABattleRecordHandler
	{
		public override int Type => (int)BattleType.LegionBoss;
	}

	public class LegionWarBattleRecordHandler : ABattleRecordHandler
	{
		public override int Type => (int)BattleType.LegionWar;
	}

	public class CastlePeakBattleRecordHandler : ABattleRecordHandler
	{
		public override int Type => (int)BattleType.CastlePeak;
	}

	public class ZoneDanBattleRecordHandler : ABattleRecordHandler
	{
		public override int Type => (int)BattleType.ZoneDan;
	}

	public class CastleTrainCampBattleRecordHandler : ABattleRecordHandler
	{
		public override int Type => (int)BattleType.CastleTrainCamp;
	}

	public class GodRegionBattleRecordHandler : ABattleRecordHandler
	{
		public override int Type => (int)BattleType.GodRegion;
	}

	public class RallyMatchBattleRecordHandler : ABattleRecordHandler
	{
		public override int Type => (int)BattleType.RallyMatch;
	}

	public class GodFallBattleRecordHandler : ABattleRecordHandler
	{
		public override int Type => (int)BattleType.GodFall;
	}

	public class ZoneCupBattleRecordHandler : ABattleRecordHandler
	{
		public override int Type => (int)BattleType.ZoneCup;
	}
}
