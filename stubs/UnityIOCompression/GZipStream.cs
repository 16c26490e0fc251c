// Stands in for Unity.IO.Compression (a GZip stream library for the engine): hands the work to
// System.IO.Compression.
using System.IO;

namespace Unity.IO.Compression
{
    public enum CompressionMode { Decompress = 0, Compress = 1 }

    public class GZipStream : System.IO.Compression.GZipStream
    {
        public GZipStream(Stream stream, CompressionMode mode)
            : base(stream, (System.IO.Compression.CompressionMode)(int)mode) { }

        public GZipStream(Stream stream, CompressionMode mode, bool leaveOpen)
            : base(stream, (System.IO.Compression.CompressionMode)(int)mode, leaveOpen) { }
    }
}
