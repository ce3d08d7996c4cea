using MongoDB.Bson;

namespace ETModel
{
	/// <summary>
	/// A mail posted to a role, as the Role database keeps it: Mail in the form Mail.Export gives.
	/// </summary>
	public class RoleMail
	{
		public ObjectId Id { get; set; }

		public long RoleGuid { get; set; }

		public BsonDocument Mail { get; set; }
	}
}
