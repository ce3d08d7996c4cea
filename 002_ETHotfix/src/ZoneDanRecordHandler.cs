/*
 * Battle log handler whose writes replace the nested record with RecordZoneDan's result before the
 * base store, and whose restore only deserializes entries.
 */
using ETModel;
using System.Collections.Generic;

namespace ETHotfix
{
	/// <summary>
	/// 域段位赛 作战日志处理者
	/// </summary>
	public class ZoneDanRecordHandler : ALogRecordHandler
	{
		public override string Type => "p11";

		public override ETTask<long> WriteAsync(string mailbox, DData data)
		{
			var key = ParamKey.GetParam(5);
			data.Set(key, BattleRecordSystem.RecordZoneDan(SingleComponent<BattleRecordComponent>.Instance, mailbox, data.QueryData(key)));
			return base.WriteAsync(mailbox, data);
		}

		public override async ETTask<DData> Restore(Dictionary<string, string> datas)
		{
			var res = new DData(datas.Count);
			foreach (var kvp in datas)
			{
				var data = DData.FromRedis(kvp.Value);
				res.Set(kvp.Key, data);
			}
			// The async method has no other await, so it completes synchronously.
			await ETTask.CompletedTask;
			return res;
		}
	}
}
