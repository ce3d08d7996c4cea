namespace ETHotfix
{
    /// <summary>
    /// 祈愿抽奖 作战日志处理者
    /// </summary>
    public class WishDrawRecordHandler : ALogRecordHandler
	{
        /// <summary>
        /// Draw log "p7"; base behaviour only.
        /// </summary>
        public override string Type => "p7";
	}
}
