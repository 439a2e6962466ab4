namespace GalroMex.SDP.Packets.Primitive
{
    /// <summary>
    /// The opcodes of the single-phase inverter's own commands and of their replies.
    /// <para>
    /// The replies are the ones ProtocolVenusResponses lists (0x280 up). The commands lie in the
    /// 0x200 block that the power-line tunnel (0x218) also uses: a command that has a reply of its
    /// own sits 0x80 below it, as in the other blocks; the commands that are only acknowledged count
    /// up from 0x220.
    /// </para>
    /// </summary>
    public enum PktVenusSE : int
    {
        _CMD_VENUS_RD_ISE_MEAS_1 = 0x200,
        _CMD_VENUS_RD_ISE_MEAS_2 = 0x201,
        _CMD_VENUS_RD_SE_MEAS = 0x202,
        _CMD_VENUS_GET_SYSTEM_STATUS = 0x203,
        _CMD_VENUS_GET_TELEM = 0x204,
        _CMD_VENUS_PLC_RX_TEST = 0x205,
        _CMD_VENUS_GET_COUNTRY_CODE = 0x206,
        _CMD_VENUS_PRIVILEDGED_FETCH_EVENT = 0x207,
        _CMD_VENUS_NON_PRIVILEDGED_GET_STATUS = 0x208,
        _CMD_VENUS_HOST_GET_STATUS = 0x209,
        _CMD_VENUS_READ_A2D_MEAS = 0x20A,
        _CMD_VENUS_GET_COUNTRY_DEFAULTS = 0x20B,
        _CMD_VENUS_GET_INVERTER_MODEL = 0x20C,

        _CMD_VENUS_START_INVERTER = 0x220,
        _CMD_VENUS_START_ISE_DUTY_CYCLE,
        _CMD_VENUS_START_SUPERVISE,
        _CMD_VENUS_TEST_MODE_ENABLE_ISE_WD,
        _CMD_VENUS_TEST_MODE_DISABLE_ISE_WD,
        _CMD_VENUS_PLC_TX_ENABLE,
        _CMD_VENUS_PLC_RX_TEST_INIT,
        _CMD_VENUS_PLC_TX_TEST_START,
        _CMD_VENUS_PLC_TX_TEST_STOP,
        _CMD_VENUS_SET_COUNTRY,
        _CMD_VENUS_SET_INVERTER_MODEL,
        _CMD_VENUS_ENABLE_PRIVILEDGED_MODE,
        _CMD_VENUS_PRIVILEDGED_SET_PARAM,
        _CMD_VENUS_HOST_START_MODEM,
        _CMD_VENUS_HOST_SEND,
        _CMD_VENUS_HOST_PAIRING,
        _CMD_VENUS_HOST_END_PAIRING,

        _CMD_VENUS_RSP_ISE_MEAS_1 = (int)ProtocolVenusResponses.PROT_RESP_VENUSMNGR_READ_ISE_MEAS1,
        _CMD_VENUS_RSP_ISE_MEAS_2 = (int)ProtocolVenusResponses.PROT_RESP_VENUSMNGR_READ_ISE_MEAS2,
        _CMD_VENUS_RSP_GET_SYSTEM_STATUS = (int)ProtocolVenusResponses.PROT_RESP_VENUSMNGR_GET_SYS_STATUS,
        _CMD_VENUS_RSP_GET_TELEM = (int)ProtocolVenusResponses.PROT_RESP_VENUSMNGR_GET_TELEM,
        _CMD_VENUS_RSP_GET_COUNTRY_CODE = (int)ProtocolVenusResponses.PROT_RESP_VENUSMNGR_GET_COUNTRY_CODE,
        _CMD_VENUS_PRIVILEDGED_EVENT_RESPONSE = (int)ProtocolVenusResponses.PROT_RESP_VENUSMNGR_PRIVILEGED_GET_EVENT,
        _CMD_VENUS_NON_PRIVILEDGED_GET_STATUS_RESPONSE = (int)ProtocolVenusResponses.PROT_RESP_VENUSMNGR_PRIVILEGED_GET_STATUS,
        _CMD_VENUS_HOST_GET_STATUS_RESPONSE = (int)ProtocolVenusResponses.PROT_RESP_VENUSMNGR_CURRENT_MODEM_GET_STATUS,
        _CMD_VENUS_READ_A2D_MEAS_RESPONSE = (int)ProtocolVenusResponses.PROT_RESP_VENUSMNGR_READ_A2D_MEAS,
        _CMD_VENUS_RSP_GET_COUNTRY_DEFAULTS = (int)ProtocolVenusResponses.PROT_RESP_VENUSMNGR_GET_COUNTRY_DEFAULTS,
        _CMD_VENUS_GET_INVERTER_MODEL_RES = (int)ProtocolVenusResponses.PROT_RESP_VENUSMNGR_GET_PRODUCT_MODEL
    }
}
