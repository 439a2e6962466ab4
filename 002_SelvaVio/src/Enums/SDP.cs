using GalroMex.SDP.Packets;

namespace SelvaVio.Enums.SDP
{
    /// <summary>
    /// The combiner box's own commands, by the names its driver uses. Each takes the code of the
    /// same command in ProtocolGeminiCommands.
    /// </summary>
    public enum Command
    {
        GEMINI_PAUSE_MONITORING = ProtocolGeminiCommands.PROT_CMD_COMBI_PAUSE_MONITORING,
        GEMINI_CALIBRATE_RCD = ProtocolGeminiCommands.PROT_CMD_COMBI_RCD_CALIBRATION,
        GEMINI_FORCE_TELEMETRY = ProtocolGeminiCommands.PROT_CMD_COMBI_FORCE_TELEM,
        /// <summary>
        /// Connects every relay of the strings listed.
        /// </summary>
        GEMINI_CONNECT_RELAY_STRING = ProtocolGeminiCommands.PROT_CMD_COMBI_SWITCHES_CONNECT,
        GEMINI_DISCONNECT_RELAY_STRING = ProtocolGeminiCommands.PROT_CMD_COMBI_SWITCHES_DISCONNECT,
        GEMINI_CONNECT_RELAY_ALL = ProtocolGeminiCommands.PROT_CMD_COMBI_SWITCHES_CONNECT_ALL,
        GEMINI_DISCONNECT_RELAY_ALL = ProtocolGeminiCommands.PROT_CMD_COMBI_SWITCHES_DISCONNECT_ALL,
        GEMINI_CHECK_RCD = ProtocolGeminiCommands.PROT_CMD_COMBI_RCD_TEST_EXECUTE,
        GEMINI_CHECK_SWITCHES = ProtocolGeminiCommands.PROT_CMD_COMBI_RELAYS_TEST_EXECUTE,
        GEMINI_GET_STRING_STATUS = ProtocolGeminiCommands.PROT_CMD_COMBI_GET_STRING_STATUS,
        GEMINI_GET_PROXIM_INFO = ProtocolGeminiCommands.PROT_CMD_COMBI_GET_COMBI_STATUS,
        GEMINI_GET_STRING_STATUS_UNIFIED = ProtocolGeminiCommands.PROT_CMD_COMBI_GET_UNIFIED_STRING_STATUS,
        GEMINI_GET_PROXIM_INFO_UNIFIED = ProtocolGeminiCommands.PROT_CMD_COMBI_GET_UNIFIED_COMBI_STATUS,
        /// <summary>
        /// Connects one relay, of one side of one string.
        /// </summary>
        GEMINI_CONNECT_RELAY = ProtocolGeminiCommands.PROT_CMD_COMBI_SWITCHES_CONNECT_RELAY,
        GEMINI_DISCONNECT_RELAY = ProtocolGeminiCommands.PROT_CMD_COMBI_SWITCHES_DISCONNECT_RELAY,
        /// <summary>
        /// ProtocolGeminiCommands has no such command; it takes the first free code of the block.
        /// </summary>
        GEMINI_SET_COUNTRY = ProtocolGeminiCommands.COUNT
    }

    /// <summary>
    /// The replies the combiner box's driver waits for.
    /// </summary>
    public enum Answer
    {
        GENERAL_ANSWER = ProtocolGeneralResponses.PROT_RESP_ACK,
        GEMINI_GET_PROXIM_INFO_ANSWER = ProtocolGeminiResponses.PROT_RESP_COMBI_GET_COMBI_STATUS,
        GEMINI_GET_STRING_STATUS_UNIFIED_ANSWER = ProtocolGeminiResponses.PROT_RESP_COMBI_GET_UNIFIED_STRING_STATUS,
        GEMINI_GET_PROXIM_INFO_UNIFIED_ANSWER = ProtocolGeminiResponses.PROT_RESP_COMBI_GET_UNIFIED_COMBI_STATUS
    }
}
