using System;
using System.IO;

namespace ObneVia.Connections
{
    /// <summary>
    /// A link to a device (serial, TCP), read and written as a <see cref="Stream"/> so that a
    /// <see cref="ConnectionAccess"/> can wrap it.
    /// <para>
    /// A connection is created by reflection from a <see cref="ConnectionParams"/>: its
    /// ConnectionType, and the public constructor that matches its ParameterTypes. Reads block
    /// until data arrives; a read that outlasts ReadTimeout throws <see cref="TimeoutException"/>,
    /// and -1 means no limit.
    /// </para>
    /// </summary>
    public abstract class Connection : Stream
    {
        private int _readTimeout = -1;
        private int _writeTimeout = -1;

        /// <summary>
        /// Opens the link. A link that cannot be opened stays closed (IsConnected false) and the
        /// reason goes to Trace; opening an open link throws SEExceptionConnectionAlreadyOpen.
        /// </summary>
        public abstract void OpenConnection();

        /// <summary>
        /// Closes the link; closing a closed link does nothing.
        /// </summary>
        public abstract void CloseConnection();

        /// <summary>
        /// Gets whether the link is open.
        /// </summary>
        public abstract bool IsConnected { get; }

        /// <summary>
        /// Gets whether the other end is a remote device (TCP).
        /// </summary>
        public abstract bool RemoteConnection { get; }

        public override bool CanRead
        {
            get { return IsConnected; }
        }

        public override bool CanWrite
        {
            get { return IsConnected; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanTimeout
        {
            get { return true; }
        }

        /// <summary>
        /// Milliseconds a read waits for data; -1 waits without limit.
        /// </summary>
        public override int ReadTimeout
        {
            get { return _readTimeout; }
            set { _readTimeout = value; }
        }

        /// <summary>
        /// Milliseconds a write may take; -1 means no limit.
        /// </summary>
        public override int WriteTimeout
        {
            get { return _writeTimeout; }
            set { _writeTimeout = value; }
        }

        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes go straight to the link, so there is nothing to flush.
        /// </summary>
        public override void Flush()
        {
        }

        /// <summary>
        /// Close and Dispose close the link.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CloseConnection();
            }
            base.Dispose(disposing);
        }
    }
}
