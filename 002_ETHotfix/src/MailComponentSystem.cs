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
	}
}
