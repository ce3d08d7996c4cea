/*
 * Battle log handler whose writes pass the nested record through RecordCastlePeak before the base
 * store, and whose restore only deserializes entries.
 */
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// 王城之巅 作战日志处理者
	/// </summary>
	public class CastlePeakRecordHandler : ALogRecordHandler
	{
		public override string Type => "p10";

		public override ETTask<long> WriteAsync(string mailbox, DData data)
		{
			var key = ParamKey.GetParam(5);
			data.Set(key, BattleRecordSystem.RecordCastlePeak(SingleComponent<BattleRecordComponent>.Instance, mailbox, data.QueryData(key)));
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
			// With no other await in the loop, this keeps the method async while it completes
			// synchronously.
			await ETTask.CompletedTask;
			return res;
		}
	}
}
