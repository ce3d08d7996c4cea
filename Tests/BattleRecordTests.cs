/*
 * Exercises the battle-record storage path on an in-process server. It covers the list rules of
 * BattleRecords and their saved form, the record component saving at unload and restoring at init,
 * and battle logs kept in memory and in Mongo. It also covers the mailbox handlers that move a
 * fight out of a log entry into the records. Each test starts the shared server in its constructor
 * and sends every call that touches server components through OnLoop. Mailbox gives each test a
 * mailbox name of its own, so entries written by other tests are never read back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ETHotfix;
using ETModel;
using MongoDB.Bson;
using Xunit;

namespace Tests
{
	public class BattleRecordTests
	{
		public BattleRecordTests()
		{
			TestServer.Start();
		}

		/// <summary>
		/// Hands the task factory to TestServer.Run and returns the result the task completes with.
		/// </summary>
		private static T OnLoop<T>(Func<ETTask<T>> action)
		{
			return TestServer.Run(action);
		}

		private static string Mailbox()
		{
			// Prefixing "t" to a freshly generated id gives a mailbox key that no earlier write
			// has used.
			return "t" + IdGenerater.GenerateId();
		}

		[Fact]
		public void RecordLists_KeepTheLatestOrTheLowestPower_AndComeBackFromTheirSavedForm()
		{
			BattleRecords fifo = new BattleRecords();
			// Four inserts into group 1 with a cap of 3 keep the three latest, so id1 drops and
			// id2, id3 and id4 remain in insertion order.
			for (int i = 1; i <= 4; i++)
			{
				fifo.Insert(1, "id" + i, "g" + i, 100 * i, i, 3);
			}
			Assert.Equal(new[] { "id2", "id3", "id4" }, fifo.Datas[1].Select(r => r.ID));

			BattleRecords byPower = new BattleRecords();
			// With the trailing flag set, the list keeps the lowest powers in ascending order.
			// After 500, 300 and 400 it is full at 3. 550 is refused because it is above every
			// kept power. 350 is accepted, and inserting it pushes out 500, leaving 300, 350, 400.
			foreach (int power in new[] { 500, 300, 400 })
			{
				byPower.Insert(2, "p" + power, "g", power, 0, 3, true);
			}
			Assert.False(byPower.CheckInsert(2, 550, 3));
			Assert.True(byPower.CheckInsert(2, 350, 3));
			byPower.Insert(2, "p350", "g", 350, 0, 3, true);
			Assert.Equal(new long[] { 300, 350, 400 }, byPower.Datas[2].Select(r => r.Power));

			Dictionary<int, string> removed = new Dictionary<int, string>();
			// Remove looks entries up by their guid and fills the dictionary with group to removed
			// record id, here group 1 to id3.
			fifo.Remove("g3", removed);
			Assert.Equal("id3", removed[1]);

			// The saved form comes back both as it is and through its JSON.
			DData saved = fifo.GetForSave();
			// Restore with 1 as its second argument is expected to bring back only id2 for group
			// 1. This holds both from the DData itself and from a copy parsed from its ToString
			// JSON.
			foreach (DData form in new[] { saved, new DData(saved.ToString()) })
			{
				BattleRecords back = new BattleRecords();
				back.Restore(form, 1);
				Assert.Equal(new[] { "id2" }, back.Datas[1].Select(r => r.ID));
			}
		}

		[Fact]
		public void Records_AreSavedAtTheStop_AndRestoredAtTheStart()
		{
			// Clearing the in-memory Records between Unload and Init means the record can only
			// come back from what Unload saved.
			BattleRecordComponent component = SingleComponent<BattleRecordComponent>.Instance;
			string id = OnLoop(async () =>
			{
				// The await only makes the lambda an ETTask. RecordLegionWar answers at once with
				// the new record's id.
				await ETTask.CompletedTask;
				return component.RecordLegionWar("996", new DData("won", true));
			});
			OnLoop(async () =>
			{
				await component.Unload();
				component.Records.Clear();
				await component.Init();
				return 0;
			});
			DData list = component.Get(BattleType.LegionWar).LoadRecords(0);
			Assert.Contains(list.QueryDataList("list"), r => r.QueryString("id") == id && r.QueryString("guid") == "996");
			byte[] replay = OnLoop(() => component.Get(BattleType.LegionWar).QueryAsync(0, id, false));
			Assert.True(DData.FromBytes(replay).QueryBoolean("won"));
		}

		[Fact]
		public void BattleLogs_InMemoryAndInMongo_KeepOrder_AndTheCleanupDropsWhatIsADayOld()
		{
			// ClearAll first, so the in-memory log store holds only what this test adds.
			BattleLogDataComponent logs = SingleComponent<BattleLogDataComponent>.Instance;
			OnLoop(async () =>
			{
				await ETTask.CompletedTask;
				logs.ClearAll();
				// Two Add calls on key "a" leave the first entry (n 1), while AddOrReplace on "b"
				// keeps the last one (n 4).
				logs.Add(new DData("n", 1), "a");
				logs.Add(new DData("n", 2), "a");
				logs.AddOrReplace(new DData("n", 3), "b");
				logs.AddOrReplace(new DData("n", 4), "b");
				// Add hands back the stored entry. Moving its Time back 86400 seconds, one day,
				// makes CleanupExpiredLogs remove it.
				logs.Add(new DData("n", 5), "old").Time = DateMgr.Game.Now - 86400;
				logs.CleanupExpiredLogs();
				return 0;
			});
			// GetLogs answers in the order of the keys asked for, with null where the key has no
			// log: "b" gives 4, "old" null, "a" 1.
			Assert.Equal(new int?[] { 4, null, 1 }, logs.GetLogs(new List<string> { "b", "old", "a" }).Select(l => (int?)l?.QueryInt("n")));
			logs.Remove("a");
			Assert.Null(logs.GetLog("a"));

			// AddLogAsync returns the index under which the log was stored in Mongo. The "stat"
			// field written here must not survive the save.
			string index = OnLoop(() => logs.AddLogAsync(new DData("n", 6, "stat", 1)));
			OnLoop(async () =>
			{
				// This row is written straight into the log collection and dated two days back, so
				// it is old enough for the async cleanup.
				await Mongo.Log.ReplaceAsync<BattleLogRecord>(r => r.Id == "expired", new BattleLogRecord { Id = "expired", CreateAt = DateTime.UtcNow.AddDays(-2), Log = new DData("n", 7).ToBytes() }, true);
				return 0;
			});
			// The async read also keeps the requested order, gives null for the unknown key, and
			// still finds the expired row because cleanup has not run yet.
			List<DData> found = OnLoop(() => logs.GetLogsAsync(new List<string> { "missing", index, "expired" }));
			Assert.Equal(new int?[] { null, 6, 7 }, found.Select(l => (int?)l?.QueryInt("n")));
			Assert.False(found[1].ContainsKey("stat"));
			// The check is only for at least one removal, since the shared collection can hold
			// other old rows too.
			Assert.True(OnLoop(() => logs.CleanupExpiredLogsAsync()) >= 1);
			Assert.Null(OnLoop(() => logs.GetLogAsync("expired")));
			Assert.True(OnLoop(() => logs.RemoveAsync(index)));
		}

		[Fact]
		public void CombatLogs_MoveTheirBattleIntoTheRecords_AndEachFamilyRestoresItsShape()
		{
			// A foe role 997 with account "foe", icon 5 and frame 6 is saved first, because the
			// handlers look that role up when rewriting entries.
			LogRecordComponent mailboxes = SingleComponent<LogRecordComponent>.Instance;
			OnLoop(async () =>
			{
				RoleDocument foe = new RoleDocument { Id = 997, Account = "foe", Data = BsonDocument.Parse("{ profile: { icon: 5, frame: 6 } }") };
				await Mongo.Role.ReplaceAsync<RoleDocument>(d => d.Id == 997, foe, true);
				return 0;
			});
			// Write stores the entry through the handler for a log type and returns the whole
			// mailbox read back through the same handler.
			DData Write(string type, string mailbox, DData entry) => OnLoop(async () =>
			{
				await mailboxes.Get(type).WriteAsync(mailbox, entry);
				return await mailboxes.Get(type).ReadAsync(mailbox);
			});
			string owner = Mailbox();

			// FromRedis, the name refreshed from p4, the battle in p(Count - 4) moved to the records.
			DData ladder = Write("p1", owner, new DData("p0", "old", "p1", 1, "p2", 2, "p3", new DData("fight", 1), "p4", "997", "p5", 5, "p6", 6)).Values.Cast<DData>().Single();
			// p0 was written as "old" and comes back as the account of the role named in p4.
			Assert.Equal("foe", ladder.QueryString("p0"));
			// After the write, p3 holds a record id in place of the fight, and that id opens the
			// fight in the Ladder records.
			string recordId = ladder.QueryString("p3");
			byte[] battle = OnLoop(() => SingleComponent<BattleRecordComponent>.Instance.Get(BattleType.Ladder).QueryAsync(0, recordId, false));
			Assert.Equal(1, DData.FromBytes(battle).QueryInt("fight"));

			// The icon and frame as well.
			DData rally = Write("p12", owner, new DData("p0", "x", "p1", 1, "p2", new DData("fight", 2), "p3", 3, "p4", "997")).Values.Cast<DData>().Single();
			// For this type, p0 takes the foe's name, p9 its icon and p10 its frame.
			Assert.Equal(("foe", 5, 6), (rally.QueryString("p0"), rally.QueryInt("p9"), rally.QueryInt("p10")));

			// FromRedis only, the battle in p5 moved to the records.
			DData peak = Write("p10", owner, new DData("p0", "x", "p4", "997", "p5", new DData("fight", 3))).Values.Cast<DData>().Single();
			// Here p0 keeps "x", and p5 now holds the id of a record listed under CastlePeak.
			Assert.Equal("x", peak.QueryString("p0"));
			Assert.NotNull(SingleComponent<BattleRecordComponent>.Instance.Get(BattleType.CastlePeak).LoadRecords(0).QueryDataList("list").Single(r => r.QueryString("id") == peak.QueryString("p5")));

			// The link fragments decoded: p3 for the common log, p2 for the tower.
			DData common = Write("p4", owner, new DData("p3", new DData("a", 1).ToRedisX())).Values.Cast<DData>().Single();
			// The ToRedisX string stored in p3 is read back as a DData again.
			Assert.Equal(1, common.QueryData("p3").QueryInt("a"));
			// For this type, p2 is decoded, while a plain string in p3 stays untouched.
			DData tower = Write("p2", owner, new DData("p2", new DData("b", 2).ToRedisX(), "p3", "kept")).Values.Cast<DData>().Single();
			Assert.Equal((2, "kept"), (tower.QueryData("p2").QueryInt("b"), tower.QueryString("p3")));

			// A draw log comes back as it was written.
			Assert.Equal(9, Write("p6", owner, new DData("p1", 9)).Values.Cast<DData>().Single().QueryInt("p1"));
		}

		[Fact]
		public void ZoneCup_JoinsBothSidesIntoOneRecord_AndThePurgeDropsOtherSeasons()
		{
			LogRecordComponent mailboxes = SingleComponent<LogRecordComponent>.Instance;
			// The season value is the start time of the cup match timer. The second write uses the
			// season before it.
			long season = SingleComponent<CupMatchComponent>.Instance.Timer.StartTime;
			string owner = Mailbox();
			DData read = OnLoop(async () =>
			{
				ALogRecordHandler cup = mailboxes.Get("p19");
				// The same-season entry carries both sides, in p10 and p11.
				await cup.WriteAsync(owner, new DData("p0", season, "p10", new DData("side", "l"), "p11", new DData("side", "r")));
				await cup.WriteAsync(owner, new DData("p0", season - 1, "p10", new DData("side", "alone")));
				return await cup.ReadAsync(owner);
			});
			// Only one entry is read back, so the entry from the earlier season is gone.
			DData entry = read.Values.Cast<DData>().Single();
			// The sides are taken out of the entry. p13 then holds the id of a ZoneCup record
			// whose replay joins them as lhs and rhs.
			Assert.False(entry.ContainsKey("p10"));
			byte[] both = OnLoop(() => SingleComponent<BattleRecordComponent>.Instance.Get(BattleType.ZoneCup).QueryAsync(0, entry.QueryString("p13"), false));
			Assert.Equal(("l", "r"), (DData.FromBytes(both).QueryData("lhs").QueryString("side"), DData.FromBytes(both).QueryData("rhs").QueryString("side")));
			// After the read, CleanupAsync answers false for this mailbox.
			Assert.False(OnLoop(() => mailboxes.Get("p19").CleanupAsync(owner)));
		}
	}
}
