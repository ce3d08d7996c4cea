/*
 * Binds a handler method to POST requests at a path under its prefix.
 */
namespace ETModel
{
	public class PostAttribute : HttpRouteAttribute
	{
		public PostAttribute(string path) : base("POST", path)
		{
		}
	}
}
