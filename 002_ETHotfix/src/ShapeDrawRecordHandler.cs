namespace ETHotfix
{
	/// <summary>
	/// 神器抽奖 作战日志处理者
	/// </summary>
	public class ShapeDrawRecordHandler : ALogRecordHandler
	{
		/// <summary>
		/// Draw log "p23"; base behaviour only.
		/// </summary>
		public override string Type => "p23";
	}
}
