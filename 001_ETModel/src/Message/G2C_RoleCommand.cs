using ProtoBuf;

namespace ETModel
{
	/// <summary>
	/// The answer of a role command (DData proto bytes).
	/// </summary>
	[ProtoContract]
	[Message(106)]
	public class G2C_RoleCommand : IResponse
	{
		[ProtoMember(1)]
		public int Error { get; set; }

		[ProtoMember(2)]
		public string Message { get; set; }

		[ProtoMember(3)]
		public int MsgId { get; set; }

		[ProtoMember(4)]
		public byte[] Data { get; set; }
	}
}
