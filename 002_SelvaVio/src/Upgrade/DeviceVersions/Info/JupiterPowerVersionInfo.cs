/*
 * Major and minor version pair for JupiterPower devices, bound to the majorVersion and
 * minorVersion XML elements, with a comparison and a text form.
 */
using System.Xml.Serialization;
using SelvaVio.Upgrade.DeviceVersions.Base;

namespace SelvaVio.Upgrade.DeviceVersions.Info
{
    public class JupiterPowerVersionInfo : DeviceVersionInfo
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

        public JupiterPowerVersionInfo()
        {
        }

        #endregion

        #region Method(s)

        /// <summary>
        /// Compares major, then minor, and returns false on the first mismatch; a null argument
        /// throws. This overload is chosen only when the argument's compile-time type is
        /// JupiterPowerVersionInfo. Passed as object, the argument falls back to reference
        /// equality.
        /// </summary>
        public bool Equals(JupiterPowerVersionInfo jupiterPowerVersion)
        {
            if ((jupiterPowerVersion._majorVersion != _majorVersion) || (jupiterPowerVersion._minorVersion != _minorVersion))
            {
                return false;
            }

            return true;
        }

        public override string ToString()
        {
            // Minor is not zero-padded, so major 1 with minor 10 gives "1.10", and with minor 1
            // gives "1.1".
            return _majorVersion + "." + _minorVersion;
        }

        #endregion
    }
}
