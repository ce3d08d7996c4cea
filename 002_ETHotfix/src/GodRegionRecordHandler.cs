/*
 * Battle log handler whose writes swap the nested record for RecordGodRegion's result before the
 * base store, and whose restore just deserializes each entry.
 */
using ETModel;
using System.Collections.Generic;

namespace ETHotfix
{
	/// <summary>
	/// 神界(神域)作战日志处理者
	/// </summary>
	public class GodRegionRecordHandler : ALogRecordHandler
	{
		public override string Type => "p16";

		public override ETTask<long> WriteAsync(string mailbox, DData data)
		{
			var key = ParamKey.GetParam(5);
			data.Set(key, BattleRecordSystem.RecordGodRegion(SingleComponent<BattleRecordComponent>.Instance, mailbox, data.QueryData(key)));
			return base.WriteAsync(mailbox, data);
		}

		public override async ETTask<DData> Restore(Dictionary<string, string> datas)
		{
			var res = new DData(datas.Count);
			foreach (var kvp in datas)
			{
				res.Set(kvp.Key, DData.FromRedis(kvp.Value));
			}
			// This is the only await, so the async method finishes synchronously after the loop.
			await ETTask.CompletedTask;
			return res;
		}
	}
}
