using System;
using System.Text;

namespace ETModel
{
	public static class Serializer
	{
		public static class Text
		{
			[ThreadStatic]
			private static StringBuilder s_Temp;

			/// <summary>
			/// A builder for this thread, emptied on each use.
			/// </summary>
			public static StringBuilder Temp => (s_Temp ??= new StringBuilder()).Clear();
		}
	}
}
