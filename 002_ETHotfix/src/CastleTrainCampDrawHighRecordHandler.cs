/*
 * Log record handler for type "p15" that keeps all base behavior.
 */
namespace ETHotfix
{
	public class CastleTrainCampDrawHighRecordHandler : ALogRecordHandler
	{
		public override string Type => "p15";
	}
}
