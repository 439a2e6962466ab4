/*
 * Root object of an XML upgrade description, mapped to the upgradeData element by XmlSerializer.
 * It carries the upgrade content and software type, one optional upgrade script per device family,
 * and an optional format version. Deserialization fills only the properties whose elements appear
 * in the input, and the rest keep their defaults.
 */
using System.Xml.Serialization;

namespace SelvaVio.Upgrade.Data
{
    [XmlRoot("upgradeData")]
    public class UpgradeXmlData
    {
        #region Constructor

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object before it
        /// fills the properties.
        /// </summary>
        public UpgradeXmlData()
        {
        }

        #endregion

        #region Fields

        private UpgradeRawData _upgradeData;
        private SoftwareType _softwareType;

        /// <summary>
        /// Each script field starts null and is set only when its element is present, so code
        /// reading a given device's script has to check for null first.
        /// </summary>
        private PortiaUpgradeScript _portiaUpgradeScript;
        private VenusUpgradeScript _venusUpgradeScript;
        private MercuryUpgradeScript _mercuryUpgradeScript;
        private JupiterUpgradeScript _jupiterUpgradeScript;
        private JupiterPowerUpgradeScript _jupiterPowerUpgradeScript;
        private GeminiUpgradeScript _geminiUpgradeScript;

        private uint? _sufVersion;
        #endregion

        #region Properties

        /// <summary>
        /// The strings in these XmlElement attributes, not the property names, decide which element
        /// names the XML must use.
        /// </summary>
        [XmlElement("upgradeContent")]
        public UpgradeRawData UpgradeData
        {
            set { _upgradeData = value; }
            get { return _upgradeData; }
        }

        [XmlElement("softwareType")]
        public SoftwareType SoftwareType
        {
            set { _softwareType = value; }
            get { return _softwareType; }
        }

        [XmlElement("portiaUpgradeScript")]
        public PortiaUpgradeScript PortiaUpgradeScript
        {
            get { return _portiaUpgradeScript; }
            set { _portiaUpgradeScript = value; }
        }

        [XmlElement("venusUpgradeScript")]
        public VenusUpgradeScript VenusUpgradeScript
        {
            get { return _venusUpgradeScript; }
            set { _venusUpgradeScript = value; }
        }

        [XmlElement("mercuryUpgradeScript")]
        public MercuryUpgradeScript MercuryUpgradeScript
        {
            get { return _mercuryUpgradeScript; }
            set { _mercuryUpgradeScript = value; }
        }

        [XmlElement("jupiterUpgradeScript")]
        public JupiterUpgradeScript JupiterUpgradeScript
        {
            get { return _jupiterUpgradeScript; }
            set { _jupiterUpgradeScript = value; }
        }

        [XmlElement("jupiterPowerUpgradeScript")]
        public JupiterPowerUpgradeScript JupiterPowerUpgradeScript
        {
            get { return _jupiterPowerUpgradeScript; }
            set { _jupiterPowerUpgradeScript = value; }
        }

        [XmlElement("geminiUpgradeScript")]
        public GeminiUpgradeScript GeminiUpgradeScript
        {
            get { return _geminiUpgradeScript; }
            set { _geminiUpgradeScript = value; }
        }

        /// <summary>
        /// Version of the .suf format; null when the file has no sufVersion element.
        /// </summary>
        [XmlElement("sufVersion")]
        public uint? SufVersion
        {
            get { return _sufVersion; }
            set { _sufVersion = value; }
        }

        #endregion
    }
}
