namespace ETHotfix
{
	/// <summary>
	/// An admin logged in through the HTTP API.
	/// </summary>
	public class AdminUser
	{
		public string Account { get; set; }

		public string Token { get; set; }

		public string Ip { get; set; }
	}
}
