/*
 * Battle log handler: writes pass one nested record through RecordRallyMatch, and restores enrich
 * each entry with the player's current name, icon and frame.
 */
using ETModel;
using System.Collections.Generic;

namespace ETHotfix
{
	/// <summary>
	/// 神殿对抗 作战日志处理者
	/// </summary>
	public class RallyMatchRecordHandler : ALogRecordHandler
	{
		public override string Type => "p12";

		public override ETTask<long> WriteAsync(string mailbox, DData data)
		{
			// The key sits three below the entry count: 12 entries give GetParam(9).
			var key = ParamKey.GetParam(data.Count - 3);
			data.Set(key, BattleRecordSystem.RecordRallyMatch(SingleComponent<BattleRecordComponent>.Instance, mailbox, data.QueryData(key)));
			return base.WriteAsync(mailbox, data);
		}

		public override async ETTask<DData> Restore(Dictionary<string, string> datas)
		{
			var res = new DData(datas.Count);
			foreach (var kvp in datas)
			{
				var data = DData.FromRedis(kvp.Value);
				var guid = data.QueryString(ParamKey.GetParam(4), null);
				var name = await Api.Figure.GetNameAsync(guid);
				if (!string.IsNullOrEmpty(name))
				{
					data.Set(ParamKey.GetParam(0), name);
				}
				// Icon and frame are stored even when empty, unlike the name; three sequential
				// awaits run per entry.
				var icon = await Api.Figure.GetIconAsync(guid);
				data.Set(ParamKey.GetParam(9), icon);
				var frame = await Api.Figure.GetFrameAsync(guid);
				data.Set(ParamKey.GetParam(10), frame);
				res.Set(kvp.Key, data);
			}
			await ETTask.CompletedTask;
			return res;
		}
	}
}
