/*
 * XML-mapped compatibility entry on top of DeviceCompatbilityItem. It holds the Jupiter versions
 * it applies to, the parameter numbers to restore, the parameter pairs to set, and an optional
 * country flag. Each list uses XmlElement, so its items appear as repeated elements with no
 * wrapper.
 */
using System.Collections.Generic;
using SelvaVio.Upgrade.DeviceVersions.Base;
using System.Xml.Serialization;
using SelvaVio.Upgrade.DeviceVersions.Info;
using SelvaVio.Upgrade.Data;

namespace SelvaVio.Upgrade.DeviceVersions.Compatibility 
{
    public class JupiterCompatibilityItem : DeviceCompatbilityItem
    {
        private List<JupiterVersionInfo> _jupiterVersions;
        /// <summary>
        /// Holds plain integers; each one becomes its own restoreParams element.
        /// </summary>
        private List<int> _restoreParams;
        private List<ParamaeterPair> _paramatersToSet;
        private bool? _setCountry;

        [XmlElement("jupiterVersionList")]
        public List<JupiterVersionInfo> JupiterVersions
        {
            get { return _jupiterVersions; }
            set { _jupiterVersions = value; }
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

        /// <summary>
        /// Nullable, so a missing element leaves null, which stays separate from an explicit false.
        /// </summary>
        [XmlElement("setCountry")]
        public bool? SetCountry
        {
            get { return _setCountry; }
            set { _setCountry = value; }
        }
    }
}
