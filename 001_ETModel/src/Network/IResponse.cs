namespace ETModel
{
	/// <summary>
	/// An answer to a request: Error 0 and an empty Message when it went well.
	/// </summary>
	public interface IResponse
	{
		int Error { get; set; }

		string Message { get; set; }
	}
}
