/*
 * Wraps another stream and flips every bit of the bytes passing through it, inverting data after
 * it is read and before it is written, so bytes written through one wrapper read back unchanged
 * through another. Position, length, seeking and flushing go straight to the wrapped stream,
 * because inversion keeps every byte at its place.
 */
using System.IO;

namespace InstanceHolders
{
    internal sealed class InvertingStream : Stream
    {
        private Stream baseStream;

        internal InvertingStream(Stream d)
        {
            baseStream = d;
        }

        public override bool CanRead
        {
            get {
                return baseStream.CanRead;
            }
        }

        public override bool CanSeek
        {
            get {
                return baseStream.CanSeek;
            }
        }

        public override bool CanWrite
        {
            get {
                return baseStream.CanWrite;
            }
        }

        public override void Flush()
        {
            baseStream.Flush();
        }

        public override long Length
        {
            get {
                return baseStream.Length;
            }
        }

        public override long Position
        {
            get {
                return baseStream.Position;
            }
            set {
                baseStream.Position = value;
            }
        }

        /// <summary>
        /// Only the bytes actually read are inverted, in place in the caller's buffer, so 0x0F
        /// becomes 0xF0; a read of 0 at the end of the stream changes nothing.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            int read = baseStream.Read(buffer, offset, count);
            for(int i = 0; i < read; i++) {
                buffer[offset + i] = (byte)~buffer[offset + i];
            }

            return read;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return baseStream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            baseStream.SetLength(value);
        }

        /// <summary>
        /// The caller's buffer is left as it was: a new array of count bytes, starting at index 0,
        /// holds the inverted copy that is written.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            byte[] inverted = new byte[count];
            for(int i = 0; i < count; i++) {
                inverted[i] = (byte)~buffer[offset + i];
            }

            baseStream.Write(inverted, 0, count);
        }
    }
}
