/*
 * Restores generic battle logs: each entry is built from its stored string, and a non-empty battle
 * value under GetParam(3) is expanded with DData.FromRedisX; writes use the base behavior.
 */
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
    /// <summary>
    /// 通用作战日志处理者
    /// <para>作战数据,其中数据格式(强者与弱者都有相同的数据格式,数组规整)</para>
    /// <para>"p3":"超链片段集合"</para>
    /// <para>目前通用作战日志处理者处理的是: 怪物攻城, 怪物攻城奖励, 个人/家族BOSS, 冒险团BOSS, 通天塔,竞技场, 声望战胜利</para>
    /// </summary>
    public class NormalRecordHandler : ALogRecordHandler
	{
        public override string Type => "p4";

		public override async ETTask<DData> Restore(Dictionary<string, string> datas)
		{
			var res = new DData(datas.Count);
			foreach (var kvp in datas)
			{
				// This uses the DData string constructor rather than DData.FromRedis.
				var data = new DData(kvp.Value);
				var battle = data.QueryString(ParamKey.GetParam(3), null);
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
