/*
 * Jupiter firmware version mapped to XML, with major, minor, checksum and an optional build
 * number. Equality and the text form use only major and minor.
 */
using SelvaVio.Upgrade.DeviceVersions.Base;
using System.Xml.Serialization;

namespace SelvaVio.Upgrade.DeviceVersions.Info
{
    public class JupiterVersionInfo : DeviceVersionInfo
    {
        private uint _majorVersion;
        private uint _minorVersion;
        private uint _checksum;
        private uint? _buildVersion;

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

        [XmlElement("checksum")]
        public uint Checksum
        {
            get { return _checksum; }
            set { _checksum = value; }
        }

        /// <summary>
        /// Nullable, so scripts that leave out buildVersion keep null here instead of 0.
        /// </summary>
        [XmlElement("buildVersion")]
        public uint? BuildVersion
        {
            get { return _buildVersion; }
            set { _buildVersion = value; }
        }

        public JupiterVersionInfo() { }

        /// <summary>
        /// Only major and minor are compared; Checksum and BuildVersion are ignored, so 2.5 with
        /// checksum 1 equals 2.5 with checksum 2. As an overload rather than an override of
        /// object.Equals, it does not change how collections or == compare. A null argument throws
        /// when its fields are read.
        /// </summary>
        public bool Equals(JupiterVersionInfo jupiterVersion)
        {
            if ((jupiterVersion._majorVersion != this._majorVersion) ||
                (jupiterVersion._minorVersion != this._minorVersion))
            {
                return false;
            }

            return true;
        }
    

        /// <summary>
        /// Checksum and BuildVersion are left out, so two versions that differ only in those give
        /// the same text.
        /// </summary>
        public override string ToString()
        {
            return _majorVersion + "."+ _minorVersion;
        }
    }
}
