/*
 * Major and minor version pair for Gemini devices, read from XML, with a field-by-field comparison
 * and a dotted text form.
 */
using SelvaVio.Upgrade.DeviceVersions.Base;
using System.Xml.Serialization;

namespace SelvaVio.Upgrade.DeviceVersions.Info
{
    public class GeminiVersionInfo : DeviceVersionInfo
    {
        #region Fields

        private uint _majorVersion;
        private uint _minorVersion;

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

        #endregion

        #region Contructor

        public GeminiVersionInfo()
        {
        }

        #endregion

        #region Method(s)

        /// <summary>
        /// Returns true only when both major and minor match. This overloads object.Equals rather
        /// than overriding it, so collections and == still compare by reference, and a null
        /// argument throws.
        /// </summary>
        public bool Equals(GeminiVersionInfo geminiVersion)
        {
            if ((geminiVersion._majorVersion != _majorVersion) || (geminiVersion._minorVersion != _minorVersion))
            {
                return false;
            }

            return true;
        }

        public override string ToString()
        {
            // Gives a decimal dotted form, so major 2 with minor 5 gives "2.5".
            return _majorVersion + "." + _minorVersion;
        }

        #endregion
    }
}
