/*
 * Battle log handler: writes hand the nested record to BattleRecordSystem before the base store,
 * and restores refresh each entry's player name.
 */
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// 神界陨落 作战日志处理者
	/// </summary>
	public class AreaGodFallRecordHandler : ALogRecordHandler
	{
		public override string Type => "p22";

		public override ETTask<long> WriteAsync(string mailbox, DData data)
		{
			var key = ParamKey.GetParam(5);
			// The processed result overwrites the same key.
			data.Set(key, BattleRecordSystem.RecordAreaGodFall(SingleComponent<BattleRecordComponent>.Instance, mailbox, data.QueryData(key)));
			return base.WriteAsync(mailbox, data);
		}

		public override async ETTask<DData> Restore(Dictionary<string, string> datas)
		{
			var res = new DData(datas.Count);
			foreach (var kvp in datas)
			{
				var data = DData.FromRedis(kvp.Value);
				var guid = data.QueryString(ParamKey.GetParam(4), null);
				// Lookups run one after another, one per entry; an empty or null name keeps
				// whatever name was stored.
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
