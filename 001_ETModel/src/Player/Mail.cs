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
			/// <summary>A mail whose content is a text key with its arguments (see Localize).</summary>
			public static Mail Create(string title, string content, params object[] args)
			{
				return new Mail { Title = title, Content = Localize(content, args), SendTime = DateMgr.Game.Now };
			}
		}

		/// <summary>
		/// A text for the client to show: the server has no text table, so it is the key with the
		/// arguments appended ("key|arg1|arg2"), which the client formats.
		/// </summary>
		public static string Localize(string key, params object[] args)
		{
			return args == null || args.Length == 0 ? key : key + "|" + string.Join("|", args);
		}

		public string Title { get; private set; }

		public string Content { get; private set; }

		public List<BonusInfo> Attach { get; private set; } = new List<BonusInfo>();

		public string From { get; private set; }

		public long SendTime { get; private set; }

		/// <summary>The kind of mail (0 a game mail, 1 a notice from the operators).</summary>
		public int Type { get; private set; }

		public Mail SetType(int type)
		{
			Type = type;
			return this;
		}

		public Mail SetAttach(List<BonusInfo> attach, string from)
		{
			Attach = attach;
			From = from;
			return this;
		}

		/// <summary>With merge, the amounts of one item are added up into one reward.</summary>
		public Mail SetAttach(List<BonusInfo> attach, string from, bool merge)
		{
			if (merge)
			{
				BonusInfos infos = BonusInfos.Create();
				infos.Add(attach);
				attach = infos.Export();
			}
			return SetAttach(attach, from);
		}

		public Mail SetAttach(BonusInfo[] attach, string from, bool merge)
		{
			return SetAttach(new List<BonusInfo>(attach), from, merge);
		}

		public Mail SetAttach(BonusInfo attach, string from, bool merge)
		{
			return SetAttach(new List<BonusInfo> { attach }, from, merge);
		}

		public Mail SetSendTime(long time)
		{
			SendTime = time;
			return this;
		}

		/// <summary>The mail as the role's mail list keeps it; each reward {"ID", "Num"} under "items".</summary>
		public DData Export()
		{
			return new DData("title", Title, "content", Content, "from", From, "time", SendTime, "type", Type,
				"items", Attach.ConvertAll(info => new DData("ID", info.ClassId, "Num", info.Amount)));
		}
	}
}
