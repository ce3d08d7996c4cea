using System;

namespace ETModel
{
	/// <summary>
	/// The opcode of a message class on the wire.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class MessageAttribute : Attribute
	{
		public ushort Opcode { get; }

		public MessageAttribute(ushort opcode)
		{
			Opcode = opcode;
		}
	}
}
