/*
 * Converts a DData to and from protobuf bytes through DDataProto, DDataEntry and DDataValue.
 * ToProtoBytes walks the bag with ToProto, which turns each value into a DDataValue by its runtime
 * type. FromProtoBytes deserializes the bytes and rebuilds the bag with FromProto. Nested bags,
 * lists and plain objects recurse, and plain objects go through their JSON form.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ETModel
{
	/// <summary>
	/// The protobuf form (DDataProto) that clients and servers send in the bytes fields of their
	/// messages.
	/// </summary>
	public partial class DData
	{
		public static DData FromProtoBytes(byte[] bytes)
		{
			// Null or empty bytes give an empty bag, never null.
			if (bytes == null || bytes.Length == 0)
			{
				return new DData();
			}
			using (MemoryStream stream = new MemoryStream(bytes))
			{
				return FromProto(ProtoBuf.Serializer.Deserialize<DDataProto>(stream));
			}
		}

		public byte[] ToProtoBytes()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				ProtoBuf.Serializer.Serialize(stream, ToProto(this));
				return stream.ToArray();
			}
		}

		private static DDataProto ToProto(DData data)
		{
			DDataProto proto = new DDataProto();
			foreach (var kv in data)
			{
				proto.Entries.Add(new DDataEntry { Key = kv.Key, Value = ToProtoValue(kv.Value) });
			}
			return proto;
		}

		private static DDataValue ToProtoValue(object value)
		{
			switch (value)
			{
				case null:
					return new DDataValue();
				case string s:
					return new DDataValue { String = s };
				case bool b:
					return new DDataValue { Bool = b };
				case DData data:
					return new DDataValue { Data = ToProto(data) };
				case byte[] bytes:
					return new DDataValue { Bytes = bytes };
				// A Fix64 is sent as its double, so it reads back as a double, not a Fix64.
				case Fix64 f:
					return new DDataValue { Double = f.dbl_value };
				case float or double or decimal:
					return new DDataValue { Double = Convert.ToDouble(value, CultureInfo.InvariantCulture) };
				// Enums and other convertible scalars go as a Long, except dictionaries.
				case Enum or IConvertible when value is not IDictionary:
					return new DDataValue { Long = Convert.ToInt64(value, CultureInfo.InvariantCulture) };
				// Dictionaries and non-enumerable objects are written to JSON and read back as a
				// nested DData.
				case IDictionary or not IEnumerable:
					return new DDataValue { Data = ToProto(new DData(ToJson(value))) };
				default:
					// Any other enumerable becomes a list of converted items, and IsList lets an
					// empty list survive.
					return new DDataValue { IsList = true, List = ((IEnumerable)value).Cast<object>().Select(ToProtoValue).ToList() };
			}
		}

		private static DData FromProto(DDataProto proto)
		{
			DData data = new DData();
			foreach (DDataEntry entry in proto.Entries)
			{
				data[entry.Key] = FromProtoValue(entry.Value);
			}
			return data;
		}

		private static object FromProtoValue(DDataValue value)
		{
			if (value == null)
			{
				return null;
			}
			// Long is checked first, and a value that fits an int comes back as an int: 5 gives
			// int 5, and 3000000000 stays a long.
			if (value.Long.HasValue)
			{
				long l = value.Long.Value;
				return l >= int.MinValue && l <= int.MaxValue ? (int)l : l;
			}
			if (value.IsList)
			{
				// ToArray gives a DData[] when every item is a DData, and an object[] otherwise,
				// which includes an empty list.
				return ToArray((value.List ?? new System.Collections.Generic.List<DDataValue>()).Select(FromProtoValue));
			}
			// The first member that is set wins, in the order Double, String, Bool, Data, Bytes,
			// and none gives null.
			return value.Double ?? value.String ?? value.Bool ?? (object)(value.Data == null ? null : FromProto(value.Data)) ?? value.Bytes;
		}
	}
}
