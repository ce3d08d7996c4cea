/*
 * Battle log handler that merges two side entries into one RecordZoneCup record on write, and on
 * cleanup deletes mailbox entries from a different cup match run.
 */
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// 域群赛 作战日志处理者
	/// </summary>
	public class ZoneCupRecordHandler : ALogRecordHandler
	{
		public override string Type => "p19";

		public override ETTask<long> WriteAsync(string mailbox, DData data)
		{
			// ***由于评判对抗战报时不知道是左边还是右边, 这里做个2合1处理***
			var keyA = ParamKey.GetParam(10);
			var keyB = ParamKey.GetParam(11);
			// Both sides must exist; they are wrapped as lhs and rhs, removed, and replaced by one
			// GetParam(13) result. With only one side, the data is written unchanged.
			if (data.ContainsKey(keyA) && data.ContainsKey(keyB))
			{
				var ex = new DData("lhs", data.Query(keyA), "rhs", data.Query(keyB));
				data.Remove(keyA);
				data.Remove(keyB);
				data.Set(ParamKey.GetParam(13), BattleRecordSystem.RecordZoneCup(SingleComponent<BattleRecordComponent>.Instance, mailbox, ex));
			}
			return base.WriteAsync(mailbox, data);
		}

		public override async ETTask<bool> CleanupAsync(string mailbox)
		{
			var res = await MB.ReadRangeAsync(mailbox, 0L);
			if (res.Datas != null && res.Datas.Count > 0)
			{
				var version = SingleComponent<CupMatchComponent>.Instance.Timer.StartTime;
				var data = await Restore(res.Datas);
				List<string> keys = null;
				foreach (var key in data.Keys)
				{
					var dt = data.QueryData(key);
					if (dt != null)
					{
						// An entry whose "p0" differs from the current start time, or lacks it
						// (read as 0), is deleted; null entries are kept. The method returns true
						// only when something was deleted.
						if (dt.QueryLong("p0", 0L) != version)
						{
							if (keys == null)
							{
								keys = new List<string>();
							}
							keys.Add(key);
						}
					}
				}
				if (keys != null)
				{
					await MB.DeleteMultiAsync(mailbox, keys);
					return true;
				}
			}
			return false;
		}
	}
}
