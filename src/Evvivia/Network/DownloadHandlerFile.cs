/*
 * Streams a Unity download to a file on a thread-pool worker and can check its MD5. Unity's
 * ReceiveData pushes each chunk into a concurrent ring buffer and signals an AutoResetEvent. The
 * worker drains that buffer in chunks of up to 8 KiB, writing and hashing as it goes.
 * CompleteContent or Dispose raises the finish flag. The worker exits once the buffer is empty,
 * publishes IsError, RealHash and IsHashDiffered, and sets IsDone last in its finally block, which
 * is why request code waits on IsDone. Receive buffers and ring-buffer storage come from separate
 * pools sized by the downloader's MaxParallel.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Experimental.Networking;
using Evvivia.Util;
using System.Threading;
using System.Security.Cryptography;
using System;

namespace Evvivia.Network
{

    sealed class DownloadHandlerFile : DownloadHandlerScript
    {
        static readonly string Tag = "Evvivia/DownloadHandlerFile";
        const int BufferLength = 128 * 1024;
        /// <summary>
        /// Pool of 128 KiB buffers handed to Unity as the preallocated receive buffer; its
        /// initializer reads EvviviaManager.Internal._downloader, so that object must exist before
        /// the first Create.
        /// </summary>
        static readonly BufferPool Buffers = new BufferPool(BufferLength, EvviviaManager.Internal._downloader.MaxParallel);
        static byte[] EmptyBytes = new byte[] {};

        float _progress;
        int _length;
        int _received;
        byte[] _buffer;
        Worker _worker;

        public bool IsDone {
            get;
            private set;
        }
        public bool IsError { 
            get;
            private set;
        }

        public string ErrorMessage {
            get;
            private set;
        }

        public bool IsHashDiffered {
            get;
            private set;
        }

        public string RealHash {
            get;
            private set;
        }

        /// <summary>
        /// A null or empty md5 turns hashing off, and RealHash and IsHashDiffered then stay unset.
        /// </summary>
        public static DownloadHandlerFile Create(string path, string md5)
        {
            return new DownloadHandlerFile(path, md5, Buffers.GetBuffer());
        }

        /// <summary>
        /// Ignores a second call because _buffer is null by then; it only flags the worker to
        /// finish, so pending bytes are still written and IsDone turns true later on the worker
        /// thread.
        /// </summary>
        public void Dispose()
        {
            if (_buffer == null)
                return;
            _worker.Finsh();
            Buffers.ReturnBuffer(_buffer);
            _buffer = null;
        }

        /// <summary>
        /// After IsDone, incoming bytes are dropped but still acknowledged; progress is tracked
        /// only with a known length, e.g. 32768 of 131072 bytes gives 0.25, and otherwise stays 0
        /// until CompleteContent sets 1.
        /// </summary>
        protected override bool ReceiveData(byte[] data, int dataLength)
        {
            if (IsDone)
            {
                return true;
            }
            if (_length > 0)
            {
                _received += dataLength;
                _progress = (float)_received / _length;
            }
            _worker.WriteAsync(data, dataLength);
            return true;
        }

        protected override void CompleteContent()
        {
            _progress = 1f;
            _worker.Finsh();
        }

        protected override void ReceiveContentLength(int contentLength)
        {
            _length = contentLength;
        }

        protected override float GetProgress()
        {
            return _progress;
        }

        sealed class Worker
        {
            const int WriteBufferLength = 8192;
            /// <summary>
            /// One write buffer for every worker; the lock keeps two workers from filling it at the
            /// same time.
            /// </summary>
            static readonly byte[] SharedWriteBuffer = new byte[WriteBufferLength];
            /// <summary>
            /// Separate pool for ring-buffer storage, taken on the constructing thread and returned
            /// on the worker thread, hence the locks around both.
            /// </summary>
            static BufferPool Buffers = new BufferPool(BufferLength, EvviviaManager.Internal._downloader.MaxParallel);
            readonly DownloadHandlerFile _handler;
            readonly string _path;
            readonly string _md5;
            readonly AutoResetEvent _resetEvent;
            volatile bool _finish;
            ConcurrentRingBuffer _buffer;

            public Worker(DownloadHandlerFile handler, string path, string md5)
            {
                this._handler = handler;
                this._path = path;
                _md5 = md5;
                // Created signalled, so the first wait passes at once; the loop rechecks the
                // buffer length after every wake.
                _resetEvent = new AutoResetEvent(true);
                lock(Buffers)
                {
                    _buffer = new Evvivia.Util.ConcurrentRingBuffer(Buffers.GetBuffer());
                }
                ThreadPool.QueueUserWorkItem(Main);

            }

            private void Main(object state)
            {
                try
                {
                    // FileMode.Create truncates any existing file at the path.
                    var stream = new FileStream(_path, FileMode.Create, FileAccess.Write);
                    MD5 hasher = null;
                    var totalWritten = 0;
                    if (!string.IsNullOrEmpty(_md5))
                    {
                        hasher = new MD5CryptoServiceProvider();
                        hasher.Initialize();
                    }
                    using (stream)
                    {
                        while (true)
                        {
                            // Sleeps only when there is no data and no finish request; because the
                            // break needs both an empty buffer and _finish, data written before
                            // Finsh is drained before the worker exits.
                            if (_buffer.Length == 0 && !_finish)
                            {
                                _resetEvent.WaitOne();
                            }
                            var size = _buffer.Length;
                            if (size == 0 && _finish)
                                break;
                            lock (SharedWriteBuffer)
                            {
                                // Example: 20000 pending bytes are written as 8192, 8192 and 3616
                                // over three passes.
                                var writeLen = Math.Min(WriteBufferLength, size);
                                totalWritten += writeLen;
                                _buffer.Read(SharedWriteBuffer, writeLen);
                                try
                                {
                                    stream.Write(SharedWriteBuffer, 0, writeLen);
                                }
                                catch (Exception e)
                                {
                                    // A failed write ends the worker; the using closes the file
                                    // and the finally still returns the buffer and sets IsDone.
                                    SetError(e);
                                    return;
                                }
                                if (hasher != null)
                                {
                                    hasher.TransformBlock(SharedWriteBuffer, 0, writeLen, null, 0);
                                }
                            }
                        }
                    }
                    if (hasher != null)
                    {
                        hasher.TransformFinalBlock(EmptyBytes, 0, 0);
                        _handler.RealHash = Util.Bytes.ByteArrayToHexString(hasher.Hash);
                        // Plain string comparison, so the expected md5 must use the same hex
                        // casing as ByteArrayToHexString.
                        _handler.IsHashDiffered = _handler.RealHash != _md5;
                    }
                    return;
                }
                catch (Exception e)
                {
                    SetError(e);
                    return;
                }
                finally
                {
                    // Runs on every exit path, including errors, so anything waiting on IsDone
                    // always gets released.
                    lock(Buffers)
                    {
                        Buffers.ReturnBuffer(_buffer.GetBuffer());
                    }
                    _handler.IsDone = true;
                }
            }

            public void WriteAsync(byte[] buffer, int count)
            {
                _buffer.Write(buffer, count);
                _resetEvent.Set();
            }

            public void Finsh()
            {
                _finish = true;
                _resetEvent.Set();
            }

            private void SetError(Exception e)
            {
                EvviviaManager.Logger.Log(Tag, "Exception: " + e.ToString());
                // Only the first error's message is kept.
                if (_handler.IsError == false)
                {
                    _handler.IsError = true;
                    _handler.ErrorMessage = e.Message;
                }
            }
        }

        private DownloadHandlerFile(string path, string md5, byte[] buffer)
            : base(buffer)
        {
            _buffer = buffer;
            _worker = new DownloadHandlerFile.Worker(this, path, md5);
        }
    }
}
