using ProtoBuf;

namespace ETModel
{
	/// <summary>
	/// The login's answer: where the game server of the zone is and the key to enter it.
	/// </summary>
	[ProtoContract]
	[Message(102)]
	public class L2C_Login : IResponse
	{
		[ProtoMember(1)]
		public int Error { get; set; }

		[ProtoMember(2)]
		public string Message { get; set; }

		[ProtoMember(3)]
		public string Address { get; set; }

		[ProtoMember(4)]
		public long Key { get; set; }
	}
}
