namespace GalroMex.PLC.Packets
{
  /// <summary>
  /// Single-byte opcodes for the packets; responses and commands share one range.
  /// </summary>
  public enum PLCOpCodes
  {
    RESP_ACK = 0,
    RESP_NACK = 1,

    CMD_RESET = 2,
    CMD_GET = 3,
    CMD_SET = 4,
    CMD_FORCE_TELEM = 5,
    /// <summary>
    /// The volatile set and the pairing data take slots that no other opcode takes (pairing start
    /// is 8).
    /// </summary>
    CMD_SET_VOLATILE = 6,
    CMD_PAIRING_DATA = 9,
    RESP_GET = 17,
    RESP_SET = 16,
    RESP_ERR = 18
  }
}
