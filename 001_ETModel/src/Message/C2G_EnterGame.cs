using ProtoBuf;

namespace ETModel
{
	/// <summary>
	/// A client enters the game server with what the login gave it.
	/// </summary>
	[ProtoContract]
	[Message(103)]
	public class C2G_EnterGame
	{
		[ProtoMember(1)]
		public string Account { get; set; }

		[ProtoMember(2)]
		public long Key { get; set; }
	}
}
