namespace ETModel
{
	/// <summary>
	/// Reads the error of an answer as ResponseUtil and AdminResult write it: "code" 0 (or none)
	/// is success, else "msg" tells the error.
	/// </summary>
	public static class ErrType
	{
		public static bool IsSuccess(DData result)
		{
			return result != null && result.QueryInt("code", 0) == 0;
		}

		public static string GetErrorDesc(DData result)
		{
			return result == null ? "no answer" : result.QueryString("msg", $"error {result.QueryInt("code")}");
		}
	}
}
