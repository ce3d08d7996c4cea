namespace ETModel
{
	/// <summary>
	/// Fixed-point constants.
	/// </summary>
	public static class FP
	{
		public static readonly Fix64 Hundred = 100;

		/// <summary>A fraction as a percent: 0.25 is "25%".</summary>
		public static string ToPercent(this Fix64 value)
		{
			return $"{value * 100}%";
		}

		/// <summary>The value with up to so many decimals, or with exactly so many when fixed.</summary>
		public static string Format(this Fix64 value, int digits, bool fixedDigits)
		{
			return value.dbl_value.ToString((fixedDigits ? "0." + new string('0', digits) : "0." + new string('#', digits)), System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
