using System;

namespace SelvaVio.Devices
{
    /// <summary>
    /// Bits of the tests a combiner string has running or tripped, as the device reports them
    /// (see DalvoLinStatusCombiString.TrippedTests); one flag or several may be tested at once.
    /// </summary>
    [Flags]
    public enum ActiveTests
    {
    }
}
