using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	public static class MailComponentSystem
	{
		public static void Awake(MailComponent self)
		{
			self.Mails = new Dictionary<long, List<DData>>();
			Log.Info("mail ready");
		}

		/// <summary>Delivers a mail to the role of the guid.</summary>
		public static void Post(Mail mail, long guid)
		{
			MailComponent self = SingleComponent<MailComponent>.Instance;
			if (!self.Mails.TryGetValue(guid, out List<DData> mails))
			{
				self.Mails.Add(guid, mails = new List<DData>());
			}
			mails.Add(mail.Export());
			Log.Info($"mail to role {guid}: {mail.Title} {mail.Content}, {mail.Attach.Count} rewards from {mail.From}");
		}
	}
}
