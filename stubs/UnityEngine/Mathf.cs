// Stand-in for the game engine's float maths (UnityEngine.Mathf): only the members the server calls.
namespace UnityEngine
{
	public static class Mathf
	{
		public const float Rad2Deg = (float)(180.0 / System.Math.PI);

		public static int Max(int a, int b) => a > b ? a : b;

		public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;

		public static float Atan(float f) => (float)System.Math.Atan(f);
	}
}
