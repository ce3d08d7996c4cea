using System;

namespace ETModel
{
	/// <summary>
	/// A route of an HTTP handler's method, under the handler's prefix; a path that ends with
	/// '/' takes every path below it and hands the rest to the method's string parameter.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public abstract class HttpRouteAttribute : Attribute
	{
		public string HttpMethod { get; }

		public string Path { get; }

		protected HttpRouteAttribute(string httpMethod, string path)
		{
			HttpMethod = httpMethod;
			Path = path;
		}
	}
}
