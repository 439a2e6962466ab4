/*
 * Builds the pairing-start frame under opcode 8, given as a literal rather than through
 * PLCOpCodes. The payload is the source and destination as four-byte values followed by one
 * frequencies byte, nine bytes in all. ExpectedResponse stays null.
 */
using System.IO;

using GalroMex.PLC.Packets.Base;

namespace GalroMex.PLC.Packets
{
  public class PLCPacketPairingStart : PLCPacket
  {
    private uint _src = 0;
    private uint _dst = 0;
    private byte _freqs = 0;

    protected uint Source
    {
      get { return _src; }
    }

    protected uint Destination
    {
      get { return _dst; }
    }

    protected byte Frequencies
    {
      get { return _freqs; }
    }

    /// <summary>
    /// With nine payload bytes the base class writes a length of 12 (1 + 9 + 2) and a thirteen-byte
    /// frame.
    /// </summary>
    public PLCPacketPairingStart(uint maxDataBufferLength, uint src, uint dst, byte freqs)
      : base(8, maxDataBufferLength)
    {
      _src = src;
      _dst = dst;
      _freqs = freqs;
    }

    protected override byte[] GetDataTransmition()
    {
      MemoryStream buffer = new MemoryStream(0);
      BinaryWriter bw = new BinaryWriter(buffer);

      bw.Write(Source);
      bw.Write(Destination);
      bw.Write(Frequencies);

      bw.Flush();

      return buffer.ToArray();
    }
  }
}
