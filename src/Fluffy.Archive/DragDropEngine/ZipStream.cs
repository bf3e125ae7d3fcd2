using System;
using System.IO;

namespace Fluffy.Archive.DragDropEngine
{
    /// <summary>
    /// The stream a drop target reads one archive entry from. The entry is extracted into its
    /// ZipStreamWrapper only when the target first reads, and Read hands on the written bytes in
    /// order, waiting for them.
    /// </summary>
    internal class ZipStream : Stream
    {
        private readonly SyncQueue<byte[]> _queue = new SyncQueue<byte[]>();
        private byte[] _chunk = new byte[0];
        private int _chunkOffset;
        private long _position;
        private long _length;
        private bool _isReading;

        public event Action OnFirstRead;
        public event Action<int> ProgressChanged;

        internal void Enqueue(byte[] data, bool isFinished)
        {
            _queue.Enqueue(data, isFinished);
        }

        /// <summary>
        /// Fills the buffer as far as the entry goes, waiting for the extracted bytes; returns 0
        /// once Length bytes have been read, at once for an empty entry.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            if (!_isReading)
            {
                _isReading = true;
                if (OnFirstRead != null)
                {
                    OnFirstRead();
                }
            }

            int read = 0;
            while (read < count && _position < _length)
            {
                if (_chunkOffset == _chunk.Length)
                {
                    _chunk = _queue.Dequeue();
                    _chunkOffset = 0;
                    if (_chunk == null)
                    {
                        break;
                    }
                }

                int copied = Math.Min(count - read, _chunk.Length - _chunkOffset);
                Buffer.BlockCopy(_chunk, _chunkOffset, buffer, offset + read, copied);
                _chunkOffset += copied;
                _position += copied;
                read += copied;
            }

            if (read > 0 && ProgressChanged != null)
            {
                ProgressChanged(read);
            }
            return read;
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override long Length
        {
            get { return _length; }
        }

        public override long Position
        {
            get { return _position; }
            set { throw new NotSupportedException(); }
        }

        public override void SetLength(long value)
        {
            _length = value;
        }

        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }
    }
}
