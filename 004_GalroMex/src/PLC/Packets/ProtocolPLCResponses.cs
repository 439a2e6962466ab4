namespace GalroMex.PLC.Packets
{
  /// <summary>
  /// The reply codes that devices send back over the power line, in the opcode range they share
  /// with PLCOpCodes: ACK and ERROR are PLCOpCodes' RESP_ACK and RESP_ERR, and the others count up
  /// from 0x20.
  /// </summary>
  public enum ProtocolPLCResponses : byte
  {
    RESPONSE_ACK = PLCOpCodes.RESP_ACK,
    RESPONSE_ERROR = PLCOpCodes.RESP_ERR,
    RESPONSE_CONTINUOUS_SAMPLE = 0x20,
    RESPONSE_FREQ_ID,
    RESPONSE_PAIRING_STATUS,
    RESPONSE_TELEM_METADATA,
    RESPONSE_REBOOT
  }
}
