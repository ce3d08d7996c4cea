/*
 * Membership test for an int array; a null array holds nothing.
 */
namespace ETModel
{
	public static class ListHelper
	{
		public static bool Contains(int[] array, int value)
		{
			return array != null && System.Array.IndexOf(array, value) >= 0;
		}
	}
}
