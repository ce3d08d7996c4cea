using System.Collections.Generic;

namespace ETModel
{
	/// <summary>
	/// The game server's mail: the mails waiting for each role, by its guid.
	/// </summary>
	public class MailComponent : SingleComponent<MailComponent>
	{
		public Dictionary<long, List<DData>> Mails { get; set; }
	}
}
