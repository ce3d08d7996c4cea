/*
 * Accepts TCP clients on a background task and moves each to the main loop, where Add wraps it in
 * a child Session kept by instance id; Create connects outward the same way. Sessions leave the
 * table through Remove, and disposing the component stops the listener and disposes every kept
 * session.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace ETModel
{
	/// <summary>
	/// Listens on an address and keeps the sessions it accepted or connected.
	/// </summary>
	public abstract class NetworkComponent : Component
	{
		private TcpListener m_Listener;
		private readonly Dictionary<long, Session> m_Sessions = new Dictionary<long, Session>();

		public void Listen(IPEndPoint address)
		{
			m_Listener = new TcpListener(address);
			m_Listener.Start();
			Log.Info($"{GetType().Name} listens on {address}");
			Task.Run(AcceptLoop);
		}

		private async Task AcceptLoop()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = await m_Listener.AcceptTcpClientAsync();
				}
				catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
				{
					// Stopping the listener makes the pending accept throw, which ends the loop.
					return;
				}
				// Add touches m_Sessions, so it runs on the main loop's thread rather than on the
				// accept task.
				ThreadSynchronizationContext.Instance.Post(() => Add(client));
			}
		}

		private Session Add(TcpClient client)
		{
			if (IsDisposed)
			{
				client.Close();
				return null;
			}
			Session session = new Session { Parent = this };
			m_Sessions.Add(session.InstanceId, session);
			session.Start(client);
			return session;
		}

		/// <summary>
		/// Connects to a server; the connection is made before it returns.
		/// </summary>
		public Session Create(IPEndPoint address)
		{
			TcpClient client = new TcpClient();
			client.Connect(address);
			return Add(client);
		}

		internal void Remove(Session session)
		{
			m_Sessions.Remove(session.InstanceId);
		}

		protected override void OnDisposed()
		{
			m_Listener?.Stop();
			// A copy is walked because each session's disposal calls Remove, which would change
			// the dictionary mid-loop.
			foreach (Session session in new List<Session>(m_Sessions.Values))
			{
				session.Dispose();
			}
			base.OnDisposed();
		}
	}
}
