/*
 * Adds three XML-mapped lists to the base compatibility item: Gemini versions, parameter numbers
 * to restore and parameter pairs to set.
 */
using System.Collections.Generic;

using SelvaVio.Upgrade.DeviceVersions.Base;
using System.Xml.Serialization;
using SelvaVio.Upgrade.DeviceVersions.Info;
using SelvaVio.Upgrade.Data;

namespace SelvaVio.Upgrade.DeviceVersions.Compatibility
{
    public class GeminiCompatibilityItem : DeviceCompatbilityItem
    {
        /// <summary>
        /// No initializer, so each list stays null until a setter, such as the XmlSerializer's,
        /// assigns it.
        /// </summary>
        private List<GeminiVersionInfo> _geminiVersions;
        private List<int> _restoreParams;
        private List<ParamaeterPair> _paramatersToSet;

        /// <summary>
        /// XmlElement on a list writes each item as a repeated element with this name, with no
        /// wrapper element.
        /// </summary>
        [XmlElement("geminiVersionList")]
        public List<GeminiVersionInfo> GeminiVersions
        {
            get { return _geminiVersions; }
            set { _geminiVersions = value; }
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
    }
}
