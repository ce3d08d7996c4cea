using System.Collections.Generic;

namespace ETModel
{
	/// <summary>
	/// The accounts and IP addresses that Config/WhiteList.json lets in during maintenance
	/// (White*) or keeps out (Black*).
	/// </summary>
	public class WhiteListComponent : SingleComponent<WhiteListComponent>
	{
		public HashSet<string> WhiteUsers { get; set; } = new HashSet<string>();

		public HashSet<string> WhiteIPs { get; set; } = new HashSet<string>();

		public HashSet<string> BlackUsers { get; set; } = new HashSet<string>();

		public HashSet<string> BlackIPs { get; set; } = new HashSet<string>();
	}
}
