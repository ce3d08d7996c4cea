using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The resonance's slot table ("p21"): slot i of a ResonanceType under its key.
	/// </summary>
	public static class ResonanceInfoExtension
	{
		public static string GetSlotKey(int type, int i)
		{
			return $"{type}_{i}";
		}
	}
}
