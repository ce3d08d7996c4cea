using System.Collections.Generic;
using System.Linq;
using StackExchange.Redis;

namespace ETModel
{
	/// <summary>
	/// The entries of one kind of combat log, one mailbox an owner, kept in Redis (the address is
	/// "Address" of Config/Redis.json): hash "mb:{kind}:{mailbox}" with each entry under its number
	/// (counted by "mb:{kind}:{mailbox}:no").
	/// </summary>
	public class Mailbox
	{
		private static readonly object s_Lock = new object();
		private static ConnectionMultiplexer s_Redis;

		private readonly string m_Kind;

		public Mailbox(string kind)
		{
			m_Kind = kind;
		}

		internal static IDatabase Db
		{
			get
			{
				lock (s_Lock)
				{
					s_Redis ??= ConnectionMultiplexer.Connect(ConfigComponent.ReadSetting("Redis").QueryString("Address"));
				}
				return s_Redis.GetDatabase();
			}
		}

		private string Key(string mailbox)
		{
			return $"mb:{m_Kind}:{mailbox}";
		}

		/// <summary>
		/// Adds an entry; answers its number.
		/// </summary>
		public async ETTask<long> WriteAsync(string mailbox, string value)
		{
			long no = await Db.StringIncrementAsync(Key(mailbox) + ":no");
			await Db.HashSetAsync(Key(mailbox), no.ToString(), value);
			return no;
		}

		/// <summary>
		/// The entries from a number on, by number.
		/// </summary>
		public async ETTask<MailboxRange> ReadRangeAsync(string mailbox, long start)
		{
			HashEntry[] entries = await Db.HashGetAllAsync(Key(mailbox));
			return new MailboxRange
			{
				Datas = entries.Where(e => long.Parse(e.Name) >= start).OrderBy(e => long.Parse(e.Name)).ToDictionary(e => (string)e.Name, e => (string)e.Value),
			};
		}

		public async ETTask DeleteMultiAsync(string mailbox, List<string> keys)
		{
			await Db.HashDeleteAsync(Key(mailbox), keys.Select(k => (RedisValue)k).ToArray());
		}
	}

	public class MailboxRange
	{
		public Dictionary<string, string> Datas { get; set; }
	}
}
