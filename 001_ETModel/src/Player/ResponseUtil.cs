namespace ETModel
{
	/// <summary>
	/// The answers of role commands: {"code": 0} for success; an error is {"code": 1, "msg":
	/// its text key, "args": its arguments}. Each call makes a new DData.
	/// </summary>
	public static class ResponseUtil
	{
		public static DData Success => new DData("code", 0);

		public static ETTask<DData> SuccessTask()
		{
			ETTask<DData> task = ETTask<DData>.Create(true);
			task.SetResult(Success);
			return task;
		}

		public static DData CommonError()
		{
			return CommonError("Data_Error");
		}

		public static DData CommonError(string key, params string[] args)
		{
			return new DData("code", 1, "msg", key, "args", args);
		}
	}
}
