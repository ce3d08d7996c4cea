using ProtoBuf;

namespace ETModel
{
	/// <summary>
	/// A message the game server pushes to the client (DData proto bytes).
	/// </summary>
	[ProtoContract]
	[Message(107)]
	public class G2C_Push
	{
		[ProtoMember(1)]
		public int MsgId { get; set; }

		[ProtoMember(2)]
		public byte[] Data { get; set; }
	}
}
