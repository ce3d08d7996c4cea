using MongoDB.Bson;
using ETModel;

namespace ETHotfix
{
	public static class MailComponentSystem
	{
		public static void Awake(MailComponent self)
		{
			Log.Info("mail ready");
		}

		/// <summary>Delivers a mail to the role of the guid: it is kept in the Role database.</summary>
		public static void Post(Mail mail, long guid)
		{
			RoleMail kept = new RoleMail { Id = ObjectId.GenerateNewId(), RoleGuid = guid, Mail = BsonDocument.Parse(mail.Export().ToString()) };
			Mongo.Role.ReplaceAsync<RoleMail>(m => m.Id == kept.Id, kept, true).Coroutine();
			Log.Info($"mail to role {guid}: {mail.Title} {mail.Content}, {mail.Attach.Count} rewards from {mail.From}");
		}
	}
}
