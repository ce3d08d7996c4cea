using System.Text.Json.Serialization;

namespace ETModel
{
	/// <summary>
	/// One server of the zone, as Config/StartConfig.json lists it.
	/// </summary>
	public class StartConfig
	{
		public int AppId { get; set; }

		public AppType AppType { get; set; }

		public int DistId { get; set; }

		/// <summary>host:port where the servers reach this one.</summary>
		public string InnerAddress { get; set; }

		/// <summary>host:port where the clients reach this one.</summary>
		public string OuterAddress { get; set; }

		/// <summary>The HTTP prefix this one listens on, e.g. http://127.0.0.1:8080/.</summary>
		public string HttpAddress { get; set; }

		/// <summary>Every server of the zone (not read from the entry).</summary>
		[JsonIgnore]
		public ManagerServerConfig ManagerServer { get; set; }
	}
}
