using System.IO;
using MongoDB.Driver;

namespace ETModel
{
	/// <summary>
	/// The project's MongoDB databases; behind them the stand-in for the server, in memory until
	/// it is opened on its data folder.
	/// </summary>
	public static class Mongo
	{
		private static readonly MemoryMongoServer s_Server = new MemoryMongoServer();

		/// <summary>
		/// Loads the databases kept in folder (a relative one is taken from the folder that holds
		/// Config/) and keeps them there from now on.
		/// </summary>
		public static void Open(string folder)
		{
			s_Server.Open(Path.Combine(Path.GetDirectoryName(App.ConfigDir), folder));
		}

		/// <summary>
		/// The battle logs and records, and the payment orders.
		/// </summary>
		public static MongoDatabase Log { get; } = new MongoDatabase(s_Server, "Log");

		/// <summary>
		/// The operators' data, such as the dist aliases.
		/// </summary>
		public static MongoDatabase Admin { get; } = new MongoDatabase(s_Server, "Admin");

		/// <summary>
		/// The saved roles and the mails posted to them.
		/// </summary>
		public static MongoDatabase Role { get; } = new MongoDatabase(s_Server, "Role");

		/// <summary>
		/// The driver's builder of filters on documents of type T.
		/// </summary>
		public static FilterDefinitionBuilder<T> Filter<T>()
		{
			return Builders<T>.Filter;
		}
	}
}
