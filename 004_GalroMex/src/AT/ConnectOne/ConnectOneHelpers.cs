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
}
