namespace ETModel
{
	/// <summary>
	/// Fixed-point constants.
	/// </summary>
	public static class FP
	{
		public static readonly Fix64 Hundred = 100;
	}
}
