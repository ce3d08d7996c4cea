using System.Collections.Generic;
using System.Linq;
using StackExchange.Redis;

namespace ETModel
{
	/// <summary>A place in a rank list: its rank from 1, the role and its score.</summary>
	public class RankRecord
	{
		public int Rank { get; set; }

		public long Guid { get; set; }

		public long Score { get; set; }
	}

	/// <summary>
	/// The rank lists, kept in Redis (Config/Redis.json): sorted set "rank:{rankId}:{id}:{date}" of
	/// the list kind, the theme and the date the list began, each role under its guid with its best
	/// score.
	/// </summary>
	public static class RankList
	{
		private static string Key(int rankId, int id, long date) => $"rank:{rankId}:{id}:{date}";

		/// <summary>Keeps the score when it beats the role's score in the list.</summary>
		public static async ETTask TryInsertAsync(int rankId, int id, long date, long guid, long score)
		{
			await Mailbox.Db.SortedSetAddAsync(Key(rankId, id, date), guid, score, SortedSetWhen.GreaterThan);
		}

		/// <summary>The places from rank `from` on, best first.</summary>
		public static async ETTask<List<RankRecord>> QueryMembersAsync(int rankId, int id, int from, int count, long date)
		{
			SortedSetEntry[] entries = await Mailbox.Db.SortedSetRangeByRankWithScoresAsync(Key(rankId, id, date), from - 1, from + count - 2, Order.Descending);
			return entries.Select((e, i) => new RankRecord { Rank = from + i, Guid = (long)e.Element, Score = (long)e.Score }).ToList();
		}

		/// <summary>Puts the member in the list with the score, whatever it had.</summary>
		public static async ETTask SetAsync(int rankId, int id, long date, string member, double score)
		{
			await Mailbox.Db.SortedSetAddAsync(Key(rankId, id, date), member, score);
		}

		/// <summary>The member's score in the list; null when it is not there.</summary>
		public static async ETTask<double?> QueryScoreAsync(int rankId, int id, long date, string member)
		{
			return await Mailbox.Db.SortedSetScoreAsync(Key(rankId, id, date), member);
		}

		/// <summary>The member's rank from 1, best first; 0 when it is not in the list.</summary>
		public static async ETTask<int> QueryIndexAsync(int rankId, int id, long date, string member)
		{
			long? index = await Mailbox.Db.SortedSetRankAsync(Key(rankId, id, date), member, Order.Descending);
			return index.HasValue ? (int)index.Value + 1 : 0;
		}

		/// <summary>Copies the first count places (0: all) of the list of a date to the list of another.</summary>
		public static async ETTask CopyAsync(int rankId, int id, long date, long toDate, int count)
		{
			SortedSetEntry[] entries = await Mailbox.Db.SortedSetRangeByRankWithScoresAsync(Key(rankId, id, date), 0, count - 1, Order.Descending);
			if (entries.Length > 0)
			{
				await Mailbox.Db.SortedSetAddAsync(Key(rankId, id, toDate), entries);
			}
		}

		public static async ETTask DropAsync(int rankId, int id, long date)
		{
			await Mailbox.Db.KeyDeleteAsync(Key(rankId, id, date));
		}
	}
}
