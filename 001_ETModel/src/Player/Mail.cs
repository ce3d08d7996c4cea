using System.Collections.Generic;

namespace ETModel
{
	/// <summary>
	/// A mail to a role: its title, text, attached rewards, where they come from and when it was
	/// sent. MailComponentSystem.Post delivers it.
	/// </summary>
	public class Mail
	{
		public static class Personal
		{
			public static Mail Create(string title, string content)
			{
				return new Mail { Title = title, Content = content, SendTime = DateMgr.Game.Now };
			}
		}

		public string Title { get; private set; }

		public string Content { get; private set; }

		public List<BonusInfo> Attach { get; private set; } = new List<BonusInfo>();

		public string From { get; private set; }

		public long SendTime { get; private set; }

		public Mail SetAttach(List<BonusInfo> attach, string from)
		{
			Attach = attach;
			From = from;
			return this;
		}

		public Mail SetSendTime(long time)
		{
			SendTime = time;
			return this;
		}

		/// <summary>The mail as the role's mail list keeps it; each reward {"ID", "Num"} under "items".</summary>
		public DData Export()
		{
			return new DData("title", Title, "content", Content, "from", From, "time", SendTime,
				"items", Attach.ConvertAll(info => new DData("ID", info.ClassId, "Num", info.Amount)));
		}
	}
}
