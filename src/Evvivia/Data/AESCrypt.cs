using System;
using System.Security.Cryptography;
using System.Text;

namespace Evvivia.Data
{
    /// <summary>
    /// AES-128 (CBC, PKCS7) for the local data files. The key is the MD5 of the key string; each
    /// encryption draws a fresh IV and puts it in front of the cipher text.
    /// </summary>
    internal sealed class AESCrypt
    {
        const int BlockSize = 16;

        readonly byte[] _key;

        public AESCrypt(string key)
        {
            using (var md5 = MD5.Create())
            {
                _key = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
        }

        public byte[] Encrypt(byte[] plain)
        {
            using (var aes = Create())
            {
                aes.GenerateIV();
                using (var encryptor = aes.CreateEncryptor())
                {
                    var cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                    var result = new byte[BlockSize + cipher.Length];
                    Buffer.BlockCopy(aes.IV, 0, result, 0, BlockSize);
                    Buffer.BlockCopy(cipher, 0, result, BlockSize, cipher.Length);
                    return result;
                }
            }
        }

        /// <summary>
        /// Throws CryptographicException when the data was not written with this key.
        /// </summary>
        public byte[] Decrypt(byte[] data)
        {
            if (data.Length < BlockSize)
                throw new CryptographicException("Encrypted data is too short");
            using (var aes = Create())
            {
                var iv = new byte[BlockSize];
                Buffer.BlockCopy(data, 0, iv, 0, BlockSize);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    return decryptor.TransformFinalBlock(data, BlockSize, data.Length - BlockSize);
                }
            }
        }

        Aes Create()
        {
            var aes = Aes.Create();
            aes.KeySize = 128;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = _key;
            return aes;
        }
    }
}
