/*
 * Restores all-trial battle logs, parsing each stored string and expanding a non-empty GetParam(2)
 * battle value with DData.FromRedisX; writes stay with the base.
 */
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// 所有试炼作战日志处理者
	/// </summary>
	public class TrialTowerAllHandler : ALogRecordHandler
	{
		public override string Type => "p18";

		public override async ETTask<DData> Restore(Dictionary<string, string> datas)
		{
			var res = new DData(datas.Count);
			foreach (var kvp in datas)
			{
				var data = new DData(kvp.Value);
				var battle = data.QueryString(ParamKey.GetParam(2), null);
				if (!string.IsNullOrEmpty(battle))
				{
					data.Set(ParamKey.GetParam(2), DData.FromRedisX(battle));
				}
				// Keys of the input map are kept as the result keys.
				res.Set(kvp.Key, data);
			}
			await ETTask.CompletedTask;
			return res;
		}
	}
}
