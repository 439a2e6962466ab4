/*
 * Builds the reset frame (opcode CMD_RESET), whose payload is only the four-byte destination;
 * ExpectedResponse stays null from the base class.
 */
using System.IO;

using GalroMex.PLC.Packets.Base;

namespace GalroMex.PLC.Packets
{
  public class PLCPacketReset : PLCPacket
  {
    private uint _dst = 0;

    protected uint Destination
    {
      get { return _dst; }
    }

    /// <summary>
    /// With the four-byte payload the base class writes a length of 7 and an eight-byte frame.
    /// </summary>
    public PLCPacketReset(uint maxDataBufferLength, uint dst)
      : base((ushort)PLCOpCodes.CMD_RESET, maxDataBufferLength)
    {
      _dst = dst;
    }

    protected override byte[] GetDataTransmition()
    {
      MemoryStream buffer = new MemoryStream(0);
      BinaryWriter bw = new BinaryWriter(buffer);

      bw.Write(Destination);

      bw.Flush();

      return buffer.ToArray();
    }
  }
}
