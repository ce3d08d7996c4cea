using System;

namespace ETModel
{
	/// <summary>
	/// Marks an AAsyncEvent handler that the event system registers.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class AsyncEventAttribute : Attribute
	{
	}
}
