/*
 * Plugs StaticSerializer's protobuf calls into the abstract byte hooks of
 * SecureSerializableDatabase, so Data is saved and restored as protobuf bytes through SecureFile.
 */
namespace Evvivia.Data
{
    using Proto;
    internal sealed class SecureProtoBufDatabase<T> : SecureSerializableDatabase<T> where T : class, new()
    {
        public SecureProtoBufDatabase(string path, AESCrypt crypt) : base(path, crypt)
        {}

        protected override T Deserialize(byte[] bytes)
        {
            return StaticSerializer.Deserialize<T>(bytes);
        }

        protected override byte[] Serialize(T data)
        {
            return StaticSerializer.Serialize<T>(data);
        }
    }
}
