using System;

namespace ETModel
{
	/// <summary>
	/// Marks an AHttpHandler: its routes live under the prefix, in the processes of the roles.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class HttpHandlerAttribute : Attribute
	{
		public AppType AppType { get; }

		public string Prefix { get; }

		public HttpHandlerAttribute(AppType appType, string prefix)
		{
			AppType = appType;
			Prefix = prefix;
		}
	}
}
