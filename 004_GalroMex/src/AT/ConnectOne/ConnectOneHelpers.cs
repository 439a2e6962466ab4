using System.Collections.Generic;



namespace GalroMex.AT.ConnectOne
{
    #region Wireless LAN Enums

    /// <summary>
    /// List of Passwords which corresponds to 'Passwords passed' position
    /// </summary>
    public enum WirelessLANPasswordPlaceholder : int
    {
        /// <summary>
        /// Each value is the zero-based position of a password in the passed list, so at most ten
        /// positions, 0 to 9.
        /// </summary>
        PASS_0 = 0,
        PASS_1,
        PASS_2,
        PASS_3,
        PASS_4,
        PASS_5,
        PASS_6,
        PASS_7,
        PASS_8,
        PASS_9
    };

    /// <summary>
    /// (ATS363=) Alphabetical list of WLAN Security Types
    /// </summary>
    public enum WirelessLANSecurityType : int
    {
        /// <summary>
        /// Values 0 to 6 run in sequence; the two variants without RADIUS authentication jump to
        /// 105 and 106, so those numbers must stay explicit.
        /// </summary>
        NONE = 0, // No Encryption
        WEP_64, // Wired Equivalent Privacy 64
        WEP_128, // Wired Equivalent Privacy 128
        WPA_TKIP_PSK,
        WPA2_AES_PSK,
        WPA_TKIP_ENTERPRISE_PEAP_MSCHAP_V2,
        WPA2_AES_ENTERPRISE_PEAP_MSCHAP_V2,
        WPA_TKIP_ENTERPRISE_PEAP_MSCHAP_V2_NO_RADIUS_AUTH = 105,
        WPA2_AES_ENTERPRISE_PEAP_MSCHAP_V2_NO_RADIUS_AUTH = 106
    };

    #endregion

    #region Command Enums

    /// <summary>
    /// The commands of the ConnectOne set; ConnectOnePacket holds the text of each.
    /// </summary>
    public enum Commands
    {
        BD_GetModemStatusReport,
        BD_RestoreFactoryDefaults,
        LL_SetSerialNumber,
        LL_SetUniqueID,
        LL_GetUniqueID,
        CM_SetBaud,
        CM_SetBaud_AutoBaud,
        CM_GetBaud,
        CM_StartInternetSession,
        CM_TriggerInternetSessionInitiation,
        CM_TerminateInternetSession,
        CM_Set_HostInterface,
        CM_Get_HostInterface,
        CM_Set_WirelessLANServiceSetID,
        CM_Get_WirelessLANServiceSetID,
        CM_Set_WirelessLANSecurity,
        CM_Get_WirelessLANSecurity,
        CM_Set_WirelessPassword,
        CM_Get_WirelessPassword,
        CM_Set_HostServerEndPoint,
        CM_Get_HostServerEndPoint,
        CM_Set_SerialNetDeviceSerialInterface,
        CM_Set_SocketFlushMaxTimeout,
        CM_Get_SocketFlushMaxTimeout
    };

    /// <summary>
    /// The modem's fixed reply lines, as indexes into ConnectOneProtocol.RESPONSES.
    /// </summary>
    public enum eUfiResponse : int
    {
        UFI_OK = 0
    };

    /// <summary>
    /// The status reports the modem gives, by report number.
    /// </summary>
    public enum StatusReport : int
    {
        BD_ModemSerialNumber = 1,
        BD_LocalUnitPartNumber = 2,
        ST_iChipFirmwareData = 3
    };

    #endregion

    #region Serial Line Enums

    /// <summary>
    /// Operational serial line baud rates, sent as their value; not in use (0) sets auto baud.
    /// </summary>
    public enum BaudRate : int
    {
        BaudRate_NotInUse = 0,
        BaudRate_2400 = 2400,
        BaudRate_4800 = 4800,
        BaudRate_9600 = 9600,
        BaudRate_19200 = 19200,
        BaudRate_38400 = 38400,
        BaudRate_57600 = 57600,
        BaudRate_115200 = 115200
    };

    /// <summary>
    /// Serial Net device baud rates, sent as their value; not in use (-1) sends no rate.
    /// </summary>
    public enum SN_BaudRate : int
    {
        BaudRate_NotInUse = -1,
        BaudRate_2400 = 2400,
        BaudRate_4800 = 4800,
        BaudRate_9600 = 9600,
        BaudRate_19200 = 19200,
        BaudRate_38400 = 38400,
        BaudRate_57600 = 57600,
        BaudRate_115200 = 115200
    };

    public enum SN_DataBits : int
    {
        DataBits_7 = 7,
        DataBits_8 = 8
    };

    public enum SN_Parity : int
    {
        None = 0,
        Odd,
        Even
    };

    public enum SN_StopBits : int
    {
        StopBits_1 = 1,
        StopBits_2 = 2
    };

    public enum SN_Flow : int
    {
        None = 0,
        Hardware
    };

    #endregion

    #region Session and Interface Enums

    /// <summary>
    /// The network interface the host's data goes through, by the modem's number.
    /// </summary>
    public enum HostInterfaces : int
    {
        Cellular = 0,
        LAN = 1,
        WirelessLAN = 2
    };

    /// <summary>
    /// (CMStartInternetSession=) 0 returns at once, 1 blocks until the session is up or fails.
    /// </summary>
    public enum InternetSessionConnectMode : int
    {
        Normal = 0,
        Blocking = 1
    };

    /// <summary>
    /// (CMTriggerInternetSessionInitiation=) 0 sends the GSA message only, 1 sends it and waits
    /// up to 10 seconds for the answer, 2 sends the trigger data in the TD serial buffer.
    /// </summary>
    public enum InternetSessionTriggerMode : int
    {
        SendMessage = 0,
        SendMessageAndWait = 1,
        SendTriggerData = 2
    };

    /// <summary>
    /// The interface code in the part number ("0.63CH-CLU1") and in the firmware data.
    /// </summary>
    public enum InterfaceCode
    {
        D,
        CLU1
    };

    #endregion
}
