/*
 * Gives the packet protocol's numeric command and response codes, grouped by subsystem. Each group
 * sets only its first value; the members after it count up by one from there. Where a subsystem
 * has both, its responses start 0x80 above its commands, so 0x80 marks a response code. Each enum
 * ends with COUNT, which is one past its last code, so it is a true count of members only when the
 * group starts at zero.
 */
namespace GalroMex.SDP.Packets
{
    /// <summary>
    /// Parameter commands run from 0x10 to 0x1F, so COUNT is 0x20, the same number as
    /// PROT_CMD_UPGRADE_START in the next group.
    /// </summary>
    public enum ProtocolParametersCommands : int
    {
        /// <summary>
        /// Inserting or reordering members below shifts every later code in this group.
        /// </summary>
        PROT_CMD_PARAMS_RESET = 0x10,
        PROT_CMD_PARAMS_SET_SINGLE,
        PROT_CMD_PARAMS_GET_SINGLE,
        PROT_CMD_PARAMS_GET_INFO,
        PROT_CMD_PARAMS_GET_NAME,
        PROT_CMD_PARAMS_GET_NUM,
        PROT_CMD_PARAMS_GET_ALL,
        PROT_CMD_PARAMS_SET_ALL,
        PROT_CMD_PARAMS_SET_SINGLE_NOSAVE,
        PROT_CMD_PARAMS_SAVE,
        PROT_CMD_PARAMS_POLICY_ENABLE,
        PROT_CMD_PARAMS_POLICY_DISABLE,
        PROT_CMD_PARAMS_POLICY_DISABLE_VOLATILE,
        PROT_CMD_PARAMS_SET_POLICY_PASSWORD,
        PROT_CMD_PARAMS_GET_VOLATILE,
        PROT_CMD_PARAMS_SET_VOLATILE,
        COUNT
    };

    /// <summary>
    /// Responses do not match their commands code for code: GET_SINGLE is 0x12 but its reply,
    /// PARAMS_SINGLE, is 0x90, because many commands have no reply of their own.
    /// </summary>
    public enum ProtocolParametersResponses : int
    {
        PROT_RESP_PARAMS_SINGLE = 0x90,
        PROT_RESP_PARAMS_INFO,
        PROT_RESP_PARAMS_NAME,
        PROT_RESP_PARAMS_NUM,
        PROT_RESP_PARAMS_ALL,
        /// <summary>
        /// The only response code here that does not answer a read.
        /// </summary>
        PROT_RESP_PARAMS_INCORRECT_PASSWORD,
        COUNT
    };

    public enum ProtocolUpgradeCommands : int
    {
        PROT_CMD_UPGRADE_START = 0x20,
        PROT_CMD_UPGRADE_WRITE,
        PROT_CMD_UPGRADE_FINISH,
        PROT_CMD_UPGRADE_READ_DATA,
        PROT_CMD_UPGRADE_READ_SIZE,
        COUNT
    };

    /// <summary>
    /// READ_DATA (0x23) and READ_SIZE (0x24) are answered by DATA (0xA0) and SIZE (0xA1), not by
    /// 0xA3 and 0xA4.
    /// </summary>
    public enum ProtocolUpgradeResponses : int
    {
        PROT_RESP_UPGRADE_DATA = 0xA0,
        PROT_RESP_UPGRADE_SIZE,
        COUNT
    };

    public enum ProtocolGeneralResponses : int
    {
        /// <summary>
        /// ACK and NACK are 0x80 and 0x81, the response bit with no group base, so they can answer
        /// commands from any group.
        /// </summary>
        PROT_RESP_ACK = 0x80,
        PROT_RESP_NACK,
        COUNT
    };

    /// <summary>
    /// Groups from here on use bases above 0xFF, so their codes do not fit in one byte.
    /// </summary>
    public enum ProtocolSuntracerCommands : int
    {
        PROT_CMD_SUNTRACER_READ_FLASH = 0x400,
        PROT_CMD_SUNTRACER_START,
        PROT_CMD_SUNTRACER_SET_RTC,
        PROT_CMD_SUNTRACER_DEL_FLASH,
        PROT_CMD_SUNTRACER_DEL_FLASH_SECTOR,
        COUNT
    };

    public enum ProtocolSuntracerResponses : int
    {
        PROT_RESP_SUNTRACER_TRACE = 0x480,
        PROT_RESP_SUNTRACER_FLASH,
        COUNT
    };

    /// <summary>
    /// Commands run from 0x800 to 0x813 and responses from 0x880 to 0x88E.
    /// </summary>
    public enum ProtocolJupiterCommands : int
    {
        PROT_CMD_JUPMNGR_READ_JUPPWR_MEAS1 = 0x800,
        PROT_CMD_JUPMNGR_READ_JUPPWR_MEAS2,
        PROT_CMD_JUPMNGR_READ_JUPPWR_MEAS3,
        PROT_CMD_JUPMNGR_READ_JUPPWR_MEAS4,
        PROT_CMD_JUPMNGR_READ_JUPPWR_MEAS5,
        PROT_CMD_JUPMNGR_READ_MEAS,
        PROT_CMD_JUPMNGR_GET_SYS_STATUS,
        PROT_CMD_JUPMNGR_GET_TELEM,
        PROT_CMD_JUPMNGR_GET_COUNTRY_CODE,
        PROT_CMD_JUPMNGR_SET_COUNTRY,
        PROT_CMD_JUPMNGR_GET_COUNTRY_DEFAULTS,
        PROT_CMD_JUPMNGR_PRIVILEGED_MODE,
        PROT_CMD_JUPMNGR_PRIVILEGED_SET_PARAM,
        PROT_CMD_JUPMNGR_PRIVILEGED_GET_EVENT,
        PROT_CMD_JUPMNGR_PRIVILEGED_GET_STATUS,
        PROT_CMD_JUPMNGR_SET_PRODUCT_MODEL,
        PROT_CMD_JUPMNGR_GET_PRODUCT_MODEL,
        PROT_CMD_JUPMNGR_DYNAMIC_SET_INVPWR_PARAM,
        PROT_CMD_JUPMNGR_GET_INVPWR_PARAM_TYPE,
        PROT_CMD_JUPMNGR_GET_FANS_STATUS,
        COUNT
    };

    /// <summary>
    /// Members shift against the commands once a command has no reply: GET_COUNTRY_CODE (0x808)
    /// pairs with 0x888, but GET_COUNTRY_DEFAULTS (0x80A) pairs with 0x889 because SET_COUNTRY
    /// (0x809) has none.
    /// </summary>
    public enum ProtocolJupiterResponses : int
    {
        PROT_RESP_JUPMNGR_READ_JUPPWR_MEAS1 = 0x880,
        PROT_RESP_JUPMNGR_READ_JUPPWR_MEAS2,
        PROT_RESP_JUPMNGR_READ_JUPPWR_MEAS3,
        PROT_RESP_JUPMNGR_READ_JUPPWR_MEAS4,
        PROT_RESP_JUPMNGR_READ_JUPPWR_MEAS5,
        PROT_RESP_JUPMNGR_READ_MEAS,
        PROT_RESP_JUPMNGR_GET_SYS_STATUS,
        PROT_RESP_JUPMNGR_GET_TELEM,
        PROT_RESP_JUPMNGR_GET_COUNTRY_CODE,
        PROT_RESP_JUPMNGR_GET_COUNTRY_DEFAULTS,
        PROT_RESP_JUPMNGR_PRIVILEGED_GET_EVENT,
        PROT_RESP_JUPMNGR_PRIVILEGED_GET_STATUS,
        PROT_RESP_JUPMNGR_GET_PRODUCT_MODEL,
        PROT_RESP_JUPMNGR_GET_INVPWR_PARAM_TYPE,
        PROT_RESP_JUPMNGR_GET_FANS_STATUS,
        COUNT
    };

    /// <summary>
    /// Only response codes are defined for this group and for the Vega group below; their base
    /// 0x280 implies commands starting at 0x200.
    /// </summary>
    public enum ProtocolVenusResponses : int
    {
        PROT_RESP_VENUSMNGR_READ_ISE_MEAS1 = 0x280,
        PROT_RESP_VENUSMNGR_READ_ISE_MEAS2,
        PROT_RESP_VENUSMNGR_READ_SE_MEAS,
        PROT_RESP_VENUSMNGR_GET_SYS_STATUS,
        PROT_RESP_VENUSMNGR_GET_TELEM,
        PROT_RESP_VENUSMNGR_RX_TEST,
        PROT_RESP_VENUSMNGR_GET_COUNTRY_CODE,
        PROT_RESP_VENUSMNGR_PRIVILEGED_GET_EVENT,
        PROT_RESP_VENUSMNGR_PRIVILEGED_GET_STATUS,
        PROT_RESP_VENUSMNGR_CURRENT_MODEM_GET_STATUS,
        PROT_RESP_VENUSMNGR_READ_A2D_MEAS,
        PROT_RESP_VENUSMNGR_GET_COUNTRY_DEFAULTS,
        PROT_RESP_VENUSMNGR_GET_PRODUCT_MODEL,
        PROT_RESP_VENUSMNGR_SET_DYNAMIC_ISE_PARAM,
        COUNT
    };

    public enum ProtocolServerCommands : int
    {
        PROT_CMD_SERVER_POST_DATA = 0x500,
        PROT_CMD_SERVER_GET_GMT,
        PROT_CMD_SERVER_GET_NAME,
        COUNT
    };

    /// <summary>
    /// GET_GMT is 0x501 but its reply GMT is 0x580, because POST_DATA (0x500) takes up the first
    /// command code and has no reply.
    /// </summary>
    public enum ProtocolServerResponses : int
    {
        PROT_RESP_SERVER_GMT = 0x580,
        PROT_RESP_SERVER_NAME,
        COUNT
    };

    /// <summary>
    /// The command names use COMBI while the enum names use Gemini; both refer to the same group
    /// based at 0xB00.
    /// </summary>
    public enum ProtocolGeminiCommands : int
    {
        PROT_CMD_COMBI_PAUSE_MONITORING = 0xB00,
        PROT_CMD_COMBI_SET_TIME_STAMP,
        PROT_CMD_COMBI_RCD_CALIBRATION,
        PROT_CMD_COMBI_GET_TELEM,
        PROT_CMD_COMBI_FORCE_TELEM,
        PROT_CMD_COMBI_SWITCHES_CONNECT,
        PROT_CMD_COMBI_SWITCHES_DISCONNECT,
        PROT_CMD_COMBI_SWITCHES_CONNECT_ALL,
        PROT_CMD_COMBI_SWITCHES_DISCONNECT_ALL,
        PROT_CMD_COMBI_RCD_TEST_EXECUTE,
        PROT_CMD_COMBI_RELAYS_TEST_EXECUTE,
        PROT_CMD_COMBI_GET_COMBISTRING_PARAM,
        PROT_CMD_COMBI_SET_COMBISTRING_PARAM,
        PROT_CMD_COMBI_GET_ALL_COMBISTRING_PARAMS,
        PROT_CMD_COMBI_GET_ALL_COMBI_PARAMS,
        PROT_CMD_COMBI_READ_MEASUREMENTS,
        PROT_CMD_COMBI_GET_STRING_STATUS,
        PROT_CMD_COMBI_GET_COMBI_STATUS,
        PROT_CMD_COMBI_GET_ACTIVE_STRINGS,
        PROT_CMD_COMBI_FWD_STRING_TELEM,
        PROT_CMD_COMBI_FWD_COMBI_TELEM,
        PROT_CMD_COMBI_GET_UNIFIED_STRING_STATUS,
        PROT_CMD_COMBI_GET_UNIFIED_COMBI_STATUS,
        PROT_CMD_COMBI_CHECK_INNER_PROTOCOL,
        PROT_CMD_COMBI_SWITCHES_CONNECT_RELAY,
        PROT_CMD_COMBI_SWITCHES_DISCONNECT_RELAY,
        PROT_CMD_COMBI_GET_GEMINI_STRING_IDS,
        PROT_CMD_COMBI_GET_ALL_SWITCHES_STATUS,
        COUNT
    };

    public enum ProtocolGeminiResponses : int
    {
        PROT_RESP_COMBI_GET_TELEM = 0xB80,
        PROT_RESP_COMBI_GET_STRING_STATUS,
        PROT_RESP_COMBI_GET_COMBI_STATUS,
        PROT_RESP_COMBI_GET_ACTIVE_STRINGS,
        PROT_RESP_COMBI_GET_UNIFIED_STRING_STATUS,
        PROT_RESP_COMBI_GET_UNIFIED_COMBI_STATUS,
        PROT_RESP_COMBI_GET_GEMINI_STRING_IDS,
        COUNT
    };

    public enum ProtocolInverterCommands : int
    {
        PROT_CMD_INVERTER_TURN_15V_ON = 0x900,
        PROT_CMD_INVERTER_TURN_15V_OFF,
        PROT_CMD_INVERTER_ENABLE_RELAYS,
        PROT_CMD_INVERTER_DISABLE_RELAYS,
        PROT_CMD_INVERTER_DYNAMIC_POWER_LIMIT,
        COUNT
    };

    public enum ProtocolInverterResponses : int
    {
        /// <summary>
        /// DYNAMIC_POWER_LIMIT replies with 0x980, while its command is 0x904, since it is the only
        /// inverter command given a reply code.
        /// </summary>
        PROT_RESP_INVERTER_DYNAMIC_POWER_LIMIT = 0x980,
        COUNT
    };

    public enum ProtocolVegaResponses : int
    {
        PROT_RESP_VEGA_READ_MEAS = 0xA80,
        PROT_RESP_VEGA_GET_SYS_STATUS,
        PROT_RESP_VEGA_GET_TELEM,
        PROT_RESP_VEGA_GET_MAX_VDC_VALUE,
        COUNT
    };

    public enum ProtocolConfigToolCommands : int
    {
        /// <summary>
        /// With no members before it and no value set, COUNT here is 0.
        /// </summary>
        COUNT
    };

    public enum ProtocolConfigToolResponses : int
    {
        /// <summary>
        /// The base 0x680 implies configuration tool commands at 0x600, though the command enum
        /// defines none.
        /// </summary>
        PROT_RESP_CONFTOOL_PLC_DATA = 0x680,
        COUNT
    };

    public enum ProtocolResponseBit : int
    {
        /// <summary>
        /// Set in every response base above (0x90, 0xA0, 0x480, 0xB80 and so on) and clear in every
        /// command base, so masking a code with it tells a response from a command.
        /// </summary>
        PROT_RESP_BIT = 0x80,
        COUNT
    };

}
