/*
 * One key of a DData and its value, in protobuf form.
 */
using ProtoBuf;

namespace ETModel
{
	[ProtoContract]
	public class DDataEntry
	{
		[ProtoMember(1)]
		public string Key { get; set; }

		[ProtoMember(2)]
		public DDataValue Value { get; set; }
	}
}
