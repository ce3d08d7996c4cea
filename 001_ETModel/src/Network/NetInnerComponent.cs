using System.Collections.Generic;
using System.Net;

namespace ETModel
{
	/// <summary>
	/// The servers' network, on the inner address of StartConfig; keeps one session a server.
	/// </summary>
	public class NetInnerComponent : NetworkComponent
	{
		public static NetInnerComponent Instance { get; private set; }

		private readonly Dictionary<IPEndPoint, Session> m_Servers = new Dictionary<IPEndPoint, Session>();

		public NetInnerComponent()
		{
			Instance = this;
		}

		public Session Get(IPEndPoint address)
		{
			if (!m_Servers.TryGetValue(address, out Session session) || session.IsDisposed)
			{
				m_Servers[address] = session = Create(address);
			}
			return session;
		}
	}
}
