/*
 * Groups a version number with a combiner-string record and a combiner record. Nothing here parses
 * or fills them, so Version starts at 0 and both records start as null until the caller sets them.
 */
using System;

namespace SelvaVio.Records.Telemetry
{
    /// <summary>
    /// /// Summary of contributing elements to Combiner telemetry
    /// </summary>
    public class DalvoLinCombiDouble
    {
        private ushort _version;
        private DalvoLinCombiString _combiStringTelem;
        private DalvoLinCombi _combiTelem;

        public ushort Version { get { return _version; } set { _version = value; } }
        public DalvoLinCombiString Telemetry_CombiString { get { return _combiStringTelem; } set { _combiStringTelem = value; } }
        public DalvoLinCombi Telemetry_Combi { get { return _combiTelem; } set { _combiTelem = value; } }
    }
}
