using System.Collections.Generic;
using ProtoBuf;

namespace ETModel
{
	/// <summary>
	/// The protobuf form of a DData: its entries in order.
	/// </summary>
	[ProtoContract]
	public class DDataProto
	{
		[ProtoMember(1)]
		public List<DDataEntry> Entries { get; set; } = new List<DDataEntry>();
	}
}
