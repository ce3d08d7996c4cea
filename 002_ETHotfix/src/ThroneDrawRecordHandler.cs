namespace ETHotfix
{
	/// <summary>
	/// 王座抽奖 作战日志处理者
	/// </summary>
	public class ThroneDrawRecordHandler : ALogRecordHandler
	{
		/// <summary>
		/// Draw log "p24"; base behaviour only.
		/// </summary>
		public override string Type => "p24";
	}
}
