/*
 * XML-serializable pair of a JupiterPower version and the list of compatibility items that go with
 * it.
 */
using System.Collections.Generic;

using SelvaVio.Upgrade.DeviceVersions.Info;
using System.Xml.Serialization;
using SelvaVio.Upgrade.DeviceVersions.Compatibility;

namespace SelvaVio.Upgrade.Data
{
    public class JupiterPowerUpgradeScript
    {
        #region Fields

        private JupiterPowerVersionInfo _jupiterPowerVersion;
        private List<JupiterPowerCompatibilityItem> _jupiterPowerCompatability;
        #endregion

        #region Properties

        [XmlElement("jupiterPowerVersion")]
        public JupiterPowerVersionInfo JupiterPowerVersion
        {
            get { return _jupiterPowerVersion; }
            set { _jupiterPowerVersion = value; }
        }
        
        /// <summary>
        /// With XmlElement on a list, XmlSerializer writes and reads each item as its own repeated
        /// element named exactly jupiterPowerCompatabilityList, with no wrapper element, so the
        /// input XML must use this spelling.
        /// </summary>
        [XmlElement("jupiterPowerCompatabilityList")]
        public List<JupiterPowerCompatibilityItem> JupiterPowerCompatability
        {
            get { return _jupiterPowerCompatability; }
            set { _jupiterPowerCompatability = value; }
        }
        #endregion
    }
 
}
