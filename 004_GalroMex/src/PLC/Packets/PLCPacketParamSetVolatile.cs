using System.Collections.Generic;

namespace GalroMex.PLC.Packets
{
  /// <summary>
  /// Set request whose values the device does not keep across a reset; the same index/value pairs
  /// as PLCPacketParamSet under its own opcode, answered with RESP_SET.
  /// </summary>
  public class PLCPacketParamSetVolatile : PLCPacketParamSet
  {
    public PLCPacketParamSetVolatile(uint maxDataBufferLength, uint src, uint dst, List<ushort> indices, List<uint> values)
      : base(maxDataBufferLength, src, dst, indices, values)
    {
      OpCode = (ushort)PLCOpCodes.CMD_SET_VOLATILE;
    }
  }
}
