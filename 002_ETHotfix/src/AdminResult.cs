using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The answers of the admin API: {"code": 0, ...} for success, else {"code": n, "msg": why}.
	/// </summary>
	public static class AdminResult
	{
		public const int ArgumentError = 4000;
		public const int LoginError = 4001;
		public const int NotLoggedIn = 4003;
		public const int UnknownApi = 4004;

		/// <summary>A missing or wrong argument.</summary>
		public static DData Argument => Error(ArgumentError, "Argument");

		public static DData Success()
		{
			return new DData("code", 0);
		}

		public static DData Error(int code, string msg = null)
		{
			return new DData("code", code, "msg", msg ?? $"error {code}");
		}
	}
}
