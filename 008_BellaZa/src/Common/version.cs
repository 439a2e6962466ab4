using System;

namespace BellaZa.Common
{
    /// <summary>
    /// Gives us a set of base types.
    /// </summary>
    public enum BaseTypes
    {
        /// <summary>
        /// Each value equals its radix, so a member can be used directly as a number base.
        /// </summary>
        BASE_2 = 2,
        BASE_8 = 8,
        BASE_10 = 10,
        BASE_16 = 16
    }

    /// <summary>
    /// Allows us to select which part of the version number we want to look at in the compare
    /// </summary>
    public enum FieldEnums
    {
        /// <summary>
        /// The values run from zero, so they can index a field array; COUNT_ENUM gives the number
        /// of fields.
        /// </summary>
        MAJOR_ENUM = 0,
        MINOR_ENUM = 1,
        BUILD_ENUM = 2,
        REVISION_ENUM = 3,
        CHECKSUM_ENUM = 4,
        BETA_ENUM = 5,
        COUNT_ENUM = 6
    }

    /// <summary>
    /// These are bit flags that can be combined; MAX is all four option bits set.
    /// </summary>
    [Flags]
    public enum VersionOptions
    {
        NONE = 0,
        TRIM_TRAIL = 0x01,
        ADD_CHECKSUM_DECIMAL = 0x02,
        ADD_CHECKSUM_HEX = 0x04,
        ADD_BETA_INDICATION = 0x08,
        TRIM_AND_SHOW_CHECKSUM_HEX_AND_IS_BETA = TRIM_TRAIL | ADD_CHECKSUM_HEX | ADD_BETA_INDICATION,
        MAX = 0xF
    }

    /// <summary>
    /// Allows compares against the version to return Boolean values
    /// </summary>
    public enum ResultEnums
    {
        /// <summary>
        /// These follow the sign convention of CompareTo: -1, 0 and 1.
        /// </summary>
        SMALL_THAN = -1,
        EQUAL = 0,
        GREATER_THAN = 1
    }

    public enum ArrayCompareResult
    {
        EQUAL = 0,
        A_BIGGER = 1,
        B_BIGGER = 2
    }
}
