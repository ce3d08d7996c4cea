namespace ETHotfix
{
    /// <summary>
    /// 点数寻宝 作战日志处理者
    /// </summary>
    public class WishDraw2RecordHandler : ALogRecordHandler
	{
        /// <summary>
        /// Draw log "p8"; base behaviour only.
        /// </summary>
        public override string Type => "p8";
	}
}
