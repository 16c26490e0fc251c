using System;
using System.Text;

namespace Evvivia.Util
{
    /// <summary>
    /// Byte and hex helpers. Cache folders are named by the hex of their bucket name (UTF-8), so
    /// any bucket name is a safe folder name and can be read back from it.
    /// </summary>
    public static class Bytes
    {
        /// <summary>
        /// Lower-case hex, two digits per byte.
        /// </summary>
        public static string ByteArrayToHexString(byte[] bytes)
        {
            var builder = new StringBuilder(bytes.Length * 2);
            foreach (var b in bytes)
            {
                builder.Append(b.ToString("x2"));
            }
            return builder.ToString();
        }

        public static string StringToHex(this string text)
        {
            return ByteArrayToHexString(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// Throws ArgumentException when hex is not an even count of hex digits.
        /// </summary>
        public static string HexToString(this string hex)
        {
            if (hex == null || hex.Length % 2 != 0)
                throw new ArgumentException("Not a hex string: " + hex);
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                int high = HexDigit(hex[i * 2]);
                int low = HexDigit(hex[i * 2 + 1]);
                if (high < 0 || low < 0)
                    throw new ArgumentException("Not a hex string: " + hex);
                bytes[i] = (byte)((high << 4) | low);
            }
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// Reverses the array in place on a big-endian machine, so stored numbers are always
        /// little-endian.
        /// </summary>
        public static byte[] ReverseIfNotLittleEndian(this byte[] bytes)
        {
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            return bytes;
        }

        static int HexDigit(char c)
        {
            if (c >= '0' && c <= '9') return c - '0';
            if (c >= 'a' && c <= 'f') return c - 'a' + 10;
            if (c >= 'A' && c <= 'F') return c - 'A' + 10;
            return -1;
        }
    }
}
