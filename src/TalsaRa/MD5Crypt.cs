using System;
using System.Security.Cryptography;
using System.Text;

namespace TalsaRa
{
	public static class MD5Crypt
	{
		/// <summary>
		/// MD5 of the UTF-8 bytes of value as lower-case hex.
		/// </summary>
		public static string MD5Hex(string value)
		{
			return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(value))).ToLowerInvariant();
		}
	}
}
