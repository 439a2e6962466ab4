using SelvaVio.Upgrade.DeviceVersions.Base;
using SelvaVio.Upgrade.DeviceVersions.Info;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace SelvaVio.Upgrade.DeviceVersions.Compatibility
{
    /// <summary>
    /// Class definition to describe a compatible Jupiter power version
    /// </summary>
    public class JupiterPowerCompatibilityItem : DeviceCompatbilityItem
    {
        /// <summary>
        /// Each version is written as a repeated "jupiterPowerVersionList" element; the element
        /// name is part of the saved script format.
        /// </summary>
        private List<JupiterPowerVersionInfo> _jupiterPowerVersions;
        /// <summary>
        /// Gets/Sets the list of Jupiter power version info objects contained in the item
        /// </summary>
        [XmlElement("jupiterPowerVersionList")]
        public List<JupiterPowerVersionInfo> JupiterPowerVersions
        {
            get { return _jupiterPowerVersions; }
            set { _jupiterPowerVersions = value; }
        }

        /// <summary>
        /// Nests Jupiter compatibility items under a power version, so one power entry can list
        /// several Jupiter entries it works with.
        /// </summary>
        private List<JupiterCompatibilityItem> _jupiterCompatability;
        [XmlElement("jupiterCompatabilityList")]
        public List<JupiterCompatibilityItem> JupiterCompatability
        {
            get { return _jupiterCompatability; }
            set { _jupiterCompatability = value; }
        }

    }

    /// <summary>
    /// Class definition to describe a compatible Portia version
    /// </summary>
    public class CompatiblePortiaVersion
    {
        private PortiaVersionInfo _portiaVersion;
        /// <summary>
        /// Plain bool, not nullable, so a missing element reads as false and remote upgrade stays
        /// off unless the script sets it.
        /// </summary>
        private bool _allowRemoteUpgrade;

        /// <summary>
        /// Gets/Sets the Portia version that is compatible with a list of Venus/Jupiter versions 
        /// </summary>
        [XmlElement("portiaVersion")]
        public PortiaVersionInfo PortiaVersion
        {
            get { return _portiaVersion; }
            set { _portiaVersion = value; }
        }

        /// <summary>
        /// Gets/Sets whether or not the Portia version can be remotely upgraded
        /// </summary>
        [XmlElement("allowRemoteUpgrade")]
        public bool AllowRemoteUpgrade
        {
            get { return _allowRemoteUpgrade; }
            set { _allowRemoteUpgrade = value; }
        }
    }
}
