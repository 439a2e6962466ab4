/*
 * XML-serializable compatibility entry for Portia devices. It extends DeviceCompatbilityItem with
 * lists of compatible Portia versions and integer restoreParams, plus two separate lists of
 * parameter pairs: one under paramatersToSetBeforeUpgrade and one under paramatersToSet.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SelvaVio.Upgrade.DeviceVersions.Base;
using SelvaVio.Upgrade.DeviceVersions.Info;
using SelvaVio.Upgrade.Data;

namespace SelvaVio.Upgrade.DeviceVersions.Compatibility
{
    public class PortiaCompatibilityItem : DeviceCompatbilityItem
    {
        #region Fields

        /// <summary>
        /// All four lists are explicitly null until a setter or XmlSerializer assigns them, so
        /// readers must check for null before iterating.
        /// </summary>
        private List<CompatiblePortiaVersion> _portiaVersions = null;
        private List<int> _restoreParams = null;
        private List<ParamaeterPair> _paramatersToSetBeforeUpgrade = null;
        private List<ParamaeterPair> _paramatersToSet = null;

        #endregion

        #region Properties

        [XmlElement("portiaVersions")]
        public List<CompatiblePortiaVersion> PortiaVersions
        {
            get { return _portiaVersions; }
            set { _portiaVersions = value; }
        }

        [XmlElement("restoreParams")]
        public List<int> RestoreParams
        {
            get { return _restoreParams; }
            set { _restoreParams = value; }
        }

        /// <summary>
        /// The two parameter lists have distinct element names, so an item in one never lands in
        /// the other during deserialization.
        /// </summary>
        [XmlElement("paramatersToSetBeforeUpgrade")]
        public List<ParamaeterPair> ParamatersToSetBeforeUpgrade
        {
            get { return _paramatersToSetBeforeUpgrade; }
            set { _paramatersToSetBeforeUpgrade = value; }
        }

        [XmlElement("paramatersToSet")]
        public List<ParamaeterPair> ParamatersToSet
        {
            get { return _paramatersToSet; }
            set { _paramatersToSet = value; }
        }

        #endregion
    }
}
