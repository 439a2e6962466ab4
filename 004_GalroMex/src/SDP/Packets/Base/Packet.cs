using System;
using System.IO;

namespace GalroMex.SDP.Packets.Base
{
	/// <summary>
	/// This is the basic Packet definition that every other packet should derive from.
	/// </summary>
	public class Packet
	{
        protected enum ReceivePacketState
        {
			PACKET_READ_BARKER = 0,
			/// <summary>
			/// This state reads the first byte of the Length.
			/// </summary>
			PACKET_READ_LEN1,
			/// <summary>
			/// This state reads the second byte of the Length.
			/// </summary>
			PACKET_READ_LEN2,
			/// <summary>
			/// This state reads the first byte of the Negative Length (for
			/// comparison).
			/// </summary>
			PACKET_READ_NLEN1,
			/// <summary>
			/// This state reads the second byte of the Negative Length (for
			/// comparison).
			/// </summary>
			PACKET_READ_NLEN2,
			/// <summary>
			/// This state reads the first byte of the packet ID.
			/// </summary>
			PACKET_READ_ID1,
			/// <summary>
			/// This state reads the second byte of the packet ID.
			/// </summary>
			PACKET_READ_ID2,
			/// <summary>
			/// Byte 1 of the source for this packet.  This is a little-
			/// endian uint.
			/// </summary>
			PACKET_READ_SRC1,
			/// <summary>
			/// Byte 2 of the source for this packet.  This is a little-
			/// endian uint.
			/// </summary>
			PACKET_READ_SRC2,
			/// <summary>
			/// Byte 3 of the source for this packet.  This is a little-
			/// endian uint.
			/// </summary>
			PACKET_READ_SRC3,
            /// <summary>
            /// Byte 4 of the source for this packet.  This is a little-
            /// endian uint.
            /// </summary>
            PACKET_READ_SRC4,
			/// <summary>
			/// Byte 1 of the destination for this packet.  This is a little-
			/// endian uint.
			/// </summary>
			PACKET_READ_DST1,
			/// <summary>
			/// Byte 2 of the destination for this packet.  This is a little-
			/// endian uint.
			/// </summary>
			PACKET_READ_DST2,
			/// <summary>
			/// Byte 3 of the destination for this packet.  This is a little-
			/// endian uint.
			/// </summary>
			PACKET_READ_DST3,
			/// <summary>
			/// Byte 4 of the destination for this packet.  This is a little-
			/// endian uint.
			/// </summary>
			PACKET_READ_DST4,
			/// <summary>
			/// Byte 1 of the Code, this is an unsigned short
			/// </summary>
			PACKET_READ_CODE1,
			/// <summary>
			/// Byte 2 of the Code, this is an unsigned short
			/// </summary>
			PACKET_READ_CODE2,
			/// <summary>
			/// This state is used if the header indicates that there
			/// is data in this packet.
			/// </summary>
			PACKET_READ_DATA,
			/// <summary>
			/// This state reads the first byte of the CRC checksum
			/// from the header.
			/// </summary>
			PACKET_READ_CRC1,
			/// <summary>
			/// This state reads the second byte of the CRC checksum
			/// from the header.
			/// </summary>
			PACKET_READ_CRC2,
			/// <summary>
			/// The count of states in this enumeration.
			/// </summary>
			COUNT
		};

        public const int BARKER_LENGTH_UNDEFINED = -1;
        public const uint LENGTH_DATA_BUFFER_DEFAULT = 512;
        public const uint LENGTH_DATA_STRING_VALUE_MAX = 40; // greatest length (in chars) that Data can be and be considered a STRING_VALUE.  Numbers don't count.

		public static int generalInt = 0;

		#region Private buffer fields

		private byte[]	m_barker;
		private uint		m_maxDataBufferLength = 0;

		#endregion Private buffer fields

		#region Private member fields

		// packet members
		private byte[]			m_data = null;

		protected ushort		m_notLength = 0;
		/// <summary>
		/// Payload length taken from the header; the data state stops when Length climbs back to
		/// it.
		/// </summary>
		protected int			m_expectedLength = 0;
		protected ushort		m_tempCRC = 0;
		private bool			m_shouldWaitForReceive = false;
		#endregion Private member fields

		#region Private header and stream fields

		private PacketVersion	m_packetVersion;

		// packet header members
		private ushort			m_id = 0;
		private int				m_length = 0;
		private ushort			m_opCode = 0;
		private uint			m_src = 0;
		private uint			m_dst = 0;

		//vars for writer and reader protocol
		private MemoryStream	m_memStream;
		private BinaryWriter	m_writer;
		private BinaryReader	m_reader;

		// receiving packet fields
		private ReceivePacketState	m_packetReceiveState = ReceivePacketState.PACKET_READ_BARKER;
		private int					m_internalBarkerState = 0;
		private bool				m_isParsingDone = false;
		private ushort				m_expectedResponseOpCode = 0;

		#endregion Private header and stream fields

		#region Factory methods

		public static Packet GetNewPacket( PacketVersion version, uint maxDataBufferLength )
		{
			// Returns null for any version other than A or B, so callers must check the result.
			switch ( version )
			{
				case PacketVersion.A:
				{
					return new PacketA( maxDataBufferLength );
				}
				case PacketVersion.B:
				{
					return new PacketB( maxDataBufferLength );
				}
				default:
				{
					return null;
				}
			}
		}

		public static Packet GetNewPacket( Packet packet )
		{
			switch ( packet.PacketVersion )
			{
				case PacketVersion.A:
				{
					return new PacketA( packet );
				}
				case PacketVersion.B:
				{
					return new PacketB( packet );
				}
				default:
				{
					return null;
				}
			}
		}

		#endregion Factory methods

		#region Public properties

		public byte[] Barker
		{
			get
			{
				return m_barker;
			}

			set
			{
				m_barker = value;
			}
		}

		public int BarkerLength
		{
			get
			{
				// -1 means no barker was set; Parse treats that as done rather than trying to
				// sync.
				int result = BARKER_LENGTH_UNDEFINED;
				if ( m_barker != null )
				{
					result = m_barker.Length;
				}
				return result;
			}
		}

		public PacketVersion PacketVersion
		{
			get
			{
				return m_packetVersion;
			}
		}

		public ushort ID
		{
			get
			{
				return m_id;
			}

			set
			{
				m_id = value;
			}
		}

		public ushort OpCode
		{
			get
			{
				return m_opCode;
			}

			set
			{
				m_opCode = value;
			}
		}

		public uint Source
		{
			get
			{
				return m_src;
			}

			set
			{
				m_src = value;
			}
		}

		public uint Destination
		{
			get
			{
				return m_dst;
			}

			set
			{
				m_dst = value;
			}
		}

		public int Length
		{
			get
			{
				return m_length;
			}

			set
			{
				m_length = value;
			}
		}

		public byte[] Data
		{
			get
			{
				return m_data;
			}
		}

		public ushort ExpectedOpCode
		{
			get
			{
				return m_expectedResponseOpCode;
			}

			set
			{
				m_expectedResponseOpCode = value;
			}
		}

        public bool WaitForReceive
        {
            get
            {
                return m_shouldWaitForReceive;
            }

            set
            {
                m_shouldWaitForReceive = value;
            }
        }

		protected ReceivePacketState ReceiveState
		{
			get
			{
				return m_packetReceiveState;
			}
		}

		protected int InternalBarkerState
		{
			get
			{
				return m_internalBarkerState;
			}
		}

        public bool ParsingDone
        {
            get
            {
                return m_isParsingDone;
            }

            set
            {
                m_isParsingDone = value;
            }
        }
		#endregion Public properties

		#region Constructors/Destructors

		public Packet( PacketVersion version, byte[] barker, uint maxDataBufferLength )
		{
			m_barker = barker;
			m_packetVersion = version;
			m_maxDataBufferLength = maxDataBufferLength;

			// The buffer is allocated here at maxDataBufferLength bytes and Length starts at 0. A
			// null barker makes Parse report done on every byte.
			this.SetupDataStream();			// 2 birds with one stone
		}

        public virtual void Reset()
        {
            this.ID = 0;
            this.OpCode = 0;
            this.Source = 0;
            this.Destination = 0;

            // After Reset the packet is marked as waiting for a reply, and its receive state,
            // buffer and barker match all start over.
            this.WaitForReceive = true;

            this.StateReset();			// 2 birds with one stone
        }

		private void SetupDataStream()
		{
			// We set up a stream to write (MemStream) on top of our Data buffer,
			// we then create a BinaryWriter/BinaryReader to write and read to
			// the MemStream.  Considering we don't know how long the Data buffer
			// will actually be filled (what length) until after the packet is
			// sent out, we have to keep track of the Length in a separate variable.

			m_data = new byte[m_maxDataBufferLength];
			// The stream wraps a fixed array and cannot grow, so writing past maxDataBufferLength
			// bytes throws NotSupportedException. Writer and reader share this one stream
			// position.
			m_memStream = new MemoryStream( m_data );
			m_writer = new BinaryWriter( m_memStream );
			m_reader = new BinaryReader( m_memStream );
		}

		private void ReleaseDataStream()
		{
			if ( m_writer != null )
			{
				m_writer = null;
			}
			if ( m_reader != null )
			{
				m_reader = null;
			}
			if ( m_memStream != null )
			{
				m_memStream.Close();
				m_memStream.Dispose();
				m_memStream = null;
			}
			m_data = null;
		}

		/// <summary>
		/// This serves as a way to copy an existing packet in a way that is not as 
		/// messy as doing a memcpy.  (the .Net framework doesn't allow pointer reference
		/// to this type ).
		/// </summary>
		/// <param name="packet">The existing packet that this packet will copy.</param>
		public Packet( Packet packet ) : this( packet.PacketVersion, packet.Barker, (uint)packet.Data.Length )
		{
			this.m_packetVersion = packet.PacketVersion;
			this.m_id = packet.ID;
			this.m_length = packet.Length;
			this.m_opCode = packet.OpCode;
			this.m_src = packet.Source;
			this.m_dst = packet.Destination;
			// The copy shares the source's data array rather than cloning it, so writes through
			// either packet change both, and the buffer built by the chained constructor is
			// dropped. The source must have a non-null Data, because its length is read before
			// this body runs.
			this.m_data = packet.Data;
			
			if ( m_data != null )
			{
				this.m_memStream = new MemoryStream( this.m_data );
				this.m_writer = new BinaryWriter( this.m_memStream );
				this.m_reader = new BinaryReader( this.m_memStream );
			}

			this.m_packetReceiveState = packet.m_packetReceiveState;
			this.m_expectedResponseOpCode = packet.ExpectedOpCode;
			this.m_shouldWaitForReceive = packet.WaitForReceive;
			this.m_isParsingDone = packet.ParsingDone;
		}
		
		#endregion Constructors/Destructors

		#region SDP Write section
		/// <summary>
		/// All Write operations to the data stream use this method.
		/// </summary>
		/// <param name="data">Data.</param>
		public void Append( object data )
		{
			// A null argument throws here. Types not listed below are not written and leave Length
			// unchanged.
			Type dataType = data.GetType();
			// if the object type is a string...
			if ( dataType == typeof( System.String ) )
			{
				// Append to the buffer each character of the string.
				for ( int i = 0, j = ((string)data).Length; i < j; i++ )
				{
					// Each char keeps only its low 8 bits, and a single zero byte then ends the
					// string for RetrieveString to stop on.
					byte strChar = (byte)((string)data)[ i ];
					this.m_writer.Write( strChar );
					this.m_length++;
				}
				this.m_writer.Write( (char)0 );		// terminate.
				this.m_length++;
			}
			// if the object type is a char...
			else if ( dataType == typeof( System.Char ) )
			{
				// Like a string's chars, it keeps only its low 8 bits and takes one byte.
				this.m_writer.Write( (byte)(char) data );
				this.m_length += ( sizeof( System.Byte ) );
			}
			// if the object type is a byte...
			else if ( dataType == typeof( System.Byte ) )
			{
				this.m_writer.Write( (byte) data );
				this.m_length += ( sizeof( System.Byte ) );
			}
			// if the object type is a byte array...
			else if ( dataType == typeof( System.Byte[] ) )
			{
				// Append to the buffer each element of the array.
				this.m_writer.Write( (byte[]) data);
				this.m_length += ( ((byte[])data).Length );
			}
			// if the object type is a short...
			else if ( dataType == typeof( System.Int16 ) )
			{
				this.m_writer.Write( (short) data );
				this.m_length += ( sizeof( System.Int16 ) );
			}
			// if the object type is an int...
			else if ( dataType == typeof( System.Int32 ) )
			{
				this.m_writer.Write( (int) data );
				this.m_length += ( sizeof( System.Int32 ) );
			}
			// if the object type is a long...
			else if ( dataType == typeof( System.Int64 ) )
			{
				this.m_writer.Write( (long) data );
				this.m_length += ( sizeof( System.Int64 ) );
			}
			// if the object type is a unsigned short...
			else if ( dataType == typeof( System.UInt16 ) )
			{
				this.m_writer.Write( (ushort) data );
				this.m_length += ( sizeof( System.UInt16 ) );
			}
			// if the object type is a unsigned int...
			else if ( dataType == typeof( System.UInt32 ) )
			{
				this.m_writer.Write( (uint) data );
				this.m_length += ( sizeof( System.UInt32 ) );
			}
			// if the object type is a unsigned long...
			else if ( dataType == typeof( System.UInt64 ) )
			{
				this.m_writer.Write( (ulong) data );
				this.m_length += ( sizeof( System.UInt64 ) );
			}
			// if the object type is a float...
			else if ( dataType == typeof( System.Single ) )
			{
				this.m_writer.Write( (float) data );
				this.m_length += ( sizeof( System.Single ) );
			}
			// if the object type is a double...
			else if ( dataType == typeof( System.Double ) )
			{
				this.m_writer.Write( (double) data );
				this.m_length += ( sizeof( System.Double ) );
			}
			// if the object type is a boolean...
			else if ( dataType == typeof( System.Boolean ) )
			{
				this.m_writer.Write( (bool) data );
				this.m_length += ( sizeof( System.Boolean ) );
			}
		}

		/// <summary>
		/// This is required so that when we tell the packet its done, it must
		/// flush its buffer to get ready for transmit.
		/// </summary>
		public void FlushData()
		{
			// Pushes any buffered bytes into the array so Data holds everything appended.
			this.m_writer.Flush();
		}
		#endregion SDP Write section

		#region SDP Read section

		public string RetrieveString()
		{
			string read = "";
			char slot;
			// Reads until a zero char; reaching the stream end first throws EndOfStreamException.
			while ( ( slot = this.m_reader.ReadChar() ) != 0 )
			{
				read += slot;
			}
			return read;
		}

		public ushort RetrieveUInt16()
		{
			return this.m_reader.ReadUInt16();
		}

		public short RetrieveInt16()
		{
			return this.m_reader.ReadInt16();
		}

		public uint RetrieveUInt32()
		{
			return this.m_reader.ReadUInt32();
		}

		public int RetrieveInt32()
		{
			return this.m_reader.ReadInt32();
		}

		public ulong RetrieveUInt64()
		{
			return this.m_reader.ReadUInt64();
		}

		public long RetrieveInt64()
		{
			return this.m_reader.ReadInt64();
		}

		public float RetrieveSingle()
		{
			return this.m_reader.ReadSingle();
		}

		public byte[] RetrieveBytes( int count )
		{
			return this.m_reader.ReadBytes( count );
		}

		#endregion SDP Read section

		#region Methods

		protected void StateBarkerNext()
		{
			int nextState = ++m_internalBarkerState;
			StateBarkerMoveTo( nextState );
		}

		protected void StateBarkerMoveTo( int newState )
		{
			// Indexes outside the barker fall back to 0, so the match restarts instead of reading
			// past the array.
			if ( newState >= 0 && newState < this.BarkerLength )
			{
				m_internalBarkerState = newState;
			}
			else
			{
				StateBarkerReset();
			}
		}

		protected void StateBarkerReset()
		{
			m_internalBarkerState = 0;
		}

		protected void StateNext()
		{
			// This works because the ReceiveState arranges all states in order
			// that they are suppose to appear in the packet.
			int nextState = (int)(m_packetReceiveState) + 1;
			StateMoveTo( nextState );
		}

		protected void StateReset()
		{
			m_isParsingDone = false;

			m_packetReceiveState = ReceivePacketState.PACKET_READ_BARKER;
			m_expectedLength = 0;
			m_tempCRC = 0;

			this.StateBarkerReset();

			// Rebuilding the stream gives a fresh zeroed buffer at position 0, so a Data array
			// taken before a reset no longer reflects the packet.
			ReleaseDataStream();
			SetupDataStream();  // 2 birds with one stone.
		}

		protected void StateMoveTo( int newState )
		{
			if ( newState >= 0 && newState < (int)(ReceivePacketState.COUNT) )
			{
				m_packetReceiveState = (ReceivePacketState) newState;
			}
			else
			{
				// Moving past the last state starts a new frame, while negative values leave the
				// state unchanged.
				if ( newState >= (int)(ReceivePacketState.COUNT) )
				{
					StateReset();
				}
			}
		}

		protected void StateMoveTo( ReceivePacketState newState )
		{
			StateMoveTo( (int)(newState) );
		}

		protected void StateSkip( int numOfStateToSkip )
		{
			// This works because the ReceiveState arranges all states in order
			// that they are suppose to appear in the packet.
			int nextState = (int)(m_packetReceiveState) + numOfStateToSkip + 1;
			StateMoveTo( nextState );
		}

		/// <summary>
		/// Retrieves the byte array (from 'm_data') that is ready to send out the
		/// socket. This represents the transmistion ready packet that gets
		/// fire out the wires.
		/// </summary>
		/// <returns>A byte array to send out the wire(s).</returns>
		public virtual byte[] GetTransmition()
		{
			// The base packet builds no frame and returns null.
			return null;
		}

		/// <summary>
		/// Parses the Packet from a serial stream.
		/// This allows you to pass a character at a time. Once the character
		/// makes a complete packet, this function will return true. The packet
		/// here is set and updated for everything but Data. Data is contained
		/// in the Packet.Data buffer.
		/// 
		/// !Important: It is mandatory to check BarkerLength to be some number greater than BARKER_LENGTH_UNDEFINED.  If not successful in doing so, there may be some unknown behavior.
		/// </summary>
		/// <param name="b"></param>
		/// <returns></returns>
		public virtual bool Parse( byte b )
		{
			// One byte per call, in wire order: barker, length, its complement, ID, source,
			// destination, code, optional payload, CRC.
			switch ( this.ReceiveState )
			{
				case ReceivePacketState.PACKET_READ_BARKER:
                {
					// With no barker set there is nothing to sync on, so every byte resets the
					// state and reports done.
					if ( BarkerLength == BARKER_LENGTH_UNDEFINED )
					{
						this.StateReset();
						m_isParsingDone = true;
					}
					else
					{
						// Barker bytes must match in sequence, and any mismatch restarts the
						// search at the first barker byte.
						if ( b == Barker[ InternalBarkerState ] )
						{
							if ( InternalBarkerState == BarkerLength - 1 )
							{
								// Only the last barker byte moves on to the length fields; earlier
								// ones just advance the barker index.
								this.StateNext();
							}
							else
							{
								this.StateBarkerNext();
							}
						}
						else
						{
							this.StateReset();
						}
					}
					break;
				}

				case ReceivePacketState.PACKET_READ_LEN1:
				{
					this.Length = b;
					this.StateNext();
					break;
				}

				case ReceivePacketState.PACKET_READ_LEN2:
				{
					// Fields arrive low byte first, so LEN1 0x10 then LEN2 0x02 gives Length
					// 0x0210 (528).
					this.Length |= (ushort)( b << 8 );

					m_expectedLength = this.Length;

					this.StateNext();
					break;
				}

				case ReceivePacketState.PACKET_READ_NLEN1:
				{
					m_notLength = b;
					this.StateNext();
					break;
				}

				case ReceivePacketState.PACKET_READ_NLEN2:
				{
					m_notLength |= (ushort)( b << 8 );

					// The second length pair must be the bitwise complement of the first. For
					// example, Length 0x0010 needs 0xFFEF. A mismatch, or a Length larger than the
					// data buffer, drops the frame and restarts the barker search.
					if ( this.Length != (ushort)~m_notLength )
					{
						this.StateReset();
					}
					else if ( this.Length > this.Data.Length )
					{
						this.StateReset();
					}
					else
					{
						this.StateNext();
					}
					break;
				}

				case ReceivePacketState.PACKET_READ_ID1:
				{
					this.ID = b;
					this.StateNext();
					break;
				}

				case ReceivePacketState.PACKET_READ_ID2:
				{
					this.ID |= (ushort)( b << 8 );
					this.StateNext();
					break;
				}

				case ReceivePacketState.PACKET_READ_SRC1:
				{
					// Source is little-endian over four bytes, so 0x78, 0x56, 0x34, 0x12 gives
					// 0x12345678. Destination is read the same way.
					this.Source = b;
					this.StateNext();
					break;
				}

				case ReceivePacketState.PACKET_READ_SRC2:
				{
					this.Source |= (uint)b << 8;
					this.StateNext();
					break;
				}

				case ReceivePacketState.PACKET_READ_SRC3:
				{
					this.Source |= (uint)b << 16;
					this.StateNext();
					break;
				}

				case ReceivePacketState.PACKET_READ_SRC4:
				{
					this.Source |= (uint)b << 24;
					this.StateNext();
					break;
				}

				case ReceivePacketState.PACKET_READ_DST1:
				{
					this.Destination = b;
					this.StateNext();
					break;
				}

				case ReceivePacketState.PACKET_READ_DST2:
				{
					this.Destination |= (uint)b << 8;
					this.StateNext();
					break;
				}

				case ReceivePacketState.PACKET_READ_DST3:
				{
					this.Destination |= (uint)b << 16;
					this.StateNext();
					break;
				}

				case ReceivePacketState.PACKET_READ_DST4:
				{
					this.Destination |= (uint)b << 24;
					this.StateNext();
					break;
				}

				case ReceivePacketState.PACKET_READ_CODE1:
				{
					this.OpCode = b;
					this.StateNext();
					break;
				}

				case ReceivePacketState.PACKET_READ_CODE2:
				{
					this.OpCode |= (ushort)( b << 8 );
					// Length is zeroed here so the data state can count received bytes back up
					// through Append. With no payload, skipping one state goes from CODE2 straight
					// to CRC1.
					if ( Length > 0 )
					{
						this.StateNext();
						this.Length = 0;
					}
					else
					{
						StateSkip( 1 );
					}
					break;
				}

				case ReceivePacketState.PACKET_READ_DATA:
				{
					this.Append( b );
					// Each byte adds one to Length through Append, and the data state ends when
					// Length reaches the length read from the header.
					if ( Length == m_expectedLength )
						this.StateNext();
					break;
				}

				case ReceivePacketState.PACKET_READ_CRC1:
				{
					m_tempCRC = b;
					this.StateNext();
					break;
				}

				case ReceivePacketState.PACKET_READ_CRC2:
				{
					m_tempCRC |= (ushort)( b << 8 );

					// On a match the state stays at CRC2 and ParsingDone stays true, so later
					// bytes keep returning true until Reset or StateReset runs. A mismatch
					// discards the whole frame.
					if ( m_tempCRC == this.GetCheckSum() )
					{
						this.ParsingDone = true;
					}
					else
					{
						this.StateReset();
					}
					break;
				}
			}
			return m_isParsingDone;
		}

		/// <summary>
		/// Returns the checksum generated from this packet.
		/// All queried values are the header values, not the data
		/// contained in the packet.
		/// </summary>
		/// <returns>The 16-bit length checksum representing this header.</returns>
		public virtual ushort GetCheckSum()
		{
			// The base packet computes no checksum, so CRC2 here accepts only a received value of
			// 0.
			return 0;
		}
		#endregion Methods
	}
}
