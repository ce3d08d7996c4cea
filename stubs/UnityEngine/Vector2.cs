// Stand-in for the game engine's 2D vector (UnityEngine.Vector2): only the members the server calls.
namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}
}
