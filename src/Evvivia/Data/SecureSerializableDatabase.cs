/*
 * Holds one object of type T in Data and moves it to and from the inherited SecureFile storage.
 * Deserialize loads bytes and hands them to the subclass's decoder, and Serialize encodes Data and
 * saves it.
 */
using Evvivia.Util;

namespace Evvivia.Data
{
    internal abstract class SecureSerializableDatabase<T> : SecureFile where T : class, new()
    {
        private static readonly string Tag = "Evvivia/Data/DataUtils/SecureSerializableDatabase";

        protected abstract T Deserialize(byte[] bytes);
        protected abstract byte[] Serialize(T data);

        public T Data { get; set; }

        public SecureSerializableDatabase(string path, AESCrypt crypt) : base(path, crypt)
        {
        }

        public void Deserialize()
        {
            try
            {
                // Data is cleared first, so an empty file or any thrown exception leaves it null
                // rather than stale.
                Data = null;

                var bytes = Load();

                if(bytes == null || bytes.Length == 0)
                {
                    return;
                }

                Data = Deserialize(bytes);
            }
            catch(System.Exception e)
            {
                EvviviaManager.Logger.LogError(Tag, "Exception deserializing database: " + e);
            }
        }

        public Error Serialize()
        {
            var bytes = Serialize(Data);

            return Save(bytes);
        }
    }
}
