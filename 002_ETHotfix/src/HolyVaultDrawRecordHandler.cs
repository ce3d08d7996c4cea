/*
 * Log record handler for type "p21" that keeps all base behavior.
 */
namespace ETHotfix
{
	/// <summary>
	/// 神域秘宝
	/// </summary>
	public class HolyVaultDrawRecordHandler : ALogRecordHandler
	{
		public override string Type => "p21";
	}
}
