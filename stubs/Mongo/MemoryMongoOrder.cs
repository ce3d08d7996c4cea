// Stand-in for the MongoDB server: compares BSON values the way the server orders them.
using MongoDB.Bson;

namespace ETModel
{
	/// <summary>
	/// The server's order of BSON values: first by class of type (null, numbers, strings, documents,
	/// arrays, binary, object ids, booleans, dates, ...), then by value within the class. Numbers
	/// compare by value across int, long and double; strings ordinally; dates by time.
	/// </summary>
	internal static class MemoryMongoOrder
	{
		public static bool SameClass(BsonValue a, BsonValue b)
		{
			return Rank(a) == Rank(b);
		}

		public static int Compare(BsonValue a, BsonValue b)
		{
			int rank = Rank(a);
			if (rank != Rank(b))
			{
				return rank < Rank(b) ? -1 : 1;
			}
			switch (a.BsonType)
			{
				case BsonType.MinKey:
				case BsonType.MaxKey:
				case BsonType.Null:
				case BsonType.Undefined:
					return 0;
				case BsonType.Int32:
				case BsonType.Int64:
				case BsonType.Double:
				case BsonType.Decimal128:
					return CompareNumbers(a, b);
				case BsonType.String:
				case BsonType.Symbol:
					return Sign(string.CompareOrdinal(a.ToString(), b.ToString()));
				case BsonType.DateTime:
					return a.AsBsonDateTime.MillisecondsSinceEpoch.CompareTo(b.AsBsonDateTime.MillisecondsSinceEpoch);
				case BsonType.Binary:
					return CompareBinary(a.AsBsonBinaryData, b.AsBsonBinaryData);
				default:
					return Sign(a.CompareTo(b));
			}
		}

		private static int Rank(BsonValue value)
		{
			switch (value.BsonType)
			{
				case BsonType.MinKey:
					return 0;
				case BsonType.Null:
				case BsonType.Undefined:
					return 1;
				case BsonType.Int32:
				case BsonType.Int64:
				case BsonType.Double:
				case BsonType.Decimal128:
					return 2;
				case BsonType.String:
				case BsonType.Symbol:
					return 3;
				case BsonType.Document:
					return 4;
				case BsonType.Array:
					return 5;
				case BsonType.Binary:
					return 6;
				case BsonType.ObjectId:
					return 7;
				case BsonType.Boolean:
					return 8;
				case BsonType.DateTime:
					return 9;
				case BsonType.Timestamp:
					return 10;
				case BsonType.RegularExpression:
					return 11;
				case BsonType.MaxKey:
					return 13;
				default:
					return 12;
			}
		}

		private static int CompareNumbers(BsonValue a, BsonValue b)
		{
			bool aIntegral = a.BsonType == BsonType.Int32 || a.BsonType == BsonType.Int64;
			bool bIntegral = b.BsonType == BsonType.Int32 || b.BsonType == BsonType.Int64;
			if (aIntegral && bIntegral)
			{
				return a.ToInt64().CompareTo(b.ToInt64());
			}
			return a.ToDouble().CompareTo(b.ToDouble());
		}

		private static int CompareBinary(BsonBinaryData a, BsonBinaryData b)
		{
			if (a.Bytes.Length != b.Bytes.Length)
			{
				return a.Bytes.Length < b.Bytes.Length ? -1 : 1;
			}
			if (a.SubType != b.SubType)
			{
				return a.SubType < b.SubType ? -1 : 1;
			}
			for (int i = 0; i < a.Bytes.Length; i++)
			{
				if (a.Bytes[i] != b.Bytes[i])
				{
					return a.Bytes[i] < b.Bytes[i] ? -1 : 1;
				}
			}
			return 0;
		}

		private static int Sign(int value)
		{
			return value < 0 ? -1 : value > 0 ? 1 : 0;
		}
	}
}
