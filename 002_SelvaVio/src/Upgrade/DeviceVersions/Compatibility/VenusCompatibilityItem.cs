using SelvaVio.Upgrade.DeviceVersions.Base;
using SelvaVio.Upgrade.DeviceVersions.Info;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace SelvaVio.Upgrade.DeviceVersions.Compatibility
{
    /// <summary>
    /// Class definition to describe a compatible Venus version
    /// </summary>
    public class VenusCompatibilityItem : DeviceCompatbilityItem
    {
        /// <summary>
        /// Serialized as repeated "venusVersionList" elements with no parent element; an absent
        /// element leaves the list null, not empty.
        /// </summary>
        private List<SelvaVio.Upgrade.DeviceVersions.Info.VenusVersionInfo> _venusVersions;
        /// <summary>
        /// Each entry becomes a separate "restoreParams" element; order in the XML is kept in the
        /// list.
        /// </summary>
        private List<int> _restoreParams;
        private List<SelvaVio.Upgrade.Data.ParamaeterPair> _paramatersToSet;
        /// <summary>
        /// Null means the script did not say, which differs from an explicit false; the setter
        /// keeps null, so the element can be left out.
        /// </summary>
        private bool? _setCountry = null;

        /// <summary>
        /// Gets/Sets the list of venus version info objects contained in the item
        /// </summary>
        [XmlElement("venusVersionList")]
        public List<VenusVersionInfo> VenusVersions
        {
            get { return _venusVersions; }
            set { _venusVersions = value; }
        }

        /// <summary>
        /// Gets/Sets the list of paraters to restore
        /// </summary>
        [XmlElement("restoreParams")]
        public List<int> RestoreParams
        {
            get
            {
                return (this._restoreParams);
            }
            set
            {
                this._restoreParams = value;
            }
        }

        /// <summary>
        /// Gets/Sets the list of parmaters that have to be set after upgrade
        /// </summary>
        [XmlElement("paramatersToSet")]
        public List<SelvaVio.Upgrade.Data.ParamaeterPair> ParamatersToSet
        {
            get
            {
                return (this._paramatersToSet);
            }
            set
            {
                this._paramatersToSet = value;
            }
        }

        /// <summary>
        /// Gets/Sets whether or not to set the country during upgrade
        /// </summary>
        [XmlElement("setCountry")]
        public bool? SetCountry
        {
            get
            {
                return (this._setCountry);
            }
            set
            {
                _setCountry = value;
            }
        }
    }
}
