using System;
using System.IO;
using GalroMex.Utils;

namespace GalroMex.SDP.Packets.Base
{
	/// <summary>
	/// Version A of the SDP frame, written in the order that Packet.Parse reads it: barker, LEN,
	/// ~LEN, ID, SRC, DST and CODE (little-endian), LEN bytes of data, then the CRC.
	/// <para>
	/// Each version has its own barker below; the checksum is a CRC-16 (<see cref="Crc16"/>, seed
	/// 0xFFFF, as CRC-16/MODBUS) over the header values from LEN to CODE, which is what GetCheckSum
	/// is documented to cover.
	/// </para>
	/// </summary>
	public class PacketA : Packet
	{
		private static readonly byte[] BARKER_A = { 0x12, 0x34, 0x56, 0x78 };
		private const ushort CRC_SEED = 0xFFFF;

		public PacketA( uint maxDataBufferLength ) : this( PacketVersion.A, BARKER_A, maxDataBufferLength )
		{
		}

		protected PacketA( PacketVersion version, byte[] barker, uint maxDataBufferLength ) : base( version, barker, maxDataBufferLength )
		{
		}

		public PacketA( Packet packet ) : base( packet )
		{
		}

		public override byte[] GetTransmition()
		{
			MemoryStream frame = new MemoryStream();
			BinaryWriter writer = new BinaryWriter( frame );
			writer.Write( Barker );
			writer.Write( GetHeader() );
			writer.Write( Data, 0, Length );
			writer.Write( GetCheckSum() );
			writer.Flush();
			return frame.ToArray();
		}

		public override ushort GetCheckSum()
		{
			ushort crc = CRC_SEED;
			foreach ( byte b in GetHeader() )
			{
				crc = Crc16.CalcByte( crc, b );
			}
			return crc;
		}

		/// <summary>
		/// The 16 header bytes from LEN to CODE.
		/// </summary>
		private byte[] GetHeader()
		{
			MemoryStream header = new MemoryStream( 16 );
			BinaryWriter writer = new BinaryWriter( header );
			writer.Write( (ushort)Length );
			writer.Write( (ushort)~Length );
			writer.Write( ID );
			writer.Write( Source );
			writer.Write( Destination );
			writer.Write( OpCode );
			writer.Flush();
			return header.ToArray();
		}
	}
}
