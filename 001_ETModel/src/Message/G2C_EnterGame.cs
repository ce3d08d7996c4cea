using ProtoBuf;

namespace ETModel
{
	/// <summary>
	/// The game server's answer: the role's document (DData proto bytes).
	/// </summary>
	[ProtoContract]
	[Message(104)]
	public class G2C_EnterGame : IResponse
	{
		[ProtoMember(1)]
		public int Error { get; set; }

		[ProtoMember(2)]
		public string Message { get; set; }

		[ProtoMember(3)]
		public byte[] Data { get; set; }
	}
}
