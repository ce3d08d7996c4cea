using ProtoBuf;

namespace ETModel
{
	/// <summary>
	/// One role command: its msg id and its arguments (DData proto bytes).
	/// </summary>
	[ProtoContract]
	[Message(105)]
	public class C2G_RoleCommand
	{
		[ProtoMember(1)]
		public int MsgId { get; set; }

		[ProtoMember(2)]
		public byte[] Args { get; set; }
	}
}
