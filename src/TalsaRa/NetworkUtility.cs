using System;
using System.Security.Cryptography;
using System.Text;

namespace TalsaRa
{
	public enum HashType
	{
		MD5,
		SHA256,
	}

	/// <summary>
	/// Random strings, hashes and Base64 used to build keys for requests.
	/// </summary>
	public static class NetworkUtility
	{
		private const string RANDOM_CHARS = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

		public static string GenerateRandomString(int length)
		{
			var sb = new StringBuilder(length);
			for (int i = 0; i < length; i++)
			{
				sb.Append(RANDOM_CHARS[RandomNumberGenerator.GetInt32(RANDOM_CHARS.Length)]);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Hash of the UTF-8 bytes of value.
		/// </summary>
		public static byte[] GetHash(string value, HashType type)
		{
			var bytes = Encoding.UTF8.GetBytes(value);
			switch (type)
			{
			case HashType.SHA256:
				return SHA256.HashData(bytes);
			default:
				return MD5.HashData(bytes);
			}
		}

		public static string EncodeBase64(byte[] bytes)
		{
			return Convert.ToBase64String(bytes);
		}
	}
}
