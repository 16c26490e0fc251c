using Evvivia.Util;

namespace Evvivia.Data
{
    /// <summary>
    /// One local file, encrypted with the given AESCrypt (plain when it is null).
    /// </summary>
    internal abstract class SecureFile
    {
        readonly string _path;
        readonly AESCrypt _crypt;

        protected SecureFile(string path, AESCrypt crypt)
        {
            _path = path;
            _crypt = crypt;
        }

        /// <summary>
        /// The decrypted contents, or null when there is no file. A file that does not decrypt
        /// throws.
        /// </summary>
        protected byte[] Load()
        {
            var bytes = FileUtil.ReadAllBytes(_path);
            if (bytes == null || _crypt == null)
                return bytes;
            return _crypt.Decrypt(bytes);
        }

        /// <summary>
        /// Writes the contents; an error tells why it could not be written.
        /// </summary>
        protected Error Save(byte[] bytes)
        {
            if (_crypt != null)
                bytes = _crypt.Encrypt(bytes);
            var exception = FileUtil.WriteAllBytes(_path, bytes);
            if (exception == null)
                return null;
            return new Error(DownloadErrorCode.FromIOExceptionMessage(exception.Message), "Failed to write file: path='{0}', message='{1}'", _path, exception.Message);
        }
    }
}
