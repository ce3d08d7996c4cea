using System.Collections.Generic;
using ProtoBuf;

namespace ETModel
{
	/// <summary>
	/// One value of a DData in protobuf: at most one member is set; none means null.
	/// </summary>
	[ProtoContract]
	public class DDataValue
	{
		[ProtoMember(1)]
		public long? Long { get; set; }

		[ProtoMember(2)]
		public double? Double { get; set; }

		[ProtoMember(3)]
		public string String { get; set; }

		[ProtoMember(4)]
		public bool? Bool { get; set; }

		[ProtoMember(5)]
		public DDataProto Data { get; set; }

		[ProtoMember(6)]
		public List<DDataValue> List { get; set; }

		[ProtoMember(7)]
		public byte[] Bytes { get; set; }

		/// <summary>Set for a list, so an empty list is not read back as null.</summary>
		[ProtoMember(8)]
		public bool IsList { get; set; }
	}
}
