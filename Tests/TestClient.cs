using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using ETModel;

namespace Tests
{
	/// <summary>
	/// A game client as the README describes it: frames on TCP, requests with rpc ids, pushes
	/// kept as they come.
	/// </summary>
	public sealed class TestClient : IDisposable
	{
		private readonly TcpClient m_Client;
		private int m_RpcId;

		public List<G2C_Push> Pushes { get; } = new List<G2C_Push>();

		public TestClient(string address, string localIp = null)
		{
			m_Client = localIp == null ? new TcpClient() : new TcpClient(new IPEndPoint(IPAddress.Parse(localIp), 0));
			m_Client.ReceiveTimeout = 10000;
			m_Client.Connect(IPEndPoint.Parse(address));
		}

		public T Call<T>(object request)
		{
			int rpcId = ++m_RpcId;
			byte[] frame = MessageCodec.Encode(rpcId, request);
			m_Client.GetStream().Write(frame, 0, frame.Length);
			while (true)
			{
				(int id, object message) = Read();
				if (id == rpcId && !(message is G2C_Push))
				{
					return (T)message;
				}
			}
		}

		/// <summary>
		/// The data of the next push of the msg id, reading what comes until it does.
		/// </summary>
		public DData WaitPush(int msgId)
		{
			while (true)
			{
				G2C_Push push = Pushes.Find(p => p.MsgId == msgId);
				if (push != null)
				{
					Pushes.Remove(push);
					return DData.FromProtoBytes(push.Data);
				}
				Read();
			}
		}

		private (int id, object message) Read()
		{
			byte[] length = new byte[4];
			m_Client.GetStream().ReadExactly(length, 0, 4);
			byte[] body = new byte[BinaryPrimitives.ReadInt32LittleEndian(length)];
			m_Client.GetStream().ReadExactly(body, 0, body.Length);
			(ushort _, int id, object message) = MessageCodec.Decode(body);
			if (message is G2C_Push push)
			{
				Pushes.Add(push);
			}
			return (id, message);
		}

		public void Dispose()
		{
			m_Client.Dispose();
		}
	}
}
