/*
 * Builds a parameter-read frame: the payload is the four-byte source, the four-byte destination,
 * then two-byte parameter indices, as many as fit in the room the base class reports.
 * ExpectedResponse gives RESP_GET so a caller can match the reply. The protected constructor lets
 * PLCPacketParamSet reuse the index and address fields under another opcode.
 */
using System;
using System.Collections.Generic;
using System.IO;

using GalroMex.PLC.Packets.Base;

namespace GalroMex.PLC.Packets
{
  public class PLCPacketParamGet : PLCPacket
  {
    private List<ushort> _indices = null;
    private uint _src = 0;
    private uint _dst = 0;

    /// <summary>
    /// The list is kept by reference, so changes the caller makes before GetTransmition show up in
    /// the frame.
    /// </summary>
    protected List<ushort> Indices
    {
      get { return _indices; }
    }

    protected uint Source
    {
      get { return _src; }
    }

    protected uint Destination
    {
      get { return _dst; }
    }

    public override byte? ExpectedResponse
    {
      get { return (byte)PLCOpCodes.RESP_GET; }
    }

    public PLCPacketParamGet(uint maxDataBufferLength, List<ushort> indices, uint src, uint dst)
      : this((ushort)PLCOpCodes.CMD_GET, maxDataBufferLength, indices, src, dst)
    {

    }

    protected PLCPacketParamGet(ushort opCode, uint maxDataBufferLength, List<ushort> indices, uint src, uint dst)
      : base(opCode, maxDataBufferLength)
    {
      _indices = indices;
      _src = src;
      _dst = dst;
    }

    protected override byte[] GetDataTransmition()
    {
      MemoryStream buffer = new MemoryStream(0);
      BinaryWriter bw = new BinaryWriter(buffer);

      bw.Write(Source);
      bw.Write(Destination);

      // A null list sends no indices, leaving only the eight address bytes.
      int count = (Indices != null) ? Indices.Count : 0;
      // Room is the maximum buffer length minus the length byte and the two checksum bytes.
      byte byteCount = GetAvailableDataLength();
      // Indices that do not fit after the eight address bytes are silently dropped, e.g. 61 bytes
      // of room allow 26 indices.
      Int32 maxCount = (byteCount - 8) / 2;
      count = Math.Min(count, maxCount);

      for (int i = 0; i < count; ++i)
      {
        bw.Write(Indices[i]);
      }

      bw.Flush();

      return buffer.ToArray();
    }
  }
}
