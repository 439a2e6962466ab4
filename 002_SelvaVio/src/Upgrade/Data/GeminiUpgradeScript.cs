/*
 * An XML-serializable holder that pairs one Gemini version with a list of compatibility items. The
 * public parameterless constructor lets XmlSerializer create the object, and both members stay
 * null until they are set or deserialized.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SelvaVio.Upgrade.DeviceVersions.Compatibility;
using SelvaVio.Upgrade.DeviceVersions.Info;

namespace SelvaVio.Upgrade.Data
{
    public class GeminiUpgradeScript
    {
        private GeminiVersionInfo _geminiVersion;
        [XmlElementAttribute("geminiVersion")]
        public GeminiVersionInfo GeminiVersion
        {
            get
            {
                return _geminiVersion;
            }
            set
            {
                _geminiVersion = value;
            }
        }

        private List<GeminiCompatibilityItem> _geminiCompatability;
        /// <summary>
        /// On a list, XmlElement makes each item its own geminiCompatabilityList element with no
        /// wrapping element, so the XML must use that exact spelling.
        /// </summary>
        [XmlElementAttribute("geminiCompatabilityList")]
        public List<GeminiCompatibilityItem> GeminiCompatability
        {
            get
            {
                return _geminiCompatability;
            }
            set
            {
                _geminiCompatability = value;
            }
        }

        public GeminiUpgradeScript()
        {

        }
    }
}
