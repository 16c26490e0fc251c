/*
 * Wraps one shared protobuf-net model instance, _serializer, in helpers that turn a T into a byte
 * array and back, each inside a Profiler token scope.
 */
using System.IO;
using Evvivia.Util;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Evvivia.Proto
{
    internal static class StaticSerializer
    {
        static EvmeLor _serializer = new EvmeLor();

        public static T Deserialize<T>(MemoryStream stream) where T : class
        {
            T instance = null;
            try
            {
                using (Profiler.StartWithToken())
                using (var reader = new ProtoReader(stream, _serializer, null))
                {
                    // Each string read gets its own instance instead of being shared through the
                    // reader's intern table.
                    reader.InternStrings = false;
                    instance = _serializer.Deserialize(reader, null, typeof(T)) as T;
                }
            }
            catch (ProtoException)
            {
                instance = null;
            }

            return instance;
        }

        public static T Deserialize<T>(byte[] binary) where T : class
        {
            T instance = null;
            // The stream is a read-only view over the caller's array.
            using (var buffer = new MemoryStream(binary, false))
            {
                instance = Deserialize<T>(buffer);
            }

            return instance;
        }

        public static byte[] Serialize<T>(T data) where T : class
        {
            using (Profiler.StartWithToken())
            using (var buffer = new MemoryStream())
            {
                _serializer.Serialize(buffer, data);
                return buffer.ToArray();
            }
        }
    }
}
