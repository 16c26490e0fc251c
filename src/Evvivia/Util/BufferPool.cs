/*
 * Reuses byte arrays. GetBuffer takes the first stored buffer and leaves a null slot in its place,
 * or allocates a new array of the configured size if none is stored. ReturnBuffer fills the first
 * null slot, or appends when no slot is null.
 */
using System;
using System.Collections.Generic;

namespace Evvivia.Util {
    public class BufferPool {
        private List<byte[]> _pool;
        private int _bufferSize;
        
        public BufferPool(int bufferSize, int capacity) {
            _bufferSize = bufferSize;
            // The capacity only presizes the list; the list grows past it as buffers are returned.
            _pool = new List<byte[]>(capacity);
        }
        
        public byte[] GetBuffer() {
            var index = _pool.FindIndex(buffer => (buffer != null));
            if(index >= 0) {
                var buffer = _pool[index];
                _pool[index] = null;
                return buffer;
            }
            return new byte[_bufferSize];
        }
        
        public void ReturnBuffer(byte[] buffer) {
            var index = _pool.IndexOf(null);
            if(index >= 0) {
                _pool[index] = buffer;
            } else {
                _pool.Add(buffer);
            }
        }
    }
}
