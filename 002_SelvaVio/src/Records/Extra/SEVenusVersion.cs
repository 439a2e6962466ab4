using System;

namespace SelvaVio.Records.Extra
{ 
    /// <summary>
    /// Firmware version
    /// </summary>
    public class SEVenusVersion
    {
        /// <summary>
        /// Both versions are kept as raw unsigned numbers with no major or minor split applied.
        /// </summary>
        private uint _seVer;
        private uint _iseVer;

        /// <summary>
        /// Version of the SE firmware
        /// </summary>
        public uint SeVer { get { return _seVer; } set { _seVer = value; } }
        /// <summary>
        /// Version of the ISE firmware
        /// </summary>
        public uint IseVer { get { return _iseVer; } set { _iseVer = value; } }
    }
}
