namespace ETHotfix
{
	/// <summary>
	/// 域群赛 作战日志处理者
	/// </summary>
	public class ZoneCupLegionRecordHandler : ALogRecordHandler
	{
		/// <summary>
		/// Log type "p20"; base behaviour only.
		/// </summary>
		public override string Type => "p20";
	}
}
