/*
 * XML-serializable pair of a Venus version and a list of compatibility items of type
 * IseCompatibilityItem.
 */
using System.Collections.Generic;
using SelvaVio.Upgrade.DeviceVersions.Info;
using System.Xml.Serialization;
using SelvaVio.Upgrade.DeviceVersions.Compatibility;

namespace SelvaVio.Upgrade.Data
{
    public class VenusUpgradeScript
    {
        #region Fields

        private List<IseCompatibilityItem> _iseCompatability;
        private VenusVersionInfo _venusVersion;

        #endregion

        #region Properties

        /// <summary>
        /// Items are read and written as repeated iseCompatabilityList elements with no wrapper
        /// element. The field stays null until it is set.
        /// </summary>
        [XmlElement("iseCompatabilityList")]
        public List<IseCompatibilityItem> IseCompatability
        {
            get { return _iseCompatability; }
            set { _iseCompatability = value; }
        }

        [XmlElement("venusVersion")]
        public VenusVersionInfo VenusVersion
        {
            get { return _venusVersion; }
            set { _venusVersion = value; }
        }

        #endregion
    }
}
