/*
 * Maps a Mercury upgrade script for XmlSerializer: one Mercury version element plus a list of
 * compatibility items, with no logic beyond get/set.
 */
using SelvaVio.Upgrade.DeviceVersions.Compatibility;
using SelvaVio.Upgrade.DeviceVersions.Info;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SelvaVio.Upgrade.Data
{
    /// <summary>
    /// Class definition for the mercury upgrade script
    /// </summary>
    public class MercuryUpgradeScript
    {
        private MercuryVersionInfo _mercuryVersion;
        [XmlElement("mercuryVersion")]
        public MercuryVersionInfo MercuryVersion
        {
            get { return _mercuryVersion; }
            set { _mercuryVersion = value; }
        }

        private List<MercuryCompatibilityItem> _mercuryCompatability;
        /// <summary>
        /// XmlElement on a List makes each item its own repeated mercuryCompatabilityList element,
        /// with no wrapping element around them.
        /// </summary>
        [XmlElement("mercuryCompatabilityList")]
        public List<MercuryCompatibilityItem> MercuryCompatability
        {
            get { return _mercuryCompatability; }
            set { _mercuryCompatability = value; }
        }

    }
}
