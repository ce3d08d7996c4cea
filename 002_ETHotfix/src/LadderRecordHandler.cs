/*
 * Battle log handler: writes route one nested record through RecordLadder, and restores refresh
 * each entry's player name from Api.Figure.
 */
using ETModel;
using System.Collections.Generic;

namespace ETHotfix
{
    /// <summary>
    /// 天梯作战日志处理者
    /// </summary>
    public class LadderRecordHandler : ALogRecordHandler
	{
        public override string Type => "p1";

		public override ETTask<long> WriteAsync(string mailbox, DData data)
		{
			// The key depends on the entry count: with 10 entries it is GetParam(6), so adding or
			// removing fields shifts which key is processed.
			var key = ParamKey.GetParam(data.Count - 4);
			data.Set(key, BattleRecordSystem.RecordLadder(SingleComponent<BattleRecordComponent>.Instance, mailbox, data.QueryData(key)));
			return base.WriteAsync(mailbox, data);
		}

		public override async ETTask<DData> Restore(Dictionary<string, string> datas)
		{
			var res = new DData(datas.Count);
			foreach (var kvp in datas)
			{
				var data = DData.FromRedis(kvp.Value);
				var guid = data.QueryString(ParamKey.GetParam(4),null);
				// An empty name keeps the stored one.
				var nickname = await Api.Figure.GetNameAsync(guid);
				if (!string.IsNullOrEmpty(nickname))
				{
					data.Set(ParamKey.GetParam(0), nickname);
				}
				res.Set(kvp.Key, data);
			}
			await ETTask.CompletedTask;
			return res;
		}
	}
}
