/*
 * Restores tower battle logs: each stored string becomes a DData, and a non-empty GetParam(2)
 * value is expanded with DData.FromRedisX.
 */
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
    /// <summary>
    /// 通天塔作战日志处理者
    /// <para>数据格式: "p2":"超链片段集合"</para>
    /// </summary>
    public class TowerRecordHandler : ALogRecordHandler
	{
        public override string Type => "p2";

		public override async ETTask<DData> Restore(Dictionary<string, string> datas)
		{
			var res = new DData(datas.Count);
			foreach (var kvp in datas)
			{
				// Entries without that value pass through with their fields as parsed.
				var data = new DData(kvp.Value);
				var battle = data.QueryString(ParamKey.GetParam(2), null);
				if (!string.IsNullOrEmpty(battle))
				{
					data.Set(ParamKey.GetParam(2), DData.FromRedisX(battle));
				}
				res.Set(kvp.Key, data);
			}
			await ETTask.CompletedTask;
			return res;
		}
	}
}
