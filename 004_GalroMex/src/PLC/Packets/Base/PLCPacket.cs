/*
 * Base for PLC frames: each subclass supplies only its payload through GetDataTransmition, and
 * GetTransmition wraps it as a length byte, an opcode byte, the payload and a two-byte checksum.
 * The length counts the opcode, payload and checksum but not itself, so the frame is one byte
 * longer than its length value. For example, a four-byte payload gives a length of 7 and an
 * eight-byte frame. GetAvailableDataLength tells subclasses how much payload fits in the maximum
 * buffer length.
 */
using System;
using System.IO;

using GalroMex.Utils;

namespace GalroMex.PLC.Packets.Base
{
  public abstract class PLCPacket
  {
    private ushort _opCode = 0;

    protected uint _maxDataBufferLength = 0;

    private MemoryStream _buffer = null;
    private BinaryWriter _writer = null;

    protected ushort OpCode
    {
      get { return _opCode; }
      set { _opCode = value; }
    }

    protected MemoryStream Buffer
    {
      get { return _buffer; }
    }

    protected BinaryWriter Writer
    {
      get { return _writer; }
    }

    public virtual byte? ExpectedResponse
    {
      get { return null; }
    }

    public PLCPacket(ushort opCode, uint maxDataBufferLength)
    {
      _maxDataBufferLength = maxDataBufferLength;
      _opCode = opCode;
    }

    public byte[] GetTransmition()
    {
      // A new stream is made on each call, so every call rebuilds the frame, and Buffer and Writer
      // refer to the last frame built.
      _buffer = new MemoryStream(0);
      _writer = new BinaryWriter(_buffer);
      // Placeholder for the length, patched at the end; it is left out of the checksum, which
      // starts at index 1.
      _writer.Write((byte)0);
      _writer.Write((byte)OpCode);

      byte[] data = GetDataTransmition();
      _writer.Write(data, 0, data.Length);

      // The checksum covers only the opcode and payload bytes, up to the current stream position.
      ushort checkSum = GetCheckSum(Buffer.ToArray(), 1, _buffer.Position);
      _writer.Write(checkSum);
      _writer.Flush();

      byte[] buffer = _buffer.ToArray();
      // The length is patched in the returned copy; the stream itself keeps the zero.
      buffer[0] = GetLength(data.Length);

      return buffer;
    }

    protected byte GetHeaderLength()
    {
      return 1;
    }

    protected abstract byte[] GetDataTransmition();

    protected virtual byte GetAvailableDataLength()
    {
      // _maxDataBufferLength must fit in a byte, or Convert.ToByte throws OverflowException; for
      // example, 64 leaves 64 - 1 - 2 = 61 bytes of room.
      return (byte)(Convert.ToByte(_maxDataBufferLength) - GetHeaderLength() - GetFooterLength());
    }

    private byte GetFooterLength()
    {
      return 2;
    }

    private byte GetLength(Int32 dataLength)
    {
      return (byte)(GetHeaderLength() + dataLength + GetFooterLength());
    }

    private ushort GetCheckSum(byte[] dataToCheck, Int32 from, Int64 to)
    {
      // The checksum starts from 0x5A5A and folds in each byte in turn through Crc16.CalcByte.
      ushort shrCheck = 0x5A5A;

      for (int i = from; i < to; ++i)
      {
        shrCheck = Crc16.CalcByte(shrCheck, dataToCheck[i]);
      }

      return shrCheck;
    }
  }
}
