/*
 * Battle log handler: writes run the nested record through RecordCastleTrainCamp before the base
 * store, and restores refresh each entry's player name.
 */
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// 王城培养 作战日志处理者
	/// </summary>
	public class CastleTrainCampRecordHandler : ALogRecordHandler
	{
		public override string Type => "p13";

		public override ETTask<long> WriteAsync(string mailbox, DData data)
		{
			var key = ParamKey.GetParam(5);
			// The processed result overwrites the same key before the base write.
			data.Set(key, BattleRecordSystem.RecordCastleTrainCamp(SingleComponent<BattleRecordComponent>.Instance, mailbox, data.QueryData(key)));
			return base.WriteAsync(mailbox, data);
		}

		public override async ETTask<DData> Restore(Dictionary<string, string> datas)
		{
			var res = new DData(datas.Count);
			foreach (var kvp in datas)
			{
				var data = DData.FromRedis(kvp.Value);
				var guid = data.QueryString(ParamKey.GetParam(4), null);
				// Names are fetched one entry at a time; an empty result leaves the stored name.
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
