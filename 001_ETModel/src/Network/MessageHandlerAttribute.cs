using System;

namespace ETModel
{
	/// <summary>
	/// Marks a message handler and the roles whose processes register it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class MessageHandlerAttribute : Attribute
	{
		public AppType AppType { get; }

		public MessageHandlerAttribute(AppType appType)
		{
			AppType = appType;
		}
	}
}
