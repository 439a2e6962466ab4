/*
 * Version record for Venus devices, bound to XML, holding major and minor numbers, a checksum and
 * an optional build number. Equals treats two versions as the same firmware when major, minor and
 * checksum all match, and ToString shows those three values.
 */
using SelvaVio.Upgrade.DeviceVersions.Base;
using System.Xml.Serialization;

namespace SelvaVio.Upgrade.DeviceVersions.Info
{
    public class VenusVersionInfo : DeviceVersionInfo
    {
        #region Fields

        private uint _majorVersion;
        private uint _minorVersion;
        private uint _checksum;
        /// <summary>
        /// Nullable, so a file without a buildVersion element leaves it null rather than 0.
        /// </summary>
        private uint? _buildVersion;

        #endregion

        #region Properties
        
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

        [XmlElement("buildVersion")]
        public uint? BuildVersion
        {
            get { return _buildVersion; }
            set { _buildVersion = value; }
        }

        #endregion

        #region Contructor

        public VenusVersionInfo()
        {
        }

        #endregion

        #region Method(s)

        /// <summary>
        /// A null argument throws. Because the checksum is compared too, two builds with the same
        /// major and minor but different checksums are not equal.
        /// </summary>
        public bool Equals(VenusVersionInfo venusVersion)
        {
            // Don't care about buildVersion (any version should work)
            if ((venusVersion._majorVersion != _majorVersion) || (venusVersion._minorVersion != _minorVersion) || (venusVersion._checksum != _checksum))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// We don't know the build version so no worries...
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Major 3, minor 1 and checksum 4660 give "3.1, 4660". The checksum is printed in
            // decimal, and the build number is left out.
            return _majorVersion + "." + _minorVersion + ", " + _checksum;
        }

        #endregion
    }
}
