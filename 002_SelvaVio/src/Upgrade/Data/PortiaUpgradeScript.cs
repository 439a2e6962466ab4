/*
 * XML-serializable pair of a Portia version and the list of Portia compatibility items tied to it.
 */
using System.Collections.Generic;

using SelvaVio.Upgrade.DeviceVersions.Info;
using System.Xml.Serialization;
using SelvaVio.Upgrade.DeviceVersions.Compatibility;

namespace SelvaVio.Upgrade.Data
{
    public class PortiaUpgradeScript
    {
        #region Fields

        private PortiaVersionInfo m_PortiaVersion;
        private List<PortiaCompatibilityItem> m_PortiaCompatabilityList;

        #endregion

        #region Properties

        [XmlElement("portiaVersion")]
        public PortiaVersionInfo PortiaVersion
        {
            get { return m_PortiaVersion; }
            set { m_PortiaVersion = value; }
        }

        /// <summary>
        /// Each list item appears as its own repeated compatiblePortiaVersions element with no
        /// wrapper. Both fields start null until they are set or deserialized.
        /// </summary>
        [XmlElement("compatiblePortiaVersions")]
        public List<PortiaCompatibilityItem> PortiaCompatabilityList
        {
            get { return m_PortiaCompatabilityList; }
            set { m_PortiaCompatabilityList = value; }
        }

        #endregion
    }
}
