using System.IO;

using GalroMex.PLC.Packets.Base;

namespace GalroMex.PLC.Packets
{
  /// <summary>
  /// Asks the devices in pairing for their pairing status; its data is the four-byte source.
  /// </summary>
  public class PLCPacketPairingData : PLCPacket
  {
    private uint _src = 0;

    protected uint Source
    {
      get { return _src; }
    }

    public override byte? ExpectedResponse
    {
      get { return (byte)ProtocolPLCResponses.RESPONSE_PAIRING_STATUS; }
    }

    public PLCPacketPairingData(uint maxDataBufferLength, uint src)
      : base((ushort)PLCOpCodes.CMD_PAIRING_DATA, maxDataBufferLength)
    {
      _src = src;
    }

    protected override byte[] GetDataTransmition()
    {
      MemoryStream buffer = new MemoryStream(0);
      BinaryWriter bw = new BinaryWriter(buffer);

      bw.Write(Source);
      bw.Flush();

      return buffer.ToArray();
    }
  }
}
