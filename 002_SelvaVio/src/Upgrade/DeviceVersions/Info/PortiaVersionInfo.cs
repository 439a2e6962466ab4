/*
 * Holds a device version as major and minor numbers, which XML serialization reads and writes as
 * majorVersion and minorVersion elements, compares field by field and prints as "major.minor".
 */
using System.Xml.Serialization;
using SelvaVio.Upgrade.DeviceVersions.Base;

namespace SelvaVio.Upgrade.DeviceVersions.Info
{
    public class PortiaVersionInfo : DeviceVersionInfo
    {
        private uint _majorVersion;
        private uint _minorVersion;

        [XmlElement("majorVersion")]
        public uint MajorVersion
        {
            get { return _majorVersion; }
            set { _majorVersion = value; }
        }

        [XmlElement("minorVersion")]
        public uint MinorVersion
        {
            get { return _minorVersion; }
            set { _minorVersion = value; }
        }

        public PortiaVersionInfo()
        {
        }

        /// <summary>
        /// True only when both numbers match; passing null throws a NullReferenceException at the
        /// field access.
        /// </summary>
        public bool Equals(PortiaVersionInfo portiaVersion)
        {
            if (portiaVersion._majorVersion != _majorVersion ||
            portiaVersion._minorVersion != _minorVersion)
            {
                return false;
            }
            else return true;
        }

        public override string ToString()
        {
            // Major 2 and minor 10 give "2.10".
            return _majorVersion + "." + _minorVersion;
        }
    }
}
