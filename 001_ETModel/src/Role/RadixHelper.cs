using System;

namespace ETModel
{
	/// <summary>
	/// Instance ids as the role's containers key them: the id in base 36.
	/// </summary>
	public static class RadixHelper
	{
		private const string Digits = "0123456789abcdefghijklmnopqrstuvwxyz";

		public static string UID(this long id)
		{
			if (id == 0)
			{
				return "0";
			}
			ulong value = (ulong)id;
			char[] chars = new char[13];
			int start = chars.Length;
			while (value > 0)
			{
				chars[--start] = Digits[(int)(value % 36)];
				value /= 36;
			}
			return new string(chars, start, chars.Length - start);
		}

		/// <summary>The app whose IdGenerater made the id of the uid.</summary>
		public static int AppId(string uid)
		{
			return (int)((uid.UID() >> 47) & 0xFFFF);
		}

		public static long UID(this string uid)
		{
			ulong value = 0;
			foreach (char c in uid)
			{
				int digit = Digits.IndexOf(c);
				if (digit < 0)
				{
					throw new FormatException($"not a uid: {uid}");
				}
				value = value * 36 + (ulong)digit;
			}
			return (long)value;
		}
	}
}
