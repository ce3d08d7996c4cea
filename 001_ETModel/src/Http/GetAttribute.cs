/*
 * Binds a handler method to GET requests at a path under its prefix.
 */
namespace ETModel
{
	public class GetAttribute : HttpRouteAttribute
	{
		public GetAttribute(string path) : base("GET", path)
		{
		}
	}
}
