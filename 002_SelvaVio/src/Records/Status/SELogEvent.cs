/*
 * Defines numeric log event codes laid out in 0x1000-wide bands, each starting at a base from
 * VenusLogOffsets: general status, inverter errors, supervise errors, ISE errors and country
 * codes. EVenusEventCodes builds each member from a band base plus a small index. FIRST and LAST
 * alias members mark the inclusive ends of a group so a code can be range-checked. Aliases repeat
 * the value of a real member, so the enum holds duplicate values.
 */
namespace SelvaVio.Records.Status
{
    /// <summary>
    /// Each base is a multiple of 0x1000, so a code's band is the code with its low 12 bits
    /// cleared, e.g. 0x3015 &amp; 0xF000 = 0x3000, the ISE error band; bases must stay 0x1000 apart
    /// or bands overlap.
    /// </summary>
    public enum VenusLogOffsets
    {
        VENUSLOG_LOG_OFFSET = 0x0000,//0 - 0x0fff - General system status
        VENUSLOG_INVERR_OFFSET = 0x1000,//0x1000 - 0x1fff - Inverter errors - codes - 0x1000+
        VENUSLOG_SUPERR_OFFSET = 0x2000,//0x2000 - 0x2fff - Supervice errors - 0x2000+
        VENUSLOG_ISEERR_OFFSET = 0x3000,//0x3000 - 0x3fff - ISE errors - logs - 0x3000+
        VENUSLOG_COUNTRY_OFFSET = 0x4000,//0x4000 - 0x4fff - country codes
    }

    /// <summary>
    /// Members are int-backed, and the (int) casts are needed because a VenusLogOffsets value does
    /// not convert implicitly to int. Because aliases repeat values, turning a value such as 6 back
    /// into a name may yield either RELAY1_OPEN or FIRST_RELAY_EVENT.
    /// </summary>
    public enum EVenusEventCodes
    {
        /**
         * @brief General system status
         */
        VENUSLOG_NO_ERROR = 0,
        VENUSLOG_WAKEUP_INVCODE = (int)VenusLogOffsets.VENUSLOG_LOG_OFFSET + 1,
        VENUSLOG_USER_TURN_OFF_INVCODE = (int)VenusLogOffsets.VENUSLOG_LOG_OFFSET + 2,
        VENUSLOG_NIGHT_MODE_INVCODE = (int)VenusLogOffsets.VENUSLOG_LOG_OFFSET + 3,
        VENUSLOG_SYSTEM_RESET_INVCODE = (int)VenusLogOffsets.VENUSLOG_LOG_OFFSET + 4,
        VENUSLOG_TEST_MODE_INVCODE = (int)VenusLogOffsets.VENUSLOG_LOG_OFFSET + 5,
        /// <summary>
        /// Relay codes run 6 to 9 in open/close pairs: even values open, odd values close, and the
        /// relay number is (code - 6) / 2 + 1, e.g. 9 gives 3 / 2 + 1 = 2, a RELAY2 close.
        /// </summary>
        VENUSLOG_RELAY1_OPEN = (int)VenusLogOffsets.VENUSLOG_LOG_OFFSET + 6,
        /// <summary>
        /// Alias of RELAY1_OPEN; with LAST_RELAY_EVENT (9) it bounds the inclusive relay range, so
        /// a new relay code must also move LAST_RELAY_EVENT.
        /// </summary>
        VENUSLOG_FIRST_RELAY_EVENT = (int)VenusLogOffsets.VENUSLOG_LOG_OFFSET + 6,
        VENUSLOG_RELAY1_CLOSE = (int)VenusLogOffsets.VENUSLOG_LOG_OFFSET + 7,
        VENUSLOG_RELAY2_OPEN = (int)VenusLogOffsets.VENUSLOG_LOG_OFFSET + 8,
        VENUSLOG_RELAY2_CLOSE = (int)VenusLogOffsets.VENUSLOG_LOG_OFFSET + 9,
        VENUSLOG_LAST_RELAY_EVENT = (int)VenusLogOffsets.VENUSLOG_LOG_OFFSET + 9,

        /**
         * @brief General error codes
         */
        VENUSLOG_ERROR_COMMUNICATION_INVCODE = (int)VenusLogOffsets.VENUSLOG_INVERR_OFFSET + 0,
        /// <summary>
        /// Inverter errors use only 0x1000 to 0x1004, and unlike the other error bands this one has
        /// no LAST or UNKNOWN member.
        /// </summary>
        VENUSLOG_FIRST_ERROR_INVCODE = VENUSLOG_ERROR_COMMUNICATION_INVCODE,
        VENUSLOG_ERROR_UNEXPECTED_MODE_INVCODE = (int)VenusLogOffsets.VENUSLOG_INVERR_OFFSET + 1,
        VENUSLOG_ERROR_SUPERVISE_INVCODE = (int)VenusLogOffsets.VENUSLOG_INVERR_OFFSET + 2,
        VENUSLOG_ERROR_VIN_DECREASE_TIMEOUT_INVCODE = (int)VenusLogOffsets.VENUSLOG_INVERR_OFFSET + 3,
        VENUSLOG_ERROR_ISE_ERR_NO_CODE_INVCODE = (int)VenusLogOffsets.VENUSLOG_INVERR_OFFSET + 4,
        /**
        * @brief Supervise and system errors codes
        */
        VENUSLOG_SE_ERROR_GRIDMON_VL1L2_MAX = (int)VenusLogOffsets.VENUSLOG_SUPERR_OFFSET + 0,
        VENUSLOG_FIRST_SUPERVISE_ERROR = VENUSLOG_SE_ERROR_GRIDMON_VL1L2_MAX,
        VENUSLOG_SE_ERROR_GRIDMON_VL1L2_MIN = (int)VenusLogOffsets.VENUSLOG_SUPERR_OFFSET + 1,
        VENUSLOG_SE_ERROR_GRIDMON_VOUT_MAX = (int)VenusLogOffsets.VENUSLOG_SUPERR_OFFSET + 2,
        VENUSLOG_SE_ERROR_GRIDMON_VOUT_MIN = (int)VenusLogOffsets.VENUSLOG_SUPERR_OFFSET + 3,
        VENUSLOG_SE_ERROR_GRIDMON_VOUT_MAX2 = (int)VenusLogOffsets.VENUSLOG_SUPERR_OFFSET + 4,
        /// <summary>
        /// VOUT_MIN2 sits at index 5 here but at 0x21 in the ISE band, so adding 0x1015 maps
        /// VL1L2_MAX through VOUT_MAX2 to their ISE twins (0x2000 to 0x3015) but fails from here
        /// on, e.g. FOUT_MAX is 0x2006 here and 0x301A there.
        /// </summary>
        VENUSLOG_SE_ERROR_GRIDMON_VOUT_MIN2 = (int)VenusLogOffsets.VENUSLOG_SUPERR_OFFSET + 5,
        VENUSLOG_SE_ERROR_GRIDMON_FOUT_MAX = (int)VenusLogOffsets.VENUSLOG_SUPERR_OFFSET + 6,
        VENUSLOG_SE_ERROR_GRIDMON_FOUT_MIN = (int)VenusLogOffsets.VENUSLOG_SUPERR_OFFSET + 7,
        VENUSLOG_SE_ERROR_GRIDMON_IOUT_DC = (int)VenusLogOffsets.VENUSLOG_SUPERR_OFFSET + 8,
        VENUSLOG_SE_ERROR_GRIDMON_IRCD1 = (int)VenusLogOffsets.VENUSLOG_SUPERR_OFFSET + 9,
        VENUSLOG_SE_ERROR_GRIDMON_IRCD2 = (int)VenusLogOffsets.VENUSLOG_SUPERR_OFFSET + 10,
        VENUSLOG_SE_ERROR_GRIDMON_SYNC = (int)VenusLogOffsets.VENUSLOG_SUPERR_OFFSET + 11,
        VENUSLOG_SE_ERROR_GRIDMON_ISLANDING = (int)VenusLogOffsets.VENUSLOG_SUPERR_OFFSET + 12,
        VENUSLOG_SE_ERROR_GRIDMON_LAST = (int)VenusLogOffsets.VENUSLOG_SUPERR_OFFSET + 12,
        /// <summary>
        /// Takes the top index of the band, 0x2000 + 0x0FFF = 0x2FFF, which is outside
        /// FIRST_SUPERVISE_ERROR..GRIDMON_LAST (0x2000..0x200C) but inside the supervise band.
        /// </summary>
        VENUSLOG_SE_ERROR_UNKNOWN = (int)VenusLogOffsets.VENUSLOG_SUPERR_OFFSET + 0x0fff,

        /// <summary>
        /// ISE errors run without gaps from 0x3000 to 0x3021, 34 codes between
        /// FIRST_ISE_ERROR_INVCODE and LAST_ISE_ERROR_INVCODE.
        /// </summary>
        VENUSLOG_ISE_ERROR_OPER_DRV_TZ = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x0000,
        VENUSLOG_FIRST_ISE_ERROR_INVCODE = VENUSLOG_ISE_ERROR_OPER_DRV_TZ,
        VENUSLOG_ISE_ERROR_OPER_RCD_TZ = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x0001,
        VENUSLOG_ISE_ERROR_OPER_AMC_TZ = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x0002,
        VENUSLOG_ISE_ERROR_OPER_ITO_TZ = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x0003,
        VENUSLOG_ISE_ERROR_OPER_IOUT_MAX = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x0004,
        VENUSLOG_ISE_ERROR_OPER_VOUT_MAX = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x0005,
        VENUSLOG_ISE_ERROR_OPER_VIN_MAX = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x0006,
        VENUSLOG_ISE_ERROR_OPER_REFERENCE = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x0007,
        VENUSLOG_ISE_ERROR_OPER_TEMP = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x0008,
        VENUSLOG_ISE_ERROR_OPER_WATCHDOG = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x0009,
        VENUSLOG_ISE_ERROR_OPER_WR_TMG = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x000A,
        VENUSLOG_ISE_ERROR_OPER_WR_VBG = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x000B,
        VENUSLOG_ISE_ERROR_OPER_WR_ATO = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x000C,
        VENUSLOG_ISE_ERROR_OPER_UA_VBG = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x000D,
        VENUSLOG_ISE_ERROR_OPER_UA_ATO = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x000E,
        VENUSLOG_ISE_ERROR_INIT_TEMP_SENS = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x000F,
        VENUSLOG_ISE_ERROR_INIT_SE_ISOL_CHK_FAULT = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x0010,
        VENUSLOG_ISE_ERROR_INIT_RELAY_TEST_FAULT = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x0011,
        VENUSLOG_ISE_ERROR_INIT_OFS_GAIN_CORRECTION = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x0012,
        VENUSLOG_ISE_ERROR_INIT_RCD_TEST = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x0013,
        VENUSLOG_ISE_ERROR_INIT_ITER_ISOL_TEST = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x0014,
        VENUSLOG_ISE_ERROR_GRIDMON_VL1L2_MAX = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x0015,
        VENUSLOG_ISE_ERROR_GRIDMON_VL1L2_MIN = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x0016,
        VENUSLOG_ISE_ERROR_GRIDMON_VOUT_MAX = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x0017,
        VENUSLOG_ISE_ERROR_GRIDMON_VOUT_MIN = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x0018,
        VENUSLOG_ISE_ERROR_GRIDMON_VOUT_MAX2 = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x0019,
        VENUSLOG_ISE_ERROR_GRIDMON_FOUT_MAX = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x001A,
        VENUSLOG_ISE_ERROR_GRIDMON_FOUT_MIN = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x001B,
        VENUSLOG_ISE_ERROR_GRIDMON_IOUT_DC = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x001C,
        VENUSLOG_ISE_ERROR_GRIDMON_IRCD1 = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x001D,
        VENUSLOG_ISE_ERROR_GRIDMON_IRCD2 = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x001E,
        VENUSLOG_ISE_ERROR_GRIDMON_SYNC = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x001F,
        VENUSLOG_ISE_ERROR_GRIDMON_ISLANDING = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x0020,
        VENUSLOG_ISE_ERROR_GRIDMON_VOUT_MIN2 = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x0021,
        /// <summary>
        /// Must be moved if a code is appended after VOUT_MIN2; ISE_ERROR_UNKNOWN (0x3FFF) falls
        /// outside this range.
        /// </summary>
        VENUSLOG_LAST_ISE_ERROR_INVCODE = VENUSLOG_ISE_ERROR_GRIDMON_VOUT_MIN2,
        VENUSLOG_ISE_ERROR_UNKNOWN = (int)VenusLogOffsets.VENUSLOG_ISEERR_OFFSET + 0x0fff,

        /// <summary>
        /// FIRST_ERROR_INVCODE (0x1000) to this value (0x3FFF) spans the inverter, supervise and
        /// ISE bands, so a check between them accepts codes from all three.
        /// </summary>
        VENUSLOG_LAST_ERROR_INVCODE = VENUSLOG_ISE_ERROR_UNKNOWN,
        /**
         * @brief Countries codes
         */
        VENUSLOG_COUNTRY_GENERAL_PARAMS = (int)VenusLogOffsets.VENUSLOG_COUNTRY_OFFSET + 0x0000,
        /// <summary>
        /// Country codes run 0x4000 to 0x400E, 15 values, bounded inclusively by FIRST and
        /// LAST_COUNTRY_INVCODE.
        /// </summary>
        VENUSLOG_FIRST_COUNTRY_INVCODE = VENUSLOG_COUNTRY_GENERAL_PARAMS,
        VENUSLOG_COUNTRY_AUSTRALIA = (int)VenusLogOffsets.VENUSLOG_COUNTRY_OFFSET + 0x0001,
        VENUSLOG_COUNTRY_FRANCE = (int)VenusLogOffsets.VENUSLOG_COUNTRY_OFFSET + 0x0002,
        VENUSLOG_COUNTRY_GERMANY = (int)VenusLogOffsets.VENUSLOG_COUNTRY_OFFSET + 0x0003,
        VENUSLOG_COUNTRY_GREECE_CONTINENT = (int)VenusLogOffsets.VENUSLOG_COUNTRY_OFFSET + 0x0004,
        VENUSLOG_COUNTRY_GREECE_ISLANDS = (int)VenusLogOffsets.VENUSLOG_COUNTRY_OFFSET + 0x0005,
        VENUSLOG_COUNTRY_ISRAEL = (int)VenusLogOffsets.VENUSLOG_COUNTRY_OFFSET + 0x0006,
        VENUSLOG_COUNTRY_ITALY = (int)VenusLogOffsets.VENUSLOG_COUNTRY_OFFSET + 0x0007,
        VENUSLOG_COUNTRY_SPAIN = (int)VenusLogOffsets.VENUSLOG_COUNTRY_OFFSET + 0x0008,
        VENUSLOG_COUNTRY_UK = (int)VenusLogOffsets.VENUSLOG_COUNTRY_OFFSET + 0x0009,
        VENUSLOG_COUNTRY_US_AUTO = (int)VenusLogOffsets.VENUSLOG_COUNTRY_OFFSET + 0x000A,
        VENUSLOG_COUNTRY_US_208V = (int)VenusLogOffsets.VENUSLOG_COUNTRY_OFFSET + 0x000B,
        VENUSLOG_COUNTRY_US_240V = (int)VenusLogOffsets.VENUSLOG_COUNTRY_OFFSET + 0x000C,
        VENUSLOG_COUNTRY_US_208V_NO_NEUTRAL = (int)VenusLogOffsets.VENUSLOG_COUNTRY_OFFSET + 0x000D,
        VENUSLOG_COUNTRY_US_240V_NO_NEUTRAL = (int)VenusLogOffsets.VENUSLOG_COUNTRY_OFFSET + 0x000E,
        VENUSLOG_LAST_COUNTRY_INVCODE = VENUSLOG_COUNTRY_US_240V_NO_NEUTRAL,
    }
}
