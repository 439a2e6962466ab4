/*
 * Builds the force-telemetry frame (opcode CMD_FORCE_TELEM), whose payload is only the four-byte
 * destination; the base class adds length, opcode and checksum, and ExpectedResponse stays null.
 */
using System.IO;

using GalroMex.PLC.Packets.Base;

namespace GalroMex.PLC.Packets
{
  public class PLCPacketForceTelem : PLCPacket
  {
    private uint _dst = 0;

    protected uint Destination
    {
      get { return _dst; }
    }

    /// <summary>
    /// With the four-byte payload the base class writes a length of 7 and an eight-byte frame.
    /// </summary>
    public PLCPacketForceTelem(uint maxDataBufferLength, uint dst)
      : base((ushort)PLCOpCodes.CMD_FORCE_TELEM, maxDataBufferLength)
    {
      _dst = dst;
    }

    protected override byte[] GetDataTransmition()
    {
      MemoryStream buffer = new MemoryStream(0);
      BinaryWriter bw = new BinaryWriter(buffer);

      bw.Write(Destination);

      return buffer.ToArray();
    }
  }
}
