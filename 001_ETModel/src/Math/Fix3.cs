/*
 * A fixed-point 3D vector built from floats and subtracted per component; zero is the default
 * vector.
 */
namespace ETModel
{
	/// <summary>
	/// A fixed-point 3D vector.
	/// </summary>
	public struct Fix3
	{
		public Fix64 x;
		public Fix64 y;
		public Fix64 z;

		public static readonly Fix3 zero = new Fix3();

		public static Fix3 New(float x, float y, float z) => new Fix3 { x = Fix64.New(x), y = Fix64.New(y), z = Fix64.New(z) };

		public static Fix3 operator -(Fix3 a, Fix3 b) => new Fix3 { x = a.x - b.x, y = a.y - b.y, z = a.z - b.z };
	}
}
