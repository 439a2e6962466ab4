/*
 * Builds a parameter-write frame under CMD_SET, reusing the source, destination and index fields
 * of PLCPacketParamGet. The payload is the two four-byte addresses followed by pairs of a two-byte
 * index and a four-byte value. ExpectedResponse gives RESP_SET.
 */
using System;
using System.Collections.Generic;
using System.IO;

using GalroMex.PLC.Packets.Base;

namespace GalroMex.PLC.Packets
{
  public class PLCPacketParamSet : PLCPacketParamGet
  {
    private List<uint> _values = null;

    protected List<uint> Values
    {
      get { return _values; }
    }

    public override byte? ExpectedResponse
    {
      get { return (byte)PLCOpCodes.RESP_SET; }
    }

    /// <summary>
    /// Unlike PLCPacketParamGet, the addresses come before the lists in this constructor.
    /// </summary>
    public PLCPacketParamSet(uint maxDataBufferLength, uint src, uint dst, List<ushort> indices, List<uint> values)
      : base((ushort)PLCOpCodes.CMD_SET, maxDataBufferLength, indices, src, dst)
    {
      _values = values;
    }

    protected override byte[] GetDataTransmition()
    {
      MemoryStream buffer = new MemoryStream(0);
      BinaryWriter bw = new BinaryWriter(buffer);

      bw.Write(Source);
      bw.Write(Destination);

      // Only matched pairs are sent: 3 indices and 5 values give 3 pairs, and a null list on
      // either side gives none.
      int count = (Indices != null && Values != null) ? Math.Min(Indices.Count, Values.Count) : 0;
      byte byteCount = GetAvailableDataLength();
      // Each pair takes a two-byte index and a four-byte value after the eight address bytes, e.g.
      // 61 bytes of room allow 8 pairs.
      Int32 maxCount = (byteCount - 8) / (2 + 4);
      count = Math.Min(count, maxCount);

      for (int i = 0; i < count; ++i)
      {
        bw.Write(Indices[i]);
        bw.Write(Values[i]);
      }

      bw.Flush();

      return buffer.ToArray();
    }
  }
}
