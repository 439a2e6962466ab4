using System;
using System.IO;

namespace ObneVia
{
    /// <summary>
    /// A class for accessing an underlying <see cref="Stream"/>, for a type of connection (Serial, TCP, etc.).
    /// <para>
    /// This class give basic data access methods such as reading and writing of some
    /// data type, that data is not type-sensitive, i.e. any abstract <see cref="Stream"/> connection
    /// will be accessible. Is preferable to use the access class of a specific type, for validation
    /// and filtering of certain messages.
    /// </para>
    /// </summary>
    public class ConnectionAccess
    {
        private Stream _baseStream;
        private BinaryWriter _writerBinary;
        private BinaryReader _readerBinary;
        private StreamWriter _writerText;
        private StreamReader _readerText;
        private Object _writeLock = new Object();
        private Object _readLock = new Object();

        /// <summary>
        /// The stream is not checked here. A null stream passes through to StartAccess, and the
        /// reader and writer constructors reject it there.
        /// </summary>
        public ConnectionAccess(Stream stream)
        {
            _baseStream = stream;
            // All four readers and writers wrap this one stream, so the object is usable as soon
            // as construction ends.
            StartAccess();
        }

        /// <summary>
        /// The finalizer closes the readers and writers, and closing them also closes the shared
        /// base stream. Anyone else holding that stream will find it closed once this object is
        /// collected.
        /// </summary>
        ~ConnectionAccess()
        {
            CloseAccess();
        }

        /// <summary>
        /// Returns true only when the stream exists, the reader of the requested kind (binary or
        /// text) has been created, and the stream reports it can read.
        /// </summary>
        private bool CanUseRead(bool isBinary)
        {
            return _baseStream!=null &&
                   ((isBinary && _readerBinary!=null) || (!isBinary && _readerText!=null)) &&
                   _baseStream.CanRead;
        }

        /// <summary>
        /// The write-side counterpart of CanUseRead. It needs the stream, the binary or text
        /// writer, and CanWrite.
        /// </summary>
        private bool CanUseWrite(bool isBinary)
        {
            return _baseStream != null &&
                   ((isBinary && _writerBinary != null) || (!isBinary && _writerText != null)) &&
                    _baseStream.CanWrite;
        }

        /// <summary>
        /// Reads a <see cref="Boolean"/> with given timeout.
        /// <para>
        /// If timeout runs out, a read-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.ReadTimeout"/>
        public bool ReadBoolean(int timeOutInMiliSec)
        {
            // Reads lock on _readLock and writes lock on _writeLock. One read and one write can
            // therefore run at once, while two reads (or two writes) are serialized. This keeps a
            // multi-byte value from interleaving with another reader's bytes.
            lock(_readLock)
            {
                CanUseRead(true);
                // ReadTimeout lives on the shared stream, so it is set inside the read lock. That
                // way it cannot change under a read in progress. When CanTimeout is false the
                // value is ignored and the read may block indefinitely.
                if (_baseStream.CanTimeout) _baseStream.ReadTimeout = timeOutInMiliSec;
                // BinaryReader throws EndOfStreamException if the stream ends before a whole value
                // arrives.
                return _readerBinary.ReadBoolean();
            }
        }

        /// <summary>
        /// Reads a <see cref="Byte"/> with given timeout.
        /// <para>
        /// If timeout runs out, a read-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.ReadTimeout"/>
        public byte ReadByte(int timeOutInMiliSec)
        {
            lock(_readLock)
            {
                CanUseRead(true);
                if (_baseStream.CanTimeout) _baseStream.ReadTimeout = timeOutInMiliSec;
                // A timeout surfaces as the stream's exception. The reader does not translate it.
                return _readerBinary.ReadByte();
            }
        }

        /// <summary>
        /// Reads a <see cref="Array"/> of <see cref="Byte"/> with given timeout.
        /// <para>
        /// If timeout runs out, a read-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="count">Number of <see cref="Byte"/> to read</param>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.ReadTimeout"/>
        public byte[] ReadBytes(int count, int timeOutInMiliSec)
        {
            lock(_readLock)
            {
                CanUseRead(true);
                if (_baseStream.CanTimeout) _baseStream.ReadTimeout = timeOutInMiliSec;
                // BinaryReader.ReadBytes may return fewer than count bytes when the stream ends
                // first. Callers must check the returned length. A count of 0 returns an empty
                // array, and a negative count throws.
                return _readerBinary.ReadBytes(count);
            }
        }

        /// <summary>
        /// Reads a <see cref="Char"/> with given timeout.
        /// <para>
        /// If timeout runs out, a read-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.ReadTimeout"/>
        public char ReadChar(int timeOutInMiliSec)
        {
            lock(_readLock)
            {
                CanUseRead(true);
                if (_baseStream.CanTimeout) _baseStream.ReadTimeout = timeOutInMiliSec;
                // Chars are decoded with the reader's default UTF-8 encoding, so one char can
                // consume 1 to 3 bytes. For example, 'é' takes 2 bytes.
                return _readerBinary.ReadChar();
            }
        }

        /// <summary>
        /// Reads a <see cref="Array"/> of <see cref="Char"/> with given timeout.
        /// <para>
        /// If timeout runs out, a read-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="count">Number of <see cref="Char"/> to read</param>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.ReadTimeout"/>
        public char[] ReadChars(int count, int timeOutInMiliSec)
        {
            lock(_readLock)
            {
                CanUseRead(true);
                if (_baseStream.CanTimeout) _baseStream.ReadTimeout = timeOutInMiliSec;
                // Like ReadBytes, this may return fewer than count chars at end of stream.
                return _readerBinary.ReadChars(count);
            }
        }

        /// <summary>
        /// Reads a <see cref="Decimal"/> with given timeout.
        /// <para>
        /// If timeout runs out, a read-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.ReadTimeout"/>
        public decimal ReadDecimal(int timeOutInMiliSec)
        {
            lock(_readLock)
            {
                CanUseRead(true);
                if (_baseStream.CanTimeout) _baseStream.ReadTimeout = timeOutInMiliSec;
                // A decimal is read as 16 bytes in BinaryWriter's layout, so the peer must have
                // written it the same way.
                return _readerBinary.ReadDecimal();
            }
        }

        /// <summary>
        /// Reads a <see cref="Double"/> with given timeout.
        /// <para>
        /// If timeout runs out, a read-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.ReadTimeout"/>
        public double ReadDouble(int timeOutInMiliSec)
        {
            lock(_readLock)
            {
                CanUseRead(true);
                if (_baseStream.CanTimeout) _baseStream.ReadTimeout = timeOutInMiliSec;
                return _readerBinary.ReadDouble();
            }
        }

        /// <summary>
        /// Reads a <see cref="Int16"/> with given timeout.
        /// <para>
        /// If timeout runs out, a read-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.ReadTimeout"/>
        public Int16 ReadInt16(int timeOutInMiliSec)
        {
            lock (_readLock)
            {
                CanUseRead(true);
                if (_baseStream.CanTimeout) _baseStream.ReadTimeout = timeOutInMiliSec;
                // Multi-byte integers are little-endian, as BinaryReader defines. For example,
                // bytes 0x34 0x12 read as 0x1234.
                return _readerBinary.ReadInt16();
            }
        }

        /// <summary>
        /// Reads a <see cref="Int32"/> with given timeout.
        /// <para>
        /// If timeout runs out, a read-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.ReadTimeout"/>
        public Int32 ReadInt32(int timeOutInMiliSec)
        {
            lock(_readLock)
            {
                CanUseRead(true);
                if (_baseStream.CanTimeout) _baseStream.ReadTimeout = timeOutInMiliSec;
                return _readerBinary.ReadInt32();
            }
        }

        /// <summary>
        /// Reads a <see cref="Int64"/> with given timeout.
        /// <para>
        /// If timeout runs out, a read-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.ReadTimeout"/>
        public Int64 ReadInt64(int timeOutInMiliSec)
        {
            lock(_readLock)
            {
                CanUseRead(true);
                if (_baseStream.CanTimeout) _baseStream.ReadTimeout = timeOutInMiliSec;
                return _readerBinary.ReadInt64();
            }
        }

        /// <summary>
        /// Reads a <see cref="UInt16"/> with given timeout.
        /// <para>
        /// If timeout runs out, a read-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.ReadTimeout"/>
        public UInt16 ReadUInt16(int timeOutInMiliSec)
        {
            lock(_readLock)
            {
                CanUseRead(true);
                if (_baseStream.CanTimeout) _baseStream.ReadTimeout = timeOutInMiliSec;
                return _readerBinary.ReadUInt16();
            }
        }

        /// <summary>
        /// Reads a <see cref="UInt32"/> with given timeout.
        /// <para>
        /// If timeout runs out, a read-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.ReadTimeout"/>
        public UInt32 ReadUInt32(int timeOutInMiliSec)
        {
            lock(_readLock)
            {
                CanUseRead(true);
                if (_baseStream.CanTimeout) _baseStream.ReadTimeout = timeOutInMiliSec;
                return _readerBinary.ReadUInt32();
            }
        }

        /// <summary>
        /// Reads a <see cref="UInt64"/> with given timeout.
        /// <para>
        /// If timeout runs out, a read-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.ReadTimeout"/>
        public UInt64 ReadUInt64(int timeOutInMiliSec)
        {
            lock(_readLock)
            {
                CanUseRead(true);
                if (_baseStream.CanTimeout) _baseStream.ReadTimeout = timeOutInMiliSec;
                return _readerBinary.ReadUInt64();
            }
        }

        /// <summary>
        /// Reads a <see cref="SByte"/> with given timeout.
        /// <para>
        /// If timeout runs out, a read-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.ReadTimeout"/>
        public SByte ReadSByte(int timeOutInMiliSec)
        {
            lock(_readLock)
            {
                CanUseRead(true);
                if (_baseStream.CanTimeout) _baseStream.ReadTimeout = timeOutInMiliSec;
                return _readerBinary.ReadSByte();
            }
        }

        /// <summary>
        /// Reads a <see cref="Single"/> with given timeout.
        /// <para>
        /// If timeout runs out, a read-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.ReadTimeout"/>
        public Single ReadSingle(int timeOutInMiliSec)
        {
            lock(_readLock)
            {
                CanUseRead(true);
                if (_baseStream.CanTimeout) _baseStream.ReadTimeout = timeOutInMiliSec;
                return _readerBinary.ReadSingle();
            }
        }

        /// <summary>
        /// Reads a <see cref="String"/> with given timeout.
        /// <para>
        /// If timeout runs out, a read-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.ReadTimeout"/>
        public String ReadString(int timeOutInMiliSec)
        {
            lock(_readLock)
            {
                CanUseRead(true);
                if (_baseStream.CanTimeout) _baseStream.ReadTimeout = timeOutInMiliSec;
                // Expects a 7-bit-encoded length prefix followed by UTF-8 bytes, the format
                // Write(String) produces. For example, "Hi" is read from 02 48 69. Plain text
                // lines must be read with ReadLine instead.
                return _readerBinary.ReadString();
            }
        }

        /// <summary>
        /// Writes a <see cref="Boolean"/> with ending timeout.
        /// <para>
        /// If timeout runs out, a write-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.WriteTimeout"/>
        public void Write(Boolean value, int timeOutInMiliSec)
        {
            lock(_writeLock)
            {
                CanUseWrite(true);
                // WriteTimeout is set inside the write lock for the same reason reads set
                // ReadTimeout inside theirs.
                if (_baseStream.CanTimeout) _baseStream.WriteTimeout = timeOutInMiliSec;
                _writerBinary.Write(value);
                // Flushing after every value pushes it to the stream at once, so a peer waiting on
                // it is not left behind buffered data.
                _writerBinary.Flush();
            }
        }

        /// <summary>
        /// Writes a <see cref="Byte"/> with ending timeout.
        /// <para>
        /// If timeout runs out, a write-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.WriteTimeout"/>
        public void Write(Byte value, int timeOutInMiliSec)
        {
            lock(_writeLock)
            {
                CanUseWrite(true);
                if (_baseStream.CanTimeout) _baseStream.WriteTimeout = timeOutInMiliSec;
                _writerBinary.Write(value);
                _writerBinary.Flush();
            }
        }

        /// <summary>
        /// Writes a <see cref="Array"/> of <see cref="Byte"/> with ending timeout.
        /// <para>
        /// If timeout runs out, a write-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.WriteTimeout"/>
        public void Write(Byte[] value, int timeOutInMiliSec)
        {
            lock(_writeLock)
            {
                CanUseWrite(true);
                if (_baseStream.CanTimeout) _baseStream.WriteTimeout = timeOutInMiliSec;
                // A null array throws from BinaryWriter. Unlike Write(String), no length prefix is
                // written, so the reader must already know the count.
                _writerBinary.Write(value);
                _writerBinary.Flush();
            }
        }

        /// <summary>
        /// Writes a <see cref="Char"/> with ending timeout.
        /// <para>
        /// If timeout runs out, a write-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.WriteTimeout"/>
        public void Write(Char value, int timeOutInMiliSec)
        {
            lock(_writeLock)
            {
                CanUseWrite(true);
                if (_baseStream.CanTimeout) _baseStream.WriteTimeout = timeOutInMiliSec;
                _writerBinary.Write(value);
                _writerBinary.Flush();
            }
        }

        /// <summary>
        /// Writes a <see cref="Array"/> of <see cref="Char"/> with ending timeout.
        /// <para>
        /// If timeout runs out, a write-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.WriteTimeout"/>
        public void Write(Char[] value, int timeOutInMiliSec)
        {
            lock(_writeLock)
            {
                CanUseWrite(true);
                if (_baseStream.CanTimeout) _baseStream.WriteTimeout = timeOutInMiliSec;
                // Chars are encoded as UTF-8 without a length prefix. The byte count therefore
                // depends on the characters: "aé" becomes 3 bytes.
                _writerBinary.Write(value);
                _writerBinary.Flush();
            }
        }

        /// <summary>
        /// Writes a <see cref="Decimal"/> with ending timeout.
        /// <para>
        /// If timeout runs out, a write-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.WriteTimeout"/>
        public void Write(Decimal value, int timeOutInMiliSec)
        {
            lock(_writeLock)
            {
                CanUseWrite(true);
                if (_baseStream.CanTimeout) _baseStream.WriteTimeout = timeOutInMiliSec;
                _writerBinary.Write(value);
                _writerBinary.Flush();
            }
        }

        /// <summary>
        /// Writes a <see cref="Double"/> with ending timeout.
        /// <para>
        /// If timeout runs out, a write-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.WriteTimeout"/>
        public void Write(Double value, int timeOutInMiliSec)
        {
            lock(_writeLock)
            {
                CanUseWrite(true);
                if (_baseStream.CanTimeout) _baseStream.WriteTimeout = timeOutInMiliSec;
                _writerBinary.Write(value);
                _writerBinary.Flush();
            }
        }

        /// <summary>
        /// Writes a <see cref="Single"/> with ending timeout.
        /// <para>
        /// If timeout runs out, a write-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.WriteTimeout"/>
        public void Write(Single value, int timeOutInMiliSec)
        {
            lock(_writeLock)
            {
                CanUseWrite(true);
                if (_baseStream.CanTimeout) _baseStream.WriteTimeout = timeOutInMiliSec;
                _writerBinary.Write(value);
                _writerBinary.Flush();
            }
        }

        /// <summary>
        /// Writes a <see cref="Int32"/> with ending timeout.
        /// <para>
        /// If timeout runs out, a write-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.WriteTimeout"/>
        public void Write(Int32 value, int timeOutInMiliSec)
        {
            lock(_writeLock)
            {
                CanUseWrite(true);
                if (_baseStream.CanTimeout) _baseStream.WriteTimeout = timeOutInMiliSec;
                _writerBinary.Write(value);
                _writerBinary.Flush();
            }
        }

        /// <summary>
        /// Writes a <see cref="Int64"/> with ending timeout.
        /// <para>
        /// If timeout runs out, a write-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.WriteTimeout"/>
        public void Write(Int64 value, int timeOutInMiliSec)
        {
            lock(_writeLock)
            {
                CanUseWrite(true);
                if (_baseStream.CanTimeout) _baseStream.WriteTimeout = timeOutInMiliSec;
                _writerBinary.Write(value);
                _writerBinary.Flush();
            }
        }

        /// <summary>
        /// Writes a <see cref="SByte"/> with ending timeout.
        /// <para>
        /// If timeout runs out, a write-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.WriteTimeout"/>
        public void Write(SByte value, int timeOutInMiliSec)
        {
            lock(_writeLock)
            {
                CanUseWrite(true);
                if (_baseStream.CanTimeout) _baseStream.WriteTimeout = timeOutInMiliSec;
                _writerBinary.Write(value);
                _writerBinary.Flush();
            }
        }

        /// <summary>
        /// Writes a <see cref="Int16"/> with ending timeout.
        /// <para>
        /// If timeout runs out, a write-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.WriteTimeout"/>
        public void Write(Int16 value, int timeOutInMiliSec)
        {
            lock(_writeLock)
            {
                CanUseWrite(true);
                if (_baseStream.CanTimeout) _baseStream.WriteTimeout = timeOutInMiliSec;
                _writerBinary.Write(value);
                _writerBinary.Flush();
            }
        }

        /// <summary>
        /// Writes a <see cref="String"/> with ending timeout.
        /// <para>
        /// If timeout runs out, a write-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.WriteTimeout"/>
        public void Write(String value, int timeOutInMiliSec)
        {
            lock(_writeLock)
            {
                CanUseWrite(true);
                if (_baseStream.CanTimeout) _baseStream.WriteTimeout = timeOutInMiliSec;
                // The string is written with a 7-bit-encoded length prefix (ReadString format). A
                // null string throws from BinaryWriter.
                _writerBinary.Write(value);
                _writerBinary.Flush();
            }
        }

        /// <summary>
        /// Writes a <see cref="UInt32"/> with ending timeout.
        /// <para>
        /// If timeout runs out, a write-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.WriteTimeout"/>
        public void Write(UInt32 value, int timeOutInMiliSec)
        {
            lock(_writeLock)
            {
                CanUseWrite(true);
                if (_baseStream.CanTimeout) _baseStream.WriteTimeout = timeOutInMiliSec;
                _writerBinary.Write(value);
                _writerBinary.Flush();
            }
        }

        /// <summary>
        /// Writes a <see cref="UInt64"/> with ending timeout.
        /// <para>
        /// If timeout runs out, a write-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.WriteTimeout"/>
        public void Write(UInt64 value, int timeOutInMiliSec)
        {
            lock(_writeLock)
            {
                CanUseWrite(true);
                if (_baseStream.CanTimeout) _baseStream.WriteTimeout = timeOutInMiliSec;
                _writerBinary.Write(value);
                _writerBinary.Flush();
            }
        }

        /// <summary>
        /// Writes a <see cref="UInt16"/> with ending timeout.
        /// <para>
        /// If timeout runs out, a write-timeout exception is thrown, which inherits from <see cref="IOException"/>.
        /// </para>
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to block before throwing exception</param>
        /// <seealso cref="System.IO.Stream.WriteTimeout"/>
        public void Write(UInt16 value, int timeOutInMiliSec)
        {
            lock(_writeLock)
            {
                CanUseWrite(true);
                if (_baseStream.CanTimeout) _baseStream.WriteTimeout = timeOutInMiliSec;
                _writerBinary.Write(value);
                _writerBinary.Flush();
            }
        }

        /// <summary>
        /// Reads a line from underlying <see cref="Stream"/>, or until some timeout occurs.
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to wait</param>
        /// <returns>A line ended with carriage-return, new-line, carriage-return and new-line.</returns>
        public String ReadLine(int timeOutInMiliSec)
        {
            // The text reader and the binary reader share the stream but buffer separately.
            // StreamReader may pull bytes past the line into its own buffer, and later binary
            // reads will not see those bytes. Mixing both kinds of reads on one stream therefore
            // needs care.
            lock (_readLock)
            {
                CanUseRead(false);
                if (_baseStream.CanTimeout) _baseStream.ReadTimeout = timeOutInMiliSec;
                // Returns null once the stream has ended. The terminator ("\r", "\n" or "\r\n") is
                // not included in the result.
                return _readerText.ReadLine();
            }
        }

        /// <summary>
        /// Reads the underlying <see cref="Stream"/> to its end, or until some timeout occours.
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum duration of reading</param>
        /// <returns>All read data, as a <see cref="String"/></returns>
        public String ReadToEnd(int timeOutInMiliSec)
        {
            lock (_readLock)
            {
                CanUseRead(false);
                if (_baseStream.CanTimeout) _baseStream.ReadTimeout = timeOutInMiliSec;
                // Blocks until the stream ends, such as when the peer closes the connection. On an
                // open link with no timeout support this never returns.
                return _readerText.ReadToEnd();
            }
        }

        /// <summary>
        /// Writes some data to the underlying <see cref="Stream"/>, or until the given timeout.
        /// </summary>
        /// <param name="value">The data to write</param>
        /// <param name="timeOutInMiliSec">Maximum amount of time to wait</param>
        public void TWrite(Object value, int timeOutInMiliSec)
        {
            // Text writes share _writeLock with binary writes, so text and binary output never
            // interleave mid-call.
            lock (_writeLock)
            {
                CanUseWrite(false);
                if (_baseStream.CanTimeout) _baseStream.WriteTimeout = timeOutInMiliSec;
                // The object is written with ToString(). A null value writes nothing.
                _writerText.Write(value);
                // StreamWriter buffers internally, so without this Flush the text could sit unsent
                // until the buffer fills.
                _writerText.Flush();
            }
        }

        /// <summary>
        /// Writes using the format of <see cref="String.Format"/> with 1 argument, or until
        /// the given timeout occurrencures.
        /// </summary>
        /// <param name="format"><see cref="String.Format"/> format</param>
        /// <param name="arg0">Argument to put into the format's placeholder</param>
        /// <param name="timeOutInMiliSec">Maximum amount of time to wait</param>
        public void TWrite(String format, Object arg0, int timeOutInMiliSec)
        {
            lock (_writeLock)
            {
                CanUseWrite(false);
                if (_baseStream.CanTimeout) _baseStream.WriteTimeout = timeOutInMiliSec;
                // Formatting follows String.Format rules. A format referencing {1} with one
                // argument throws FormatException before anything is written.
                _writerText.Write(format, arg0);
                _writerText.Flush();
            }
        }

        /// <summary>
        /// Writes using the format of <see cref="String.Format"/> with
        /// any amount of arguments, or until the given timeout occurs.
        /// </summary>
        /// <param name="timeOutInMiliSec">Maximum amount of time to wait</param>
        /// <param name="format"><see cref="String.Format"/> format</param>
        /// <param name="arg">List of arguments</param>
        public void TWrite(int timeOutInMiliSec,String format, params object[] arg)
        {
            lock (_writeLock)
            {
                CanUseWrite(false);
                if (_baseStream.CanTimeout) _baseStream.WriteTimeout = timeOutInMiliSec;
                // The timeout comes first in this overload because a params array must be the last
                // parameter.
                _writerText.Write(format, arg);
                _writerText.Flush();
            }
        }

        /// <summary>
        /// Writes a subarray (values[index]...values[index + count - 1]) of chars to the text stream or
        /// until the given timeout.
        /// </summary>
        /// <param name="vals">Char array</param>
        /// <param name="index">Starting index of <paramref name="vals"/></param>
        /// <param name="count">Amount of elements to write from <paramref name="vals"/></param>
        /// <param name="timeOutInMiliSec">Maximum amount of time</param>
        public void TWrite(char[] vals, int index, int count, int timeOutInMiliSec)
        {
            lock(_writeLock)
            {
                CanUseWrite(false);
                if (_baseStream.CanTimeout) _baseStream.WriteTimeout = timeOutInMiliSec;
                // The index and count must lie within vals. For example, index 2 and count 3 on a
                // 4-element array throws ArgumentException.
                _writerText.Write(vals, index, count);
                _writerText.Flush();
            }
        }

        /// <summary>
        /// Writes using the format of <see cref="String.Format"/> with 2 arguments, or until
        /// the given timeout occurrencures.
        /// </summary>
        /// <param name="format"><see cref="String.Format"/> format</param>
        /// <param name="arg0">First argument to put into the format's placeholder</param>
        /// <param name="arg1">Second argument to put into the format's placeholder</param>
        /// <param name="timeOutInMiliSec">Maximum amount of time to wait</param>
        public void TWrite(String format, Object arg0, Object arg1, int timeOutInMiliSec)
        {
            lock (_writeLock)
            {
                CanUseWrite(false);
                if (_baseStream.CanTimeout) _baseStream.WriteTimeout = timeOutInMiliSec;
                _writerText.Write(format, arg0, arg1);
                _writerText.Flush();
            }
        }

        /// <summary>
        /// Writes using the format of <see cref="String.Format"/> with 3 arguments, or until
        /// the given timeout occurrencures.
        /// </summary>
        /// <param name="format"><see cref="String.Format"/> format</param>
        /// <param name="arg0">First argument to put into the format's placeholder</param>
        /// <param name="arg1">Second argument to put into the format's placeholder</param>
        /// <param name="arg2">Third argument to put into the format's placeholder</param>
        /// <param name="timeOutInMiliSec">Maximum amount of time to wait</param>
        public void TWrite(String format, Object arg0, Object arg1, Object arg2, int timeOutInMiliSec)
        {
            lock (_writeLock)
            {
                CanUseWrite(false);
                if (_baseStream.CanTimeout) _baseStream.WriteTimeout = timeOutInMiliSec;
                _writerText.Write(format, arg0, arg1, arg2);
                _writerText.Flush();
            }
        }

        /// <summary>
        /// Starts data access to the underlying <see cref="Stream"/>,
        /// this this class need only construct, but if is at "wait" state or
        /// "killed" state then it needs to be used. If this method is
        /// called more than once then a new, <b>undefined</b>, state
        /// of data access is set.
        /// </summary>
        private void StartAccess()
        {
            // The writers use the default UTF-8 encoding, and the text reader detects encoding
            // from a byte-order mark if one is present. Both sides of the link must agree on
            // encoding.
            _writerBinary = new BinaryWriter(_baseStream);
            _readerBinary = new BinaryReader(_baseStream);
            _writerText = new StreamWriter(_baseStream);
            _readerText = new StreamReader(_baseStream);
        }

        /// <summary>
        /// Closes all data and readers on underlaying <see cref="Stream"/>.
        /// </summary>
        private void CloseAccess()
        {
            // Closing the first writer closes the base stream. Later Close calls on the other
            // wrappers may then throw, which the empty catch swallows so that every field still
            // gets nulled.
            try
            {
                if (_writerBinary!=null) _writerBinary.Close();
                if (_readerBinary!=null) _readerBinary.Close();
                if (_writerText!=null) _writerText.Close();
                if (_readerText!=null) _readerText.Close();
            }
            catch (Exception) { }
            // Nulling the fields makes CanUseRead and CanUseWrite report false afterwards. It also
            // means a second call closes nothing.
            _writerBinary = null;
            _readerBinary = null;
            _writerText = null;
            _readerText = null;
        }
    }
}
