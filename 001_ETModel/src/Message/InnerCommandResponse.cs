using ProtoBuf;

namespace ETModel
{
	/// <summary>
	/// The answer of an inner command (DData proto bytes).
	/// </summary>
	[ProtoContract]
	[Message(1002)]
	public class InnerCommandResponse : IResponse
	{
		[ProtoMember(1)]
		public int Error { get; set; }

		[ProtoMember(2)]
		public string Message { get; set; }

		[ProtoMember(3)]
		public byte[] Data { get; set; }
	}
}
