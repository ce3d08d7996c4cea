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

	/// <summary>
	/// Quality order. A two-digit quality is a step of its first digit: 52 is Gold step 2, above
	/// Gold (5) and 51, below 53.
	/// </summary>
	public static class QualityHelper
	{
		private static int Rank(int quality)
		{
			return quality >= 10 ? quality : quality * 10;
		}

		public static bool IsQualityGreaterOrEqual(this int quality, int other)
		{
			return Rank(quality) >= Rank(other);
		}

		public static bool IsQualityGreaterOrEqual(this int quality, Quality other)
		{
			return quality.IsQualityGreaterOrEqual((int)other);
		}

		public static bool IsQualityGreater(this int quality, int other)
		{
			return Rank(quality) > Rank(other);
		}

		public static bool IsQualitySmaller(this int quality, int other)
		{
			return Rank(quality) < Rank(other);
		}

		public static bool IsQualitySmallerOrEqual(this int quality, int other)
		{
			return Rank(quality) <= Rank(other);
		}
	}
}
