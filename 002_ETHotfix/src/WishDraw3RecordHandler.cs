namespace ETHotfix
{
    /// <summary>
    /// 定向奇遇 作战日志处理者
    /// </summary>
    public class WishDraw3RecordHandler : ALogRecordHandler
	{
        /// <summary>
        /// Draw log "p9"; base behaviour only.
        /// </summary>
        public override string Type => "p9";
	}
}
