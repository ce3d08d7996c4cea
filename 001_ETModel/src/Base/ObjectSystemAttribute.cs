using System;

namespace ETModel
{
	/// <summary>
	/// Marks a system class that the event system creates and runs on components of its type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ObjectSystemAttribute : Attribute
	{
	}
}
