using ProtoBuf;

namespace ETModel
{
	/// <summary>
	/// A client logs in to the Login server.
	/// </summary>
	[ProtoContract]
	[Message(101)]
	public class C2L_Login
	{
		[ProtoMember(1)]
		public string Account { get; set; }

		[ProtoMember(2)]
		public string Version { get; set; }

		[ProtoMember(3)]
		public string Client { get; set; }

		[ProtoMember(4)]
		public int DistId { get; set; }

		[ProtoMember(5)]
		public bool Reconnect { get; set; }

		[ProtoMember(6)]
		public byte[] Data { get; set; }
	}
}
