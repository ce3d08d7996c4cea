using ProtoBuf;

namespace ETModel
{
	/// <summary>
	/// A command from one server to another (DData proto bytes).
	/// </summary>
	[ProtoContract]
	[Message(1001)]
	public class InnerCommandRequest
	{
		[ProtoMember(1)]
		public int Cmd { get; set; }

		[ProtoMember(2)]
		public byte[] Args { get; set; }
	}
}
