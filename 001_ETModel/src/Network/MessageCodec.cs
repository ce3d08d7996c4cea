/*
 * Turns messages into byte frames and back, choosing each message's protobuf type by a two-byte
 * opcode. The static constructor builds both opcode maps once from this assembly's [Message]
 * classes. Encode looks up the opcode by the message's runtime type, and Decode expects the reader
 * to have already stripped the length prefix.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace ETModel
{
	/// <summary>
	/// Frames messages: length (4 bytes, little endian, of what follows), opcode (2), rpc id (4),
	/// then the message in protobuf. The opcodes are the [Message] attributes of this assembly.
	/// </summary>
	public static class MessageCodec
	{
		public const int MaxFrame = 1 << 20;

		private static readonly Dictionary<ushort, Type> s_Types = new Dictionary<ushort, Type>();
		private static readonly Dictionary<Type, ushort> s_Opcodes = new Dictionary<Type, ushort>();

		static MessageCodec()
		{
			foreach (Type type in typeof(MessageCodec).Assembly.GetTypes())
			{
				MessageAttribute attribute = type.GetCustomAttribute<MessageAttribute>();
				if (attribute != null)
				{
					// Add throws on a duplicate opcode, so two classes sharing one make the type
					// initializer fail and with it every use of MessageCodec.
					s_Types.Add(attribute.Opcode, type);
					s_Opcodes.Add(type, attribute.Opcode);
				}
			}
		}

		public static byte[] Encode(int rpcId, object message)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				// Ten zero bytes hold the header's place; it is filled in after serializing, once
				// the length is known.
				stream.Write(new byte[10], 0, 10);
				ProtoBuf.Serializer.NonGeneric.Serialize(stream, message);
				byte[] frame = stream.ToArray();
				// A 5-byte body gives a 15-byte frame and a length of 11.
				BinaryPrimitives.WriteInt32LittleEndian(frame, frame.Length - 4);
				BinaryPrimitives.WriteUInt16LittleEndian(frame.AsSpan(4), s_Opcodes[message.GetType()]);
				BinaryPrimitives.WriteInt32LittleEndian(frame.AsSpan(6), rpcId);
				return frame;
			}
		}

		/// <summary>
		/// Reads a frame without its length prefix.
		/// </summary>
		public static (ushort opcode, int rpcId, object message) Decode(byte[] frame)
		{
			ushort opcode = BinaryPrimitives.ReadUInt16LittleEndian(frame);
			int rpcId = BinaryPrimitives.ReadInt32LittleEndian(frame.AsSpan(2));
			if (!s_Types.TryGetValue(opcode, out Type type))
			{
				throw new InvalidDataException($"unknown opcode {opcode}");
			}
			// The body starts after the opcode (2 bytes) and the rpc id (4 bytes).
			using (MemoryStream stream = new MemoryStream(frame, 6, frame.Length - 6))
			{
				return (opcode, rpcId, ProtoBuf.Serializer.NonGeneric.Deserialize(type, stream));
			}
		}
	}
}
