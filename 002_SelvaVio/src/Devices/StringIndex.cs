/*
 * Indexes strings 0 through 15, with NONE (-1) meaning no string.
 */
namespace SelvaVio.Devices
{
    public enum StringIndex
    {
        NONE = -1,
        STRING_0 = 0,
        STRING_1 = 1,
        STRING_2 = 2,
        STRING_3 = 3,
        STRING_4 = 4,
        STRING_5 = 5,
        STRING_6 = 6,
        STRING_7 = 7,
        STRING_8 = 8,
        STRING_9 = 9,
        STRING_10 = 10,
        STRING_11 = 11,
        STRING_12 = 12,
        STRING_13 = 13,
        STRING_14 = 14,
        STRING_15 = 15,
        /// <summary>
        /// COUNT follows STRING_15 implicitly, so it equals 16, the number of indices.
        /// </summary>
        COUNT
    };
}
