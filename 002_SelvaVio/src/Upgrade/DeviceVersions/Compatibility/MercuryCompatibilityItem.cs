/*
 * XML-serializable compatibility entry for Mercury devices. It extends DeviceCompatbilityItem with
 * a list of Mercury versions, a list of integer restoreParams, a list of parameter pairs to set,
 * and an optional setCountry flag.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SelvaVio.Upgrade.DeviceVersions.Base;
using SelvaVio.Upgrade.DeviceVersions.Info;
using SelvaVio.Upgrade.Data;

namespace SelvaVio.Upgrade.DeviceVersions.Compatibility
{
    public class MercuryCompatibilityItem : DeviceCompatbilityItem
    {
        #region Fields

        private List<MercuryVersionInfo> _mercuryVersions;
        private List<int> _restoreParams;
        private List<ParamaeterPair> _paramatersToSet;
        /// <summary>
        /// Nullable, so a missing setCountry element, which leaves it null, can be told apart from
        /// an explicit false.
        /// </summary>
        private bool? _setCountry;

        #endregion

        #region Properties

        /// <summary>
        /// All three lists use unwrapped repeated elements named as in their attributes, and they
        /// stay null until set.
        /// </summary>
        [XmlElement("mercuryVersionList")]
        public List<MercuryVersionInfo> MercuryVersions
        {
            get { return _mercuryVersions; }
            set { _mercuryVersions = value; }
        }

        [XmlElement("restoreParams")]
        public List<int> RestoreParams
        {
            get { return _restoreParams; }
            set { _restoreParams = value; }
        }

        [XmlElement("paramatersToSet")]
        public List<ParamaeterPair> ParamatersToSet
        {
            get { return _paramatersToSet; }
            set { _paramatersToSet = value; }
        }

        [XmlElement("setCountry")]
        public bool? SetCountry
        {
            get { return _setCountry; }
            set { _setCountry = value; }
        }

        #endregion
    }
}
