using System;

namespace GalroMex.SDP.Packets.Base
{
	/// <summary>
	/// Version B of the SDP frame (also PacketVersion.V1): the frame and checksum of
	/// <see cref="PacketA"/> behind a barker of its own.
	/// </summary>
	public class PacketB : PacketA
	{
		private static readonly byte[] BARKER_B = { 0x12, 0x34, 0x56, 0x79 };

		public PacketB( uint maxDataBufferLength ) : base( PacketVersion.B, BARKER_B, maxDataBufferLength )
		{
		}

		public PacketB( Packet packet ) : base( packet )
		{
		}
	}
}
