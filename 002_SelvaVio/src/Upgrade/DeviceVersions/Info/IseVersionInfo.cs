/*
 * Major.minor version of the ISE firmware, mapped to XML elements. It has an equality check on
 * both parts and a "major.minor" text form.
 */
using SelvaVio.Upgrade.DeviceVersions.Base;
using System.Xml.Serialization;

namespace SelvaVio.Upgrade.DeviceVersions.Info {
    public class IseVersionInfo : DeviceVersionInfo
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

        public IseVersionInfo() { }

        /// <summary>
        /// This is an overload, not an override of object.Equals, so collections and == still use
        /// reference equality. A null argument throws when its fields are read. For example, 3.10
        /// against 3.1 gives false, because the minor parts are 10 and 1.
        /// </summary>
        public bool Equals(IseVersionInfo iseVersion)
        {
            if ((iseVersion._majorVersion != this._majorVersion) ||
                (iseVersion._minorVersion != this._minorVersion))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Joins the numbers without padding, so 3.1 and 3.10 give "3.1" and "3.10".
        /// </summary>
        public override string ToString()
        {
            return _majorVersion + "." + _minorVersion;
        }
    }
}
