/*
 * Holds a growable circular byte queue. Write appends at _tail, first enlarging the array under
 * _lock when the data would not fit, and Read consumes from _head under the same lock. _len counts
 * the stored bytes and is changed through Interlocked.
 */
using System;

namespace Evvivia.Util
{
    public class ConcurrentRingBuffer
    {
        public ConcurrentRingBuffer(int length) : this(new byte[length]) { }
        public ConcurrentRingBuffer(byte[] buffer) {
            _buffer = buffer;
            _bufferLength = buffer.Length;
        }

        public int Length { get { return _len; } }

        public void Write(byte[] srcBuffer, int count) {
            var expectedLength = _len + count;
            if(expectedLength > _bufferLength) {
                lock(_lock) {
                    var newLength = _bufferLength;
                    // Doubles until the data fits, e.g. an 8-byte array holding 6 bytes with a
                    // write of 5 needs 11, so it becomes 16.
                    for(; expectedLength > newLength; newLength *= 2)
                        ;//do nothing;
                    
                    var newBuffer = new byte[newLength];
                    
                    //move to new buffer;
                    if(_len > 0) {
                        // Copies the stored bytes, unwrapped, to the front of the new array, so
                        // afterwards _head is 0 and _tail is _len.
                        _Read(newBuffer, _len);
                    }
                    
                    _buffer = newBuffer;
                    _bufferLength = newLength;
                    
                    _head = 0;
                    _tail = _len;
                }
            }
            
            // Fills to the end of the array and wraps the rest to index 0, e.g. length 8, tail 6,
            // count 5: 2 bytes go at 6..7, 3 at 0..2, and tail becomes 3.
            if(_tail + count > _bufferLength) {
                var firstCopyAmount = _bufferLength - _tail;
                Buffer.BlockCopy(srcBuffer, 0, _buffer, _tail, firstCopyAmount);
                _tail = count - firstCopyAmount;
                Buffer.BlockCopy(srcBuffer, firstCopyAmount, _buffer, 0, _tail);
            } else {
                Buffer.BlockCopy(srcBuffer, 0, _buffer, _tail, count);
                _tail += count;
            }
            
            System.Threading.Interlocked.Add(ref _len, count);
        }
        
        public void Read(byte[] dstBuffer, int count) {
            lock(_lock) {
                _Read(dstBuffer, count);
                
                System.Threading.Interlocked.Add(ref _len, -count);
                
                // _head wraps by subtracting the array length once after it passes the end.
                _head += count;
                if(_head >= _bufferLength) {
                    _head -= _bufferLength;
                }
            }
        }

        /// <summary>
        /// Copies count bytes starting at _head into dstBuffer from index 0, in two pieces when
        /// they wrap, without moving any position.
        /// </summary>
        void _Read(byte[] dstBuffer, int count) {
            if(_head + count > _bufferLength) {
                var firstCopyAmount = _bufferLength - _head;
                Buffer.BlockCopy(_buffer, _head, dstBuffer, 0, firstCopyAmount);
                Buffer.BlockCopy(_buffer, 0, dstBuffer, firstCopyAmount, count - firstCopyAmount);
            } else {
                Buffer.BlockCopy(_buffer, _head, dstBuffer, 0, count);
            }
        }
        
        /// <summary>
        /// Returns the backing array itself, laid out circularly from _head.
        /// </summary>
        public byte[] GetBuffer() {
            return _buffer;
        }

        readonly object _lock = new object();
        byte[] _buffer;
        int _bufferLength;
        volatile int _head;
        volatile int _tail;
        int _len;
    }
}
