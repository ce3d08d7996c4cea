using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The game server's keys for clients the login sent here: each is good once, for one
	/// account, for a minute.
	/// </summary>
	public class LoginKeyComponent : SingleComponent<LoginKeyComponent>
	{
		private const int KeySeconds = 60;

		private readonly Dictionary<long, (string account, string channel, int expire)> m_Keys = new Dictionary<long, (string, string, int)>();

		/// <summary>
		/// A key for the account, remembering the channel its client named.
		/// </summary>
		public long Add(string account, string channel)
		{
			long key = RandomNumberGenerator.GetInt32(1, int.MaxValue) * (long)int.MaxValue + RandomNumberGenerator.GetInt32(int.MaxValue);
			m_Keys[key] = (account, channel, DateMgr.Game.Now + KeySeconds);
			return key;
		}

		/// <summary>
		/// Whether the key was given for the account and is still good; it is used up either way.
		/// </summary>
		public bool Take(long key, string account, out GameChannel channel)
		{
			bool good = m_Keys.Remove(key, out (string account, string channel, int expire) entry) && entry.account == account && entry.expire >= DateMgr.Game.Now;
			Enum.TryParse(entry.channel, true, out channel);
			return good;
		}
	}

	[ObjectSystem]
	public class LoginKeyComponentAwakeSystem : AwakeSystem<LoginKeyComponent>
	{
		public override void Awake(LoginKeyComponent self)
		{
			InnerCommand.Register(LoginServerComponent.L2G_LOGIN_KEY, args =>
			{
				ETTask<DData> task = ETTask<DData>.Create(true);
				task.SetResult(new DData("key", self.Add(args.QueryString("account"), args.QueryString("channel"))));
				return task;
			});
		}
	}
}
