using System.Security.Cryptography;

namespace TalsaRa
{
	/// <summary>
	/// AES with a fixed key, IV, mode and padding, as ProteusConnectionParams uses it for the
	/// request and response bodies.
	/// </summary>
	public class AESCrypt
	{
		private int _keySize;
		private CipherMode _mode;
		private PaddingMode _padding;
		private byte[] _key;
		private byte[] _iv;

		public AESCrypt(int keySize, CipherMode mode, PaddingMode padding, byte[] key, byte[] iv)
		{
			_keySize = keySize;
			_mode = mode;
			_padding = padding;
			_key = key;
			_iv = iv;
		}

		private Aes Create()
		{
			var aes = Aes.Create();
			aes.KeySize = _keySize;
			aes.BlockSize = 128;
			aes.Mode = _mode;
			aes.Padding = _padding;
			aes.Key = _key;
			aes.IV = _iv;
			return aes;
		}

		public byte[] Encrypt(byte[] src)
		{
			using (var aes = Create())
			using (var encryptor = aes.CreateEncryptor())
			{
				return encryptor.TransformFinalBlock(src, 0, src.Length);
			}
		}

		/// <summary>
		/// Encrypt, as Base64 text (LoggerManager writes encrypted lines this way).
		/// </summary>
		public string EncryptBase64(byte[] src)
		{
			return System.Convert.ToBase64String(Encrypt(src));
		}

		public byte[] Decrypt(byte[] src)
		{
			using (var aes = Create())
			using (var decryptor = aes.CreateDecryptor())
			{
				return decryptor.TransformFinalBlock(src, 0, src.Length);
			}
		}
	}
}
