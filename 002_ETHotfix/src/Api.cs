using System;
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The services of the other servers as a game server calls them.
	/// </summary>
	public static partial class Api
	{
		public static class Zone
		{
			/// <summary>
			/// Sends an inner command to the server whose IdGenerater made the id.
			/// </summary>
			public static ETTask<DData> SendDist(string id, int cmd, DData args)
			{
				AServerConfig server = App.Config.ManagerServer.Get(RadixHelper.AppId(id));
				if (server == null)
				{
					ETTask<DData> task = ETTask<DData>.Create(true);
					task.SetResult(ResponseUtil.CommonError("Data_Error"));
					return task;
				}
				return InnerCommand.Send(server.InnerIPPort, cmd, args);
			}

			/// <summary>
			/// Sends a message of a theme's run to the zone (the Cross server of StartConfig): the
			/// args name the run by its start time ("start"); the zone answers Activity_Expired when
			/// its run of the theme ("id") began at another time.
			/// </summary>
			public static ETTask<DData> SendZone(long startTime, int msg, DData args)
			{
				args.Set("start", startTime);
				return InnerCommand.Send(AppType.Cross, msg, args);
			}

			/// <summary>SendZone without waiting for the answer.</summary>
			public static void PostZone(long startTime, int msg, DData args)
			{
				SendZone(startTime, msg, args).Coroutine();
			}
		}

		/// <summary>
		/// The zone's rank lists, in RankList under their kind (`rankId`), theme and start: each place
		/// keeps its score and, to break ties, the time it was put in (earlier first); a score below
		/// 2^21 keeps its time exact.
		/// </summary>
		public static class Rank
		{
			/// <summary>A place's value: the score above 32 bits that hold the time since the list's start, reversed.</summary>
			private static double Value(int score, long start, long time)
			{
				return ((long)score << 32) + (uint.MaxValue - (time - start));
			}

			/// <summary>Drops the list of that start, without waiting.</summary>
			public static void Drop(int rankId, int id, long time)
			{
				RankList.DropAsync(rankId, id, time).Coroutine();
			}

			/// <summary>Puts the role in the list of the start with the score at the time, unless it has a higher score there.</summary>
			public static async ETTask TryInsertAsync(int rankId, int id, string guid, int score, long start, long time)
			{
				double? kept = await RankList.QueryScoreAsync(rankId, id, start, guid);
				if (kept == null || ((long)kept.Value >> 32) <= score)
				{
					await RankList.SetAsync(rankId, id, start, guid, Value(score, start, time));
				}
			}

			/// <summary>
			/// Puts the role in a list kept outside the themes (id 0) with the score at the time,
			/// whatever it had there: its callers keep the role's best themselves and may lower it.
			/// </summary>
			public static ETTask TryInsertAsync(int rankId, long guid, int score, long start, long time)
			{
				return RankList.SetAsync(rankId, 0, start, guid.ToString(), Value(score, start, time));
			}

			/// <summary>The role's place in the list of the start from 1; 0 when it has none.</summary>
			public static ETTask<int> QueryIndexAsync(int rankId, int id, long guid, long start)
			{
				return RankList.QueryIndexAsync(rankId, id, start, guid.ToString());
			}

			/// <summary>The places from rank `from` on of the list of the date, with their scores.</summary>
			public static async ETTask<List<RankRecord>> QueryMembersAsync(int rankId, int id, int from, int count, long date)
			{
				List<RankRecord> records = await RankList.QueryMembersAsync(rankId, id, from, count, date);
				records.ForEach(r => r.Score >>= 32);
				return records;
			}

			/// <summary>
			/// Settles the list of the start at its node time: its first count places (0: all) are
			/// kept as they stand in the list of the node, which later changes of the list going on
			/// leave alone.
			/// </summary>
			public static ETTask BalanceRankAsync(int rankId, int id, long start, long node, int count)
			{
				return RankList.CopyAsync(rankId, id, start, node, count);
			}
		}

		/// <summary>How roles look (FigureComponent).</summary>
		public static class Figure
		{
			public static async ETTask<string> GetNameAsync(string guid)
			{
				return (await SingleComponent<FigureComponent>.Instance.LoadAsync(guid)).QueryString("name");
			}

			public static async ETTask<int> GetIconAsync(string guid)
			{
				return (await SingleComponent<FigureComponent>.Instance.LoadAsync(guid)).QueryInt("icon");
			}

			public static async ETTask<int> GetFrameAsync(string guid)
			{
				return (await SingleComponent<FigureComponent>.Instance.LoadAsync(guid)).QueryInt("frame");
			}

			/// <summary>
			/// Fills each item with the figure of its role, under the figure keys: "n" the name,
			/// "ic" the icon, "hf" the head frame (FigureComponent keeps no title, power or dist, so
			/// "tl", "pvp" and "dist" are absent).
			/// </summary>
			public static async ETTask ResolveAsync<T>(List<T> items, Func<T, string> guid, Action<T, DData> fill)
			{
				foreach (T item in items)
				{
					DData figure = await SingleComponent<FigureComponent>.Instance.LoadAsync(guid(item));
					fill(item, new DData("n", figure.QueryString("name"), "ic", figure.QueryInt("icon"), "hf", figure.QueryInt("frame")));
				}
			}
		}
	}
}
