/*
 * Log record handler for type "p14" that keeps all base behavior.
 */
namespace ETHotfix
{
	public class CastleTrainCampDrawLowRecordHandler : ALogRecordHandler
	{
		public override string Type => "p14";
	}
}
