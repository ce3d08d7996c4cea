using System;
using System.Text;

namespace ETModel
{
	public static class Security
	{
		/// <summary>
		/// The MD5 of the text (UTF-8 unless another encoding is given) in lower-case hex.
		/// </summary>
		public static string MD5(string text, Encoding encoding = null)
		{
			return Convert.ToHexStringLower(System.Security.Cryptography.MD5.HashData((encoding ?? Encoding.UTF8).GetBytes(text)));
		}

		/// <summary>
		/// The MD5 of the values joined by '|'.
		/// </summary>
		public static string MakeChecksum(params object[] values)
		{
			return MD5(string.Join("|", values));
		}

		/// <summary>
		/// The text as Base64 of its UTF-8 bytes, for passing through a client.
		/// </summary>
		public static string Encrypt64(string text)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
		}

		public static string Decrypt64(string text)
		{
			return Encoding.UTF8.GetString(Convert.FromBase64String(text));
		}
	}
}
