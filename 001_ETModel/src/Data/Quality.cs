namespace ETModel
{
	public enum Quality
	{
		Invalid = -1,
		Green = 0,
		Blue = 1,
		Purple = 2,
		Orange = 3,
		Red = 4,
		Gold = 5,
	}

	public static class QualityHelper
	{
		public static bool IsQualityGreaterOrEqual(this int quality, Quality other)
		{
			return quality >= (int)other;
		}
	}
}
