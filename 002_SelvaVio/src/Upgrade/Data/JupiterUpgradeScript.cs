/*
 * Root of the XML upgrade script, read through XmlSerializer. It holds the Jupiter version the
 * script targets and the list of power-compatibility entries, under the element names in the
 * attributes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SelvaVio.Upgrade.DeviceVersions.Info;
using SelvaVio.Upgrade.DeviceVersions.Compatibility;


namespace SelvaVio.Upgrade.Data
{
    public class JupiterUpgradeScript
    {
        private JupiterVersionInfo _jupiterVersion;
        private List<JupiterPowerCompatibilityItem> _jupiterPowerCompatability;


        [XmlElement("jupiterVersion")]
        public JupiterVersionInfo JupiterVersion
        {
            get { return _jupiterVersion; }
            set { _jupiterVersion = value; }
        }

        /// <summary>
        /// XmlElement on a list tells XmlSerializer to write each item as its own repeated element
        /// with this name, with no wrapping element around them.
        /// </summary>
        [XmlElement("jupiterPowerCompatabilityList")]
        public List<JupiterPowerCompatibilityItem> JupiterPowerCompatability
        {
            get { return _jupiterPowerCompatability; }
            set { _jupiterPowerCompatability = value; }
        }

    }
}
