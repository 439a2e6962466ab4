/*
 * Defines the shared enumerations for the devices: inverter configuration parameter indices,
 * conversion modes, configuration flags, a retired country list, wiring test results, board kinds
 * and geographic zones. Most values come from implicit numbering, so a member's position in its
 * list is its value. Inserting, removing or reordering a member renumbers everything after it, up
 * to the next explicit value. Only enVenusConfigurationAttribute is marked [Flags] and meant to be
 * combined. Zones uses powers of two without that attribute.
 */
using System;

namespace SelvaVio.Devices
{
    public enum enInverterConfParamsTypes 
    {
        /// <summary>
        /// The same names exist in VenusParams with other values: conversion mode is 0 here but 26
        /// there. Casting a value from one enum to the other therefore picks a different parameter.
        /// </summary>
        PARAM_INVGRID_CONVERSION_MODE,       // 0
        PARAM_INVGRID_CONFIGURATION,         // 1
        PARAM_INVGRID_I_RCD_STEP,            // 2
        PARAM_INVGRID_I_RCD_MAX,             // 3
        PARAM_INVGRID_STEP_TIME,             // 4
        PARAM_INVGRID_VOUT_MAX,              // 5
        PARAM_INVGRID_VOUT_MIN,              // 6
        PARAM_INVGRID_VOUT_MAX2,             // 7
        PARAM_INVGRID_VOUT_MIN2,             // 8
        PARAM_INVGRID_VLXN_MAX,              // 9
        PARAM_INVGRID_VLXN_MIN,              // 10 
        PARAM_INVGRID_VOUT_MAX_HOLD_OFF_TIME,   // 11
        PARAM_INVGRID_VOUT_MIN_HOLD_OFF_TIME,   // 12
        PARAM_INVGRID_VOUT_MAX_HOLD_OFF_TIME2,  // 13
        PARAM_INVGRID_VOUT_MIN_HOLD_OFF_TIME2,  // 14
        PARAM_INVGRID_VLXN_HOLD_OFF_TIME,    // 15
        PARAM_INVGRID_F_GRID_MAX,            // 16
        PARAM_INVGRID_F_GRID_MIN,            // 17
        PARAM_INVGRID_F_HOLD_OFF_TIME,       // 18
        PARAM_INVGRID_R_ISO,                 // 19
        PARAM_INVGRID_I_OUT_DC_MAX,          // 20
        PARAM_INVGRID_I_OUT_DC_HOLD_OFF_TIME,// 21
        PARAM_INVGRID_GRID_MONITOR_TIME,     // 22
        PARAM_INVGRID_I_CTRL_MAX,            // 23
        PARAM_INVGRID_WAKEUP_VOLTAGE,        // 24
        PARAM_INVGRID_DUTY_CYCLE,            // 25
        PARAM_INVGRID_OUTPUT_FREQ,           // 26
        PARAM_INVGRID_SINUS_OR_FIXED_DUTY_CYCLE, // 27
        PARAM_INVGRID_MAX_ACTIVE_POWER,      // 28
        PARAM_INVGRID_TEMPRATURE_DERATING_START,    // 29
        PARAM_INVGRID_TEMPRATURE_DERATING_RANGE,    // 30
        PARAM_INV_COUNTRY_CODE,  // 31
        PARAM_VERSION_MAJOR,     // 32
        PARAM_VERSION_MINOR,     // 33
        PARAM_VENUSPWR_VERSION_MAJOR, // 34
        PARAM_VENUSPWR_VERSION_MINOR, // 35
        PARAM_VENUSMNGR_CHECKSUM, // 36
        /// <summary>
        /// The explicit 50 leaves 37 to 49 without a name. Members below count on from 50, so an
        /// insert above this line does not move them, but an insert below it does.
        /// </summary>
        PARAM_VER_MAJOR = 50,   // 50
        PARAM_VER_MINOR,        // 51
        PARAM_MY_IP,            // 52
        PARAM_MY_SUBNETMASK_IP, // 53
        PARAM_MY_GATEWAY_IP,    // 54
        PARAM_MY_DNS_IP,        // 55
        PARAM_SERVER_IP1,       // 56
        PARAM_TCP_SERVER_PORT,  // 57
        PARAM_INVERTER_MODEL_NUMBER,      //58 
        PARAM_INVERTER_SERIAL_NUMBER,    //59
        PARAM_ENABLE_ZB,                    //60
        PARAM_ENABLE_RS485,                 //61
        PARAM_ENABLE_TCP,                    //62
        PARAM_RS485_MASTER,                    //63
        PARAM_ZIGBEE_MASTER,                   //64
        PARAM_STREAM_SERVER,                    //65
        PARAM_ENABLE_DHCP,                      //66
        PARAM_SETUP_COUNTRY_SHORT,              //67
        PARAM_SETUP_COUNTRY,                    //68
        PARAM_SETUP_LANGUAGE,                   //69
        PARAM_ZIGBEE_PAN_ID,                    //70
        PARAM_ZIGBEE_CHANNEL,                    //71
        PARAM_SETUP_COUNTY_NORTH_AMERICA_ZONE,  //72
        PARAM_SETUP_COUNTY_EUROPE_ZONE,         //73
        PARAM_SETUP_COUNTY_APAC_ZONE,           //74                      
        PARAM_SETUP_COUNTY_ALL_ZONES,           //75

        /// <summary>
        /// One count parameter is followed by 128 slave ID slots. Slot n has value 77 + n, so ID40
        /// is 117 and ID127 is 204, the highest value in this enum.
        /// </summary>
        PARAM_NUM_OF_PS_SLV,        // 76
        PARAM_PS_SLV_ID0,           // 77
        PARAM_PS_SLV_ID1,           // 78
        PARAM_PS_SLV_ID2,           // 79
        PARAM_PS_SLV_ID3,           // 80
        PARAM_PS_SLV_ID4,           // 81
        PARAM_PS_SLV_ID5,           // 82
        PARAM_PS_SLV_ID6,           // 83
        PARAM_PS_SLV_ID7,           // 84
        PARAM_PS_SLV_ID8,           // 85
        PARAM_PS_SLV_ID9,           // 86
        PARAM_PS_SLV_ID10,          // 87
        PARAM_PS_SLV_ID11,          // 88
        PARAM_PS_SLV_ID12,          // 89
        PARAM_PS_SLV_ID13,          // 90
        PARAM_PS_SLV_ID14,          // 91
        PARAM_PS_SLV_ID15,          // 92
        PARAM_PS_SLV_ID16,          // 93
        PARAM_PS_SLV_ID17,          // 94
        PARAM_PS_SLV_ID18,          // 95
        PARAM_PS_SLV_ID19,          // 96
        PARAM_PS_SLV_ID20,          // 97
        PARAM_PS_SLV_ID21,          // 98
        PARAM_PS_SLV_ID22,          // 99
        PARAM_PS_SLV_ID23,          // 100
        PARAM_PS_SLV_ID24,          // 101
        PARAM_PS_SLV_ID25,          // 102
        PARAM_PS_SLV_ID26,          // 103
        PARAM_PS_SLV_ID27,          // 104
        PARAM_PS_SLV_ID28,          // 105
        PARAM_PS_SLV_ID29,          // 106
        PARAM_PS_SLV_ID30,          // 107
        PARAM_PS_SLV_ID31,          // 108
        PARAM_PS_SLV_ID32,          // 109
        PARAM_PS_SLV_ID33,          // 110
        PARAM_PS_SLV_ID34,          // 111
        PARAM_PS_SLV_ID35,          // 112
        PARAM_PS_SLV_ID36,          // 113
        PARAM_PS_SLV_ID37,          // 114
        PARAM_PS_SLV_ID38,          // 115
        PARAM_PS_SLV_ID39,          // 116

        PARAM_PS_SLV_ID40,          // 117
        PARAM_PS_SLV_ID41,          // 118
        PARAM_PS_SLV_ID42,          // 119
        PARAM_PS_SLV_ID43,          // 120
        PARAM_PS_SLV_ID44,          // 121
        PARAM_PS_SLV_ID45,          // 122
        PARAM_PS_SLV_ID46,          // 123
        PARAM_PS_SLV_ID47,          // 124
        PARAM_PS_SLV_ID48,          // 125
        PARAM_PS_SLV_ID49,          // 126
        PARAM_PS_SLV_ID50,          // 127
        PARAM_PS_SLV_ID51,          // 128
        PARAM_PS_SLV_ID52,          // 129
        PARAM_PS_SLV_ID53,          // 130
        PARAM_PS_SLV_ID54,          // 131
        PARAM_PS_SLV_ID55,          // 132
        PARAM_PS_SLV_ID56,          // 133
        PARAM_PS_SLV_ID57,          // 134
        PARAM_PS_SLV_ID58,          // 135
        PARAM_PS_SLV_ID59,          // 136
        PARAM_PS_SLV_ID60,          // 137
        PARAM_PS_SLV_ID61,          // 138
        PARAM_PS_SLV_ID62,          // 139
        PARAM_PS_SLV_ID63,          // 140
        PARAM_PS_SLV_ID64,          // 141
        PARAM_PS_SLV_ID65,          // 142
        PARAM_PS_SLV_ID66,          // 143
        PARAM_PS_SLV_ID67,          // 144
        PARAM_PS_SLV_ID68,          // 145
        PARAM_PS_SLV_ID69,          // 146
        PARAM_PS_SLV_ID70,          // 147
        PARAM_PS_SLV_ID71,          // 148
        PARAM_PS_SLV_ID72,          // 149
        PARAM_PS_SLV_ID73,          // 150
        PARAM_PS_SLV_ID74,          // 151
        PARAM_PS_SLV_ID75,          // 152
        PARAM_PS_SLV_ID76,          // 153
        PARAM_PS_SLV_ID77,          // 154
        PARAM_PS_SLV_ID78,          // 155
        PARAM_PS_SLV_ID79,          // 156


        PARAM_PS_SLV_ID80,          // 157
        PARAM_PS_SLV_ID81,          // 158
        PARAM_PS_SLV_ID82,          // 159
        PARAM_PS_SLV_ID83,          // 160
        PARAM_PS_SLV_ID84,          // 161
        PARAM_PS_SLV_ID85,          // 162
        PARAM_PS_SLV_ID86,          // 163
        PARAM_PS_SLV_ID87,          // 164
        PARAM_PS_SLV_ID88,          // 165
        PARAM_PS_SLV_ID89,          // 166
        PARAM_PS_SLV_ID90,          // 167
        PARAM_PS_SLV_ID91,          // 168
        PARAM_PS_SLV_ID92,          // 169
        PARAM_PS_SLV_ID93,          // 170
        PARAM_PS_SLV_ID94,          // 171
        PARAM_PS_SLV_ID95,          // 172
        PARAM_PS_SLV_ID96,          // 173
        PARAM_PS_SLV_ID97,          // 174
        PARAM_PS_SLV_ID98,          // 175
        PARAM_PS_SLV_ID99,          // 176
        PARAM_PS_SLV_ID100,          // 177
        PARAM_PS_SLV_ID101,          // 178
        PARAM_PS_SLV_ID102,          // 179
        PARAM_PS_SLV_ID103,          // 180
        PARAM_PS_SLV_ID104,          // 181
        PARAM_PS_SLV_ID105,          // 182
        PARAM_PS_SLV_ID106,          // 183
        PARAM_PS_SLV_ID107,          // 184
        PARAM_PS_SLV_ID108,          // 185
        PARAM_PS_SLV_ID109,          // 186
        PARAM_PS_SLV_ID110,          // 187
        PARAM_PS_SLV_ID111,          // 188
        PARAM_PS_SLV_ID112,          // 189
        PARAM_PS_SLV_ID113,          // 190
        PARAM_PS_SLV_ID114,          // 191
        PARAM_PS_SLV_ID115,          // 192
        PARAM_PS_SLV_ID116,          // 193
        PARAM_PS_SLV_ID117,          // 194
        PARAM_PS_SLV_ID118,          // 195
        PARAM_PS_SLV_ID119,          // 196

        PARAM_PS_SLV_ID120,          // 197
        PARAM_PS_SLV_ID121,          // 198
        PARAM_PS_SLV_ID122,          // 199
        PARAM_PS_SLV_ID123,          // 200
        PARAM_PS_SLV_ID124,          // 201
        PARAM_PS_SLV_ID125,          // 202
        PARAM_PS_SLV_ID126,          // 203
        PARAM_PS_SLV_ID127           // 204
    }

    /// <summary>
    /// Values run from 0 for MODE_FIXED_VOLTAGE_CONTROL to 4 for MODE_NO_POWER, in the order
    /// listed.
    /// </summary>
    public enum enVenusConversionMode
    {
	    MODE_FIXED_VOLTAGE_CONTROL,
        MODE_DUTY_CYCLE_OPTIMIZED,
        MODE_U_I_MODE_MASTER,
        MODE_I_U_MODE_SLAVE,
        MODE_NO_POWER
    }

    /// <summary>
    /// Each member holds a single bit, so several can be ORed together. For example, RCD |
    /// ANTI_ISLANDING | RELAY_TEST is 1 + 4 + 64 = 69. Because NONE is 0, HasFlag(NONE) returns
    /// true for every value, so test NONE with == instead.
    /// </summary>
    [Flags]
    public enum enVenusConfigurationAttribute
    {
        NONE = 0,
        RCD = 1,
        ISOLATION_TEST = 2,        
        ANTI_ISLANDING = 4,
        NEUTRAL_POINT = 8,
	    CHECK_VOUT_MAX2 = 16,
	    GRID_FREQUENCY = 32,
        RELAY_TEST = 64,
        ISOLATION_INTERNAL_TEST = 128,
        RCD_TEST = 256
    };

    /// <summary>
    /// Implicit numbering from 0 to 14 matches the trailing comments only while this order is kept.
    /// Inserting a country in the middle renumbers every member after it.
    /// </summary>
    public enum enInverterCountriesObsolete 
    {
	    General,	//0
        Australia,	//1
        France,		//2
        Germany,	//3
        GreeceCont, //4
        GreeceIsls, //5
        Israel,		//6
        Italy,		//7
        Spain,		//8
        UK,			//9
        USAuto,		//10
        US208V,		//11
        US240V,		//12
        US208VNoNeutral,//13
        US240VNoNeutral//14
    }



    /// <summary>
    /// WTR_COUNT is 4, the number of real outcomes 0 to 3. WTR_NOT_TESTED is -1, outside that
    /// range, so a table of WTR_COUNT entries indexed by result has no slot for it.
    /// </summary>
    public enum WiringTestResult
    {
	    WTR_NOT_TESTED			= -1,
	    WTR_OK					= 0,
	    WTR_REVERESED			= 1,
	    WTR_DISCONNECTED_OR_CROSS_BREED = 2,
	    WTR_FAILED				= 3,
	    WTR_COUNT				= 4
    }

    /// <summary>
    /// Venus is 0 and Portia is 1.
    /// </summary>
    public enum enBoardsTypes
    {
	    Venus,
	    Portia
    }

    /// <summary>
    /// 1 &lt;&lt; 2 is 4 and 1 &lt;&lt; 3 is 8, so each zone holds its own bit. All is a separate
    /// bit, not the union 1 | 2 | 4 = 7, so a value of 7 does not contain All. Without [Flags],
    /// ToString on a combined value such as 3 returns the number rather than the names.
    /// </summary>
    public enum Zones
    {
	    None = 0,
	    North_America = 1,
	    Europe = 2,
        APAC = (1 << 2),
	    All = (1 << 3)
    };

}
