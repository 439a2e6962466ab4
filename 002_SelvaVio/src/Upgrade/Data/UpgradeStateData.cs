/*
 * Gives XmlSerializer the shape of saved upgrade state under the upgradeState root. It holds the
 * current state, the bytes done and the saved parameter pairs, then for each device family the
 * compatibility item in use and the version info from before the upgrade. Portia also stores a
 * previous address, Venus adds an Ise version, Jupiter has a separate power item and version, and
 * Gemini sits outside the regions but serializes the same way. There is no constructor or default,
 * so every reference and nullable member stays null until assigned or read from XML.
 */
using SelvaVio.Upgrade.DeviceVersions.Compatibility;
using SelvaVio.Upgrade.DeviceVersions.Info;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SelvaVio.Upgrade.Data
{
    /// <summary>
    /// Class to hold the upgrade state
    /// </summary>
    [XmlRoot("upgradeState")]
    public class UpgradeStateData
    {
        #region UpgradeState Members

        private UpgradeState _upgradeState;
        [XmlElement("state")]
        public UpgradeState UpgradeState
        {
            get { return (this._upgradeState); }
            set { _upgradeState = value; }
        }

        /// <summary>
        /// Null means no byte count is held, which is different from zero bytes done.
        /// </summary>
        private int? _upgradeBytesCompleted;
        [XmlElement("bytesCompleted")]
        public Nullable<int> UpgradeBytesCompleted
        {
            get { return (this._upgradeBytesCompleted); }
            set { _upgradeBytesCompleted = value; }
        }

        private List<ParamaeterPair> _savedParameters;
        /// <summary>
        /// Each pair is written as its own savedParameters element with no wrapper, and a null list
        /// writes none of them.
        /// </summary>
        [XmlElement("savedParameters")]
        public List<ParamaeterPair> SavedParameters
        {
            get { return (this._savedParameters); }
            set { _savedParameters = value; }
        }

        #endregion

        #region Portia Version Members

        private PortiaCompatibilityItem _portiaCompatibiltyItem;
        [XmlElement("portiaCompatibilityItem")]
        public PortiaCompatibilityItem PortiaCompatibiltyItem
        {
            get { return (this._portiaCompatibiltyItem); }
            set { this._portiaCompatibiltyItem = value; }
        }

        private PortiaVersionInfo _originalPortiaVersion;
        [XmlElement("originalPortiaVersion")]
        public PortiaVersionInfo OriginalPortiaVersion
        {
            get { return (this._originalPortiaVersion); }
            set { _originalPortiaVersion = value; }
        }

        /// <summary>
        /// uint? lets an absent address be told apart from address zero.
        /// </summary>
        private uint? _previousPortiaAddress;
        /// <summary>
        /// Only this attribute's name reaches the XML, so editing it makes already saved state
        /// files lose this value on load.
        /// </summary>
        [XmlElement("perviosPortiaAddress")]
        public uint? PreviousPortiaAddress
        {
            get { return this._previousPortiaAddress; }
            set { this._previousPortiaAddress = value; }
        }

        #endregion

        #region Venus Version Members

        private VenusCompatibilityItem _venusCompatibiltyItem;
        [XmlElement("venusCompatibilityItem")]
        public VenusCompatibilityItem VenusCompatibiltyItem
        {
            get { return (this._venusCompatibiltyItem); }
            set { this._venusCompatibiltyItem = value; }
        }

        private VenusVersionInfo _originalVenusVersion;
        [XmlElement("originalVenusVersion")]
        public VenusVersionInfo OriginalVenusVersion
        {
            get { return (this._originalVenusVersion); }
            set { _originalVenusVersion = value; }
        }

        private IseVersionInfo _originalIseVersion;
        [XmlElement("originalIseVersion")]
        public IseVersionInfo OriginalIseVersion
        {
            get { return (this._originalIseVersion); }
            set { _originalIseVersion = value; }
        }

        #endregion

        #region Jupiter Version Members

        private JupiterCompatibilityItem _jupiterCompatibiltyItem;
        [XmlElement("jupiterCompatibilityItem")]
        public JupiterCompatibilityItem JupiterCompatibiltyItem
        {
            get { return (this._jupiterCompatibiltyItem); }
            set { this._jupiterCompatibiltyItem = value; }
        }

        private JupiterVersionInfo _originalJupiterVersion;
        [XmlElement("originalJupiterVersion")]
        public JupiterVersionInfo OriginalJupiterVersion
        {
            get { return (this._originalJupiterVersion); }
            set { _originalJupiterVersion = value; }
        }

        /// <summary>
        /// The Jupiter power compatibility item and version are stored apart from the Jupiter ones,
        /// so each can be set or left null on its own.
        /// </summary>
        private JupiterPowerCompatibilityItem _jupiterPowerCompatibiltyItem;
        [XmlElement("jupiterPowerCompatibilityItem")]
        public JupiterPowerCompatibilityItem JupiterPowerCompatibiltyItem
        {
            get { return (this._jupiterPowerCompatibiltyItem); }
            set { this._jupiterPowerCompatibiltyItem = value; }
        }

        private JupiterPowerVersionInfo _originalJupiterPowerVersion;
        [XmlElement("originalJupiterPowerVersion")]
        public JupiterPowerVersionInfo OriginalJupiterPowerVersion
        {
            get { return (this._originalJupiterPowerVersion); }
            set { _originalJupiterPowerVersion = value; }
        }

        #endregion

        /// <summary>
        /// As with the other items, a Gemini item or version left null is simply not written.
        /// </summary>
        private GeminiCompatibilityItem _geminiCompatibiltyItem;
        [XmlElement("geminiCompatibilityItem")]
        public GeminiCompatibilityItem GeminiCompatibiltyItem
        {
            get { return (this._geminiCompatibiltyItem); }
            set { this._geminiCompatibiltyItem = value; }
        }

        private GeminiVersionInfo _originalGeminiVersion;
        [XmlElement("originalGeminiVersion")]
        public GeminiVersionInfo OriginalGeminiVersion
        {
            get { return (this._originalGeminiVersion); }
            set { _originalGeminiVersion = value; }
        }
    }
}
