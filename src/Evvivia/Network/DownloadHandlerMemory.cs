/*
 * Collects a response body in a MemoryStream for the HttpWebRequest path; CompleteContent marks it
 * done and data returns a copy of the bytes.
 */
using System.IO;

namespace Evvivia.Network
{
    sealed class DownloadHandlerMemory : System.IDisposable, IDownloadHandler
    {
        MemoryStream _memoryStream;

        public DownloadHandlerMemory()
        {
            _memoryStream = new MemoryStream();
        }

        public byte[] data {
            get {
                return _memoryStream.ToArray();
            }
        }

        public bool IsDone { get; set; }

        public bool IsError { get { return false; } }

        public void Dispose()
        {
            _memoryStream.Dispose();
        }

        public void ReceiveContentLength(int contentLength)
        {
            _memoryStream.SetLength(0);
            // Preallocates for the announced length; an unknown length arrives as 0 and the stream
            // then grows as writes come in.
            _memoryStream.Capacity = contentLength;
        }

        public bool ReceiveData(byte[] data, int dataLength)
        {
            _memoryStream.Write(data, 0, dataLength);
            return true;
        }

        public void CompleteContent()
        {
            IsDone = true;
        }
    }
}
