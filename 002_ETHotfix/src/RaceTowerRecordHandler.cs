/*
 * Restores trial battle logs by parsing each stored string and expanding the GetParam(3) battle
 * value with DData.FromRedisX when it is non-empty.
 */
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// 种族试炼 作战日志处理者
	/// <para>数据格式: "p3":"超链片段集合"</para>
	/// </summary>
	public class RaceTowerRecordHandler : ALogRecordHandler
	{
		public override string Type => "p3";

		public override async ETTask<DData> Restore(Dictionary<string, string> datas)
		{
			var res = new DData(datas.Count);
			foreach (var kvp in datas)
			{
				var data = new DData(kvp.Value);
				var battle = data.QueryString(ParamKey.GetParam(3), null);
				// A missing key yields the null default, so such entries keep their fields
				// unchanged.
				if (!string.IsNullOrEmpty(battle))
				{
					data.Set(ParamKey.GetParam(3), DData.FromRedisX(battle));
				}
				res.Set(kvp.Key, data);
			}
			await ETTask.CompletedTask;
			return res;
		}
	}
}
