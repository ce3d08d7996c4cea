using MongoDB.Bson;

namespace ETModel
{
	/// <summary>
	/// A role as the Role database keeps it: the records live in Data under their DataKey.
	/// </summary>
	public class RoleDocument
	{
		public long Id { get; set; }

		public string Account { get; set; }

		public BsonDocument Data { get; set; }
	}
}
