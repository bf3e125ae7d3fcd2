using System;
using System.IO;

namespace Fluffy.Archive.DragDropEngine
{
    /// <summary>
    /// The stream an entry is extracted into: it queues each write for its ZipStream.
    /// </summary>
    internal class ZipStreamWrapper : Stream
    {
        private readonly ZipStream _stream;
        private long _length;
        private long _position;

        public ZipStreamWrapper(ZipStream stream)
        {
            _stream = stream;
        }

        /// <summary>
        /// Sets the length of both streams; the queue is finished once that much is written.
        /// </summary>
        public override void SetLength(long value)
        {
            _length = value;
            _stream.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            var data = new byte[count];
            Buffer.BlockCopy(buffer, offset, data, 0, count);
            _position += count;
            _stream.Enqueue(data, _position >= _length);
        }

        public override bool CanRead
        {
            get { return false; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return true; }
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

        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }
    }
}
