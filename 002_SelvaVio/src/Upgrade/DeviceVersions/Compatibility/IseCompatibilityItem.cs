using SelvaVio.Upgrade.DeviceVersions.Base;
using SelvaVio.Upgrade.DeviceVersions.Info;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace SelvaVio.Upgrade.DeviceVersions.Compatibility
{
    /// <summary>
    /// Class definition to describe a compatible ISE version
    /// </summary>
    public class IseCompatibilityItem : DeviceCompatbilityItem
    {
        private List<IseVersionInfo> _iseVersions;
        /// <summary>
        /// Gets/Sets the list of ISE version info objects contained in the item
        /// </summary>
        [XmlElement("iseVersionList")]
        public List<IseVersionInfo> IseVersions
        {
            get { return _iseVersions; }
            set { _iseVersions = value; }
        }

        private List<VenusCompatibilityItem> _venusCompatability;
        /// <summary>
        /// Gets/Sets the Venus items that are compatible with these ISE versions
        /// </summary>
        [XmlElement("venusCompatabilityList")]
        public List<VenusCompatibilityItem> VenusCompatabilityList
        {
            get { return _venusCompatability; }
            set { _venusCompatability = value; }
        }
    }
}
