using System;

namespace ETModel
{
	/// <summary>
	/// The stored forms of a DData: bytes (the protobuf form) for the battle logs, a combat-log
	/// entry in a mailbox (its JSON), and the link fragments one entry carries in a field (its
	/// bytes in base64).
	/// </summary>
	public partial class DData
	{
		public byte[] ToBytes()
		{
			return ToProtoBytes();
		}

		public static DData FromBytes(byte[] bytes)
		{
			return FromProtoBytes(bytes);
		}

		public static DData FromRedis(string value)
		{
			return new DData(value);
		}

		public string ToRedisX()
		{
			return Convert.ToBase64String(ToBytes());
		}

		public static DData FromRedisX(string value)
		{
			return FromBytes(Convert.FromBase64String(value));
		}

		/// <summary>
		/// Takes a deep copy of every field of the source (after emptying itself when clear).
		/// </summary>
		public void CopyDeeply(DData source, bool clear)
		{
			if (clear)
			{
				Clear();
			}
			foreach (System.Collections.Generic.KeyValuePair<string, object> kv in FromBytes(source.ToBytes()))
			{
				this[kv.Key] = kv.Value;
			}
		}
	}
}
