namespace ETModel
{
	/// <summary>
	/// A map node's key: map * 1000000 + x * 1000 + y.
	/// </summary>
	public static class MapKeyHelper
	{
		public static int GetMap(this int key)
		{
			return key / 1000000;
		}

		public static int GetX(this int key)
		{
			return key / 1000 % 1000;
		}

		public static int GetY(this int key)
		{
			return key % 1000;
		}
	}
}
