/*
 * Wraps a byte array as a request body with a null content type; Dispose has nothing to release.
 */
using System;

namespace Evvivia.Network
{
	sealed class UploadHandlerMemory : IDisposable, IUploadHandler
    {
        public UploadHandlerMemory(byte[] data)
        {
            this.data = data;
        }

        public string contentType { get { return null; } }

        public byte[] data {
            get;
            private set;
        }

        public void Dispose()
        {
            
        }
    }
}
