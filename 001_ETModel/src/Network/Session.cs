/*
 * Reads frames on a background task and posts each decoded message to the main loop. There, a
 * response whose rpc id matches a pending Call completes its task, and anything else goes to the
 * dispatcher. Writes encode and send on the caller's thread under a lock. A read failure or bad
 * frame ends the loop and disposes the session on the main loop. Disposal closes the socket,
 * leaves the network's table and fails every pending Call.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace ETModel
{
	/// <summary>
	/// One TCP connection. A frame is a 4-byte little-endian length, then a 2-byte opcode, a
	/// 4-byte rpc id (0 for a one-way message) and the protobuf body. What arrives is handled on
	/// the main loop's thread.
	/// </summary>
	public class Session : Entity
	{
		private TcpClient m_Client;
		private NetworkStream m_Stream;
		private readonly object m_SendLock = new object();
		private readonly Dictionary<int, Action<object>> m_Requests = new Dictionary<int, Action<object>>();
		private int m_RpcId;

		public IPEndPoint RemoteAddress { get; private set; }

		public NetworkComponent Network => Parent as NetworkComponent;

		internal void Start(TcpClient client)
		{
			m_Client = client;
			m_Client.NoDelay = true;
			m_Stream = client.GetStream();
			RemoteAddress = (IPEndPoint)client.Client.RemoteEndPoint;
			Task.Run(ReceiveLoop);
		}

		private async Task ReceiveLoop()
		{
			// Posted actions run only while InstanceId still equals this captured value, so work
			// queued for this session is dropped once the two no longer match.
			long instanceId = InstanceId;
			try
			{
				byte[] header = new byte[10];
				while (true)
				{
					await m_Stream.ReadExactlyAsync(header, 0, 4);
					int length = BinaryPrimitives.ReadInt32LittleEndian(header);
					// The length counts the opcode and rpc id, so 6 is the smallest frame: a
					// 2-byte opcode, a 4-byte rpc id and an empty body.
					if (length < 6 || length > MessageCodec.MaxFrame)
					{
						throw new InvalidDataException($"bad frame length {length}");
					}
					byte[] frame = new byte[length];
					await m_Stream.ReadExactlyAsync(frame, 0, length);
					(ushort opcode, int rpcId, object message) = MessageCodec.Decode(frame);
					ThreadSynchronizationContext.Instance.Post(() =>
					{
						if (InstanceId == instanceId)
						{
							OnMessage(opcode, rpcId, message);
						}
					});
				}
			}
			catch (Exception e) when (e is IOException || e is EndOfStreamException || e is ObjectDisposedException || e is InvalidDataException || e is ProtoBuf.ProtoException)
			{
			}
			ThreadSynchronizationContext.Instance.Post(() =>
			{
				if (InstanceId == instanceId)
				{
					Dispose();
				}
			});
		}

		private void OnMessage(ushort opcode, int rpcId, object message)
		{
			// An IResponse with no pending rpc id falls through to the dispatcher; Remove also
			// keeps a second response for the same id from completing the task twice.
			if (message is IResponse && m_Requests.Remove(rpcId, out Action<object> callback))
			{
				callback(message);
				return;
			}
			MessageDispatcherComponent.Instance.Handle(this, rpcId, message);
		}

		private void Write(int rpcId, object message)
		{
			if (IsDisposed)
			{
				return;
			}
			byte[] frame = MessageCodec.Encode(rpcId, message);
			try
			{
				lock (m_SendLock)
				{
					m_Stream.Write(frame, 0, frame.Length);
				}
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException)
			{
				// A failed write disposes the session, which fails every pending Call.
				Dispose();
			}
		}

		public void Send(object message)
		{
			Write(0, message);
		}

		public void Reply(int rpcId, object message)
		{
			Write(rpcId, message);
		}

		/// <summary>
		/// Sends a request and waits for its response; fails when the session closes first.
		/// </summary>
		public ETTask<TResponse> Call<TResponse>(object request) where TResponse : IResponse
		{
			ETTask<TResponse> task = ETTask<TResponse>.Create(true);
			if (IsDisposed)
			{
				task.SetException(new IOException("session is closed"));
				return task;
			}
			// Ids start at 1, keeping 0 for one-way messages.
			int rpcId = ++m_RpcId;
			m_Requests[rpcId] = response =>
			{
				// A null response is how OnDisposed tells a pending call that the session closed.
				if (response == null)
				{
					task.SetException(new IOException("session is closed"));
					return;
				}
				task.SetResult((TResponse)response);
			};
			Write(rpcId, request);
			return task;
		}

		protected override void OnDisposed()
		{
			m_Client?.Close();
			Network?.Remove(this);
			// Pending callbacks are copied and the table cleared before they run, so each runs
			// once, after the base disposal.
			Action<object>[] pending = new Action<object>[m_Requests.Count];
			m_Requests.Values.CopyTo(pending, 0);
			m_Requests.Clear();
			base.OnDisposed();
			foreach (Action<object> callback in pending)
			{
				callback(null);
			}
		}
	}
}
