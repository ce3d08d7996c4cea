namespace ETHotfix
{
	/// <summary>
	/// 遗神抽奖 作战日志处理者
	/// </summary>
	public class RemnantDrawRecordHandler : ALogRecordHandler
	{
		/// <summary>
		/// Draw log "p6"; base behaviour only.
		/// </summary>
		public override string Type => "p6";
	}
}
