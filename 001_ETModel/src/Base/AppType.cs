using System;

namespace ETModel
{
	/// <summary>
	/// The server roles; one process runs one or several of them. [Config] flags are tested
	/// against these bits.
	/// </summary>
	[Flags]
	public enum AppType
	{
		None = 0,
		Login = 1,
		Monitor = 1 << 1,
		DistServer = 1 << 2,
		Charge = 1 << 3,
		Center = 1 << 4,
		Account = 1 << 5,
		Region = 1 << 6,
		Proxy = 1 << 7,
		GameServer = 1 << 8,
		Mongo = 1 << 9,
		Battle = 1 << 30,
		Cross = 1 << 31,

		/// <summary>The roles that play the game and so read its tables.</summary>
		Server = GameServer | Battle | Cross,

		/// <summary>The roles the monitor manages beside the game servers.</summary>
		ManagerAll = Monitor | Login | DistServer | Charge | Center | Account | Region | Proxy | Mongo,

		All = -1,
	}
}
