/*
 * Runs firmware upgrades of connected devices from an XML upgrade description (.suf) on a worker
 * thread that is created paused. Callers set the devices, the notifier, the upgrade file name or
 * bytes and the state directory, then unpause through Action_SetUpgradeStatus. UpgradeThreadFunc
 * calls HandleUpgrade, which reads the .suf and picks a per-device state machine by software type.
 * Each stage calls a device method that updates a shared UpgradeStateData, which is saved as XML
 * after every stage, so a later run for the same device and target version resumes at the saved
 * stage. Helpers also load raw binary or hex-text images and read a device's program back into a
 * checksummed file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;
using System.Threading;
using SelvaVio.Upgrade.Base;
using SelvaVio.Upgrade.Data;
using SelvaVio.Upgrade.DeviceVersions.Base;
using SelvaVio.Upgrade.DeviceVersions.Info;
using SelvaVio.Devices;
using BellaZa.Common;


namespace SelvaVio.Upgrade
{
    /// <summary>
    /// Holds one upgrade job at a time: the target devices, the upgrade source and the state of the
    /// device currently being upgraded all live in instance fields, and the background thread reads
    /// them when it runs.
    /// </summary>
    public class FirmwareUpgrader
    {
        #region Constants

        #region Progress Constants

        private const float PROGRESS_MIN = 0;
        private const float PROGRESS_MAX = 100;

        #endregion

        #endregion

        #region Variables

        #region Control Variables

        /// <summary>
        /// Positional device array: HandleUpgrade casts index 0 to SEPortia and, depending on the
        /// software type, index 1 or every later index to the device being upgraded, so the order
        /// of entries matters.
        /// </summary>
        private SelvaVio.Devices.ObneViaDevice[] _commDevicesToUpgrade;
        public ObneViaDevice[] CommDevices
        {
            // The lock only guards swapping the array reference; the thread takes one snapshot of
            // it per run, and changes to the elements of the same array are not covered.
            get { lock (_commDeviceToUpgradeSyncObject) { return _commDevicesToUpgrade; } }
            set { lock (_commDeviceToUpgradeSyncObject) { _commDevicesToUpgrade = value; } }
        }

        /// <summary>
        /// Worker created paused in the constructor; it is the only place UpgradeThreadFunc runs,
        /// and it is set to null again by StopThreadControl.
        /// </summary>
        private BellaZa.Common.SEThread _thUpgrade = null;

        private object _commDeviceToUpgradeSyncObject = new object();

        private object _upgradeNotifierSyncObject = new object();
        /// <summary>
        /// Must be set before the thread is unpaused, because UpgradeThreadFunc and every
        /// Action_ReportStatus overload call it without a null check, and HandleUpgrade hands the
        /// same notifier on to each device.
        /// </summary>
        private ISEUpgradeNotifiable _upgradeNotifier = null;
        public ISEUpgradeNotifiable UpgradeNotifier
        {
            get { lock (_upgradeNotifierSyncObject) { return _upgradeNotifier; } }
            set { lock (_upgradeNotifierSyncObject) { _upgradeNotifier = value; } }
        }

        /// <summary>
        /// Stage record of the device being upgraded. Each Upgrade*Software method replaces it from
        /// the state file or with a fresh record, the device methods change its UpgradeState, and
        /// the loop re-reads it after each stage to choose the next one.
        /// </summary>
        private UpgradeStateData _stateData = null;

        /// <summary>
        /// When this is non-empty it takes precedence over UpgradeFileData, both in HandleUpgrade
        /// and in ReadUpgradeStateData.
        /// </summary>
        private string _fileName = "";
        /// <summary>
        /// This property holds the filename of the upgrade file
        /// </summary>
        public string UpgradeFileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        /// <summary>
        /// In-memory .suf content used only when UpgradeFileName is null or empty; an empty array
        /// counts as no data.
        /// </summary>
        private byte[] _fileData = null;
        /// <summary>
        /// This property holds the file data of the upgrade file
        /// </summary>
        public byte[] UpgradeFileData
        {
            get { return _fileData; }
            set { _fileData = value; }
        }

        /// <summary>
        /// Folder for the .usd stage files. When it is null, nothing is written and every read
        /// returns null, so each upgrade starts again from VerifyCompliance.
        /// </summary>
        private string _upgradeFilesDirectory = null;
        public string UpgradeFilesDirectory
        {
            get { return _upgradeFilesDirectory; }
            set { _upgradeFilesDirectory = value; }
        }

        #endregion

        #endregion

        #region Ctor

        /// <summary>
        /// Only builds the paused worker; no upgrade starts until Action_SetUpgradeStatus(true) is
        /// called.
        /// </summary>
        public FirmwareUpgrader()
        {
            StartThreadControl();
        }

        #endregion

        #region Private Methods

        #region Upgrade File Methods

        /// <summary>
        /// Reads a binary image laid out as payload bytes followed by a 4-byte little-endian
        /// checksum. The checksum is the 32-bit wrapping sum of the payload read as 16-bit
        /// little-endian words. For example, bytes 01 02 03 04 give 0x0201 + 0x0403 = 0x0604.
        /// ReadProgram(string, SEPortia) writes files in this same layout.
        /// </summary>
        private UpgradeRawData LoadBinaryFile(string fileName)
        {
            UpgradeRawData upgradeRawData = new UpgradeRawData();

            FileStream fs = File.Open(fileName, FileMode.Open, FileAccess.Read);
            BinaryReader binReader = new BinaryReader(fs);

            // The last 4 bytes are the checksum, so a file shorter than 4 bytes is rejected. A
            // file of exactly 4 bytes yields an empty payload, whose computed checksum is 0.
            int dataLenght = (int)fs.Length - 4;
            if (dataLenght < 0)
            {
                fs.Close();
                throw new Exception("Upgrade file size is too small");
            }
            // Reads everything except the trailing checksum, so the stream is positioned on the
            // checksum for the following ReadUInt32.
            upgradeRawData.Data = binReader.ReadBytes(dataLenght);

            uint checksum = binReader.ReadUInt32();
            binReader.Close();
            binReader = null;
            fs.Dispose();
            fs.Close();
            fs = null;

            uint calculatedChecksum = 0;
            for (int i = 0; i < upgradeRawData.Data.Length; i += 2)
            {
                // Byte i is the low half and byte i+1 the high half of each word; the uint sum
                // wraps modulo 2^32, matching the stored 32-bit value.
                calculatedChecksum += ((uint)upgradeRawData.Data[i]) | ((uint)upgradeRawData.Data[i + 1] << 8);
            }

            // The stored and computed sums must match exactly; on success the computed value is
            // returned alongside the data for later use.
            if (checksum != calculatedChecksum) throw new Exception("Upgrade file checksum is incorrect");
            upgradeRawData.DataChecksum = calculatedChecksum;
            return upgradeRawData;
        }

        /// <summary>
        /// Reads a text image holding one hexadecimal byte per line, such as "3F", in two passes:
        /// the first pass only counts and validates lines so the array can be sized exactly, and
        /// the second pass fills the array.
        /// </summary>
        private UpgradeRawData LoadTextualFile(string fileName)
        {
            UpgradeRawData upgradeRawData = new UpgradeRawData();

            // Lazy reading of the file to determine its size
            Int32 count = 0;
            String linevalue;
            StreamReader sr = new StreamReader(fileName);
            try
            {
                while ((linevalue = sr.ReadLine()) != null)
                {
                    // The parsed value is discarded; the call only makes a bad line throw here,
                    // before any array is allocated. Values above FF or non-hex text fail.
                    Convert.ToByte(linevalue, 16);
                    count++;
                }
            }
            catch (Exception)
            {
                sr.Close();
                // Any parse failure is reported with the same checksum message that the binary
                // loader uses, so callers see one error text for a corrupt file of either format.
                throw new Exception("Upgrade file checksum is incorrect");
            }
            sr.Close();
            sr.Dispose();
            sr = null;

            // The file is opened again because the first reader has reached the end; the second
            // pass relies on the file having the same line count as in the first pass.
            sr = new StreamReader(fileName);
            upgradeRawData.Data = new byte[count];
            count = 0;
            try
            {
                while ((linevalue = sr.ReadLine()) != null)
                {
                    upgradeRawData.Data[count++] = Convert.ToByte(linevalue, 16);
                }
            }
            catch (Exception)
            {
                sr.Close();
                sr.Dispose();
                sr = null;
                throw new Exception("Upgrade file checksum is incorrect");
            }

            if (sr != null)
            {
                sr.Close();
                sr.Dispose();
                sr = null;
            }

            upgradeRawData.DataChecksum = null; // No checksum available in textual format
            return upgradeRawData;
        }

        /// <summary>
        /// Dispatches on the file format. For an UpgradeFileType value other than BINARY or
        /// TEXTUAL, the freshly constructed empty UpgradeRawData is returned unchanged.
        /// </summary>
        public UpgradeRawData ReadUpgradeFile(string fileName, UpgradeFileType upgradeType)
        {
            UpgradeRawData upgradeRawData = new UpgradeRawData();

            switch (upgradeType)
            {
                case UpgradeFileType.BINARY:
                    upgradeRawData = LoadBinaryFile(fileName);
                    break;
                case UpgradeFileType.TEXTUAL:
                    upgradeRawData = LoadTextualFile(fileName);
                    break;
            }

            return upgradeRawData;
        }

        /// <summary>
        /// Serializes the upgrade description as XML; StreamWriter creates the file or overwrites
        /// an existing one.
        /// </summary>
        public void WriteSufFile(UpgradeXmlData upgradeXml, string fileName)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(UpgradeXmlData));
            TextWriter txtWriter = new StreamWriter(fileName);
            xmlSerializer.Serialize(txtWriter, upgradeXml);
            txtWriter.Close();
            txtWriter.Dispose();
            txtWriter = null;
        }

        /// <summary>
        /// Opens the file read-only and hands the stream to the shared deserializer below.
        /// </summary>
        public UpgradeXmlData ReadSufFile(string fileName)
        {
            FileStream fs = File.Open(fileName, FileMode.Open, FileAccess.Read);
            UpgradeXmlData data = ReadSufFile(fs);
            fs.Close();
            fs.Dispose();
            fs = null;
            return data;
        }

        /// <summary>
        /// Wraps the bytes in a MemoryStream so in-memory .suf data goes through the same
        /// deserializer as a file.
        /// </summary>
        public UpgradeXmlData ReadSufFile(byte[] fileData)
        {
            MemoryStream fs = new MemoryStream(fileData);
            UpgradeXmlData data = ReadSufFile(fs);
            fs.Close();
            fs.Dispose();
            fs = null;
            return data;
        }

        /// <summary>
        /// XmlSerializer throws InvalidOperationException for XML it cannot map to UpgradeXmlData,
        /// so that error propagates to the caller.
        /// </summary>
        private UpgradeXmlData ReadSufFile(Stream dataStream)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(UpgradeXmlData));
            UpgradeXmlData data = (UpgradeXmlData)xmlSerializer.Deserialize(dataStream);
            xmlSerializer = null;
            return data;
        }

        #endregion

        #region Upgrade Flow Methods

        private void UpgradePortiaSoftware(UpgradeXmlData upgradeXmlData, SEPortia portia)
        {
            // oldVersion is what the device reports now and newVersion is the target taken from
            // the script. Both are passed to later stages, and newVersion also names the state
            // file.
            Action_ReportStatus("Reading version data", 0);
            PortiaVersionInfo newVersion = upgradeXmlData.PortiaUpgradeScript.PortiaVersion;
            SWVersion nfo = portia.DeviceSWVersion;
            // Only major and minor are copied, so comparisons made from this list see just those
            // two fields of the device's version.
            PortiaVersionInfo oldVersion = new PortiaVersionInfo() { MajorVersion = nfo.Major, MinorVersion = nfo.Minor };

            Action_ReportStatus("Reading state from file", 5);
            // The state file is keyed by device ID and target version, so a saved run is resumed
            // only for the same device and the same target. A different target starts fresh.
            _stateData = ReadPortiaUpgradeState(portia.ID, newVersion);
            if (_stateData == null)
            {
                Action_ReportStatus("No state file found - creating a new one", 5);
                _stateData = new UpgradeStateData();
                _stateData.UpgradeState = UpgradeState.VerifyCompliance;
            }

            Action_ReportStatus("Upgrade state machine begins", 10);
            // Each pass runs the stage that the current UpgradeState selects. The device method
            // advances the state, and the result is saved before the next pass. The loop ends only
            // through the return in the Finished stage or through an exception. A stage whose
            // method leaves the state unchanged runs again on the next pass.
            while (true)
            {
                switch (_stateData.UpgradeState)
                {
                    case (UpgradeState.VerifyCompliance):
                        {
                            Action_ReportStatus("Stage 1/6 - Verifying compliance", 15);

                            List<DeviceVersionInfo> deviceVersions = new List<DeviceVersionInfo>(0);
                            deviceVersions.Add(oldVersion);
                            List<DeviceVersionInfo> sufVersions = new List<DeviceVersionInfo>(0);
                            sufVersions.Add(newVersion);
                            List<DeviceCompatbilityItem> compatability = new List<DeviceCompatbilityItem>(0);
                            // Copies the script's compatibility entries into a list of the base
                            // item type that the device method accepts.
                            for (int i = 0, count = upgradeXmlData.PortiaUpgradeScript.PortiaCompatabilityList.Count; i < count; ++i)
                            {
                                compatability.Add(upgradeXmlData.PortiaUpgradeScript.PortiaCompatabilityList[i]);
                            }
                            // The device decides whether the upgrade may go on and records that in
                            // _stateData. The write that follows saves the outcome before the next
                            // stage is chosen.
                            portia.UpgradeState_VerifyCompliance(_stateData, deviceVersions, sufVersions, compatability);

                            WritePortiaUpgradeState(portia.ID, newVersion, _stateData);
                        }
                        break;
                    case (UpgradeState.SaveParamaeters):
                        {
                            Action_ReportStatus("Stage 2/6 - Saving special parameters", 30);

                            List<DeviceVersionInfo> deviceVersions = new List<DeviceVersionInfo>(0);
                            deviceVersions.Add(oldVersion);
                            portia.UpgradeState_SaveParameters(_stateData, deviceVersions, upgradeXmlData.SufVersion);

                            WritePortiaUpgradeState(portia.ID, newVersion, _stateData);
                        }
                        break;
                    case (UpgradeState.UpgradeSoftware):
                        {
                            Action_ReportStatus("Stage 3/6 - Upgrading software", 40);

                            // A failure while writing software still saves whatever state the
                            // device set before it failed, so the next run resumes from that point
                            // rather than from an older stage; the exception is then rethrown to
                            // HandleUpgrade.
                            try
                            {
                                portia.UpgradeState_UpgradeSoftwareStatus(_stateData, upgradeXmlData);
                            }
                            catch (Exception ex)
                            {
                                WritePortiaUpgradeState(portia.ID, newVersion, _stateData);
                                throw ex;
                            }
                            WritePortiaUpgradeState(portia.ID, newVersion, _stateData);
                        }
                        break;
                    case (UpgradeState.VerifyVersionAfterUpgrade):
                        {
                            Action_ReportStatus("Stage 4/6 - Verifying new software", 80);

                            List<DeviceVersionInfo> deviceVersions = new List<DeviceVersionInfo>(0);
                           deviceVersions.Add(oldVersion);
                            deviceVersions.Add(newVersion);
                              // Unlike the other device types, the Portia verify step gets null as
                              // the third argument, because the Portia is itself the device being
                              // upgraded.
                              portia.UpgradeState_VerifyVersionAfterUpgrade(_stateData, deviceVersions, null);

                            WritePortiaUpgradeState(portia.ID, newVersion, _stateData);
                        }
                        break;
                    case (UpgradeState.ConfigureParamaeters):
                        {
                            Action_ReportStatus("Stage 5/6 - Configuring saved parameters", 90);

                            List<DeviceVersionInfo> deviceVersions = new List<DeviceVersionInfo>(0);
                            deviceVersions.Add(oldVersion);
                            deviceVersions.Add(newVersion);
                            portia.UpgradeState_ConfigureParameters(_stateData, deviceVersions);

                            WritePortiaUpgradeState(portia.ID, newVersion, _stateData);
                        }
                        break;
                    case (UpgradeState.Finished):
                        {
                            Action_ReportStatus("Stage 6/6 - Finishing Upgrade", 100);

                            portia.UpgradeState_Finished(_stateData, oldVersion, newVersion);

                            WritePortiaUpgradeState(portia.ID, newVersion, _stateData);

                            // UpgradeState_Finished may move the state away from Finished, for
                            // example back to an earlier stage. In that case the loop continues
                            // with that stage instead of returning.
                            if (_stateData.UpgradeState == UpgradeState.Finished) return;
                        }
                        break;
                }
            }
        }

        private void UpgradeVenusSoftware(UpgradeXmlData upgradeXmlData, SEPortia portia, SEVenus venus)
        {
            // Same six-stage flow as the Portia upgrade, except that device lists also carry the
            // power-stage version, the state file is keyed by venus.Address, and the Portia is
            // passed into the verify step.
            Action_ReportStatus("Reading version data", 0);
            VenusVersionInfo newVersion = upgradeXmlData.VenusUpgradeScript.VenusVersion;
            SWVersion nfo = venus.DeviceSWVersion;
            // CheckSum is read through .Value, so the device must report a checksum; a missing one
            // makes this throw before any stage runs.
            VenusVersionInfo oldVersion = new VenusVersionInfo() { MajorVersion = nfo.Major, MinorVersion = nfo.Minor, BuildVersion= nfo.Build, Checksum= nfo.CheckSum.Value };
            SWVersion nfoPower = venus.DeviceSWVersionPower;
            // The power-stage version is checked against the script's IseCompatability entries
            // during compliance and is also given to the parameter-saving step.
            IseVersionInfo ise = new IseVersionInfo() { MajorVersion = nfoPower.Major, MinorVersion = nfoPower.Minor };


            Action_ReportStatus("Reading state from file", 5);
            // The Venus state file name also includes the target checksum, so two targets with the
            // same major and minor but different checksums keep separate state.
            _stateData = ReadVenusUpgradeState(venus.Address, newVersion);
            if (_stateData == null)
            {
                Action_ReportStatus("No state file found - creating a new one", 5);
                _stateData = new UpgradeStateData();
                _stateData.UpgradeState = UpgradeState.VerifyCompliance;
            }

            Action_ReportStatus("Upgrade state machine begins", 10);
            while (true)
            {
                switch (_stateData.UpgradeState)
                {
                    case (UpgradeState.VerifyCompliance):
                        {
                            Action_ReportStatus("Stage 1/6 - Verifying compliance", 15);

                            List<DeviceVersionInfo> deviceVersions = new List<DeviceVersionInfo>(0);
                            deviceVersions.Add(oldVersion);
                            deviceVersions.Add(ise);
                            List<DeviceVersionInfo> sufVersions = new List<DeviceVersionInfo>(0);
                            sufVersions.Add(newVersion);
                            List<DeviceCompatbilityItem> compatability = new List<DeviceCompatbilityItem>(0);
                            for (int i = 0, count = upgradeXmlData.VenusUpgradeScript.IseCompatability.Count; i < count; ++i)
                            {
                                compatability.Add(upgradeXmlData.VenusUpgradeScript.IseCompatability[i]);
                            }
                            venus.UpgradeState_VerifyCompliance(_stateData, deviceVersions, sufVersions, compatability);

                            WriteVenusUpgradeState(venus.Address, newVersion, _stateData);
                        }
                        break;
                    case (UpgradeState.SaveParamaeters):
                        {
                            Action_ReportStatus("Stage 2/6 - Saving special parameters", 30);

                            List<DeviceVersionInfo> deviceVersions = new List<DeviceVersionInfo>(0);
                            deviceVersions.Add(oldVersion);
                            deviceVersions.Add(ise);
                            venus.UpgradeState_SaveParameters(_stateData, deviceVersions, upgradeXmlData.SufVersion);

                            WriteVenusUpgradeState(venus.Address, newVersion, _stateData);
                        }
                        break;
                    case (UpgradeState.UpgradeSoftware):
                        {
                            Action_ReportStatus("Stage 3/6 - Upgrading software", 40);

                            venus.UpgradeState_UpgradeSoftwareStatus(_stateData, upgradeXmlData);

                            WriteVenusUpgradeState(venus.Address, newVersion, _stateData);
                        }
                        break;
                    case (UpgradeState.VerifyVersionAfterUpgrade):
                        {
                            Action_ReportStatus("Stage 4/6 - Verifying new software", 80);

                            List<DeviceVersionInfo> deviceVersions = new List<DeviceVersionInfo>(0);
                            deviceVersions.Add(oldVersion);
                            deviceVersions.Add(newVersion);
                            // The Portia is passed so the Venus verify step can work through it.
                            venus.UpgradeState_VerifyVersionAfterUpgrade(_stateData, deviceVersions, portia);

                            WriteVenusUpgradeState(venus.Address, newVersion, _stateData);
                        }
                        break;
                    case (UpgradeState.ConfigureParamaeters):
                        {
                            Action_ReportStatus("Stage 5/6 - Configuring saved parameters", 90);

                            List<DeviceVersionInfo> deviceVersions = new List<DeviceVersionInfo>(0);
                            deviceVersions.Add(oldVersion);
                            deviceVersions.Add(newVersion);
                            venus.UpgradeState_ConfigureParameters(_stateData, deviceVersions);

                            WriteVenusUpgradeState(venus.Address, newVersion, _stateData);
                        }
                        break;
                    case (UpgradeState.Finished):
                        {
                            Action_ReportStatus("Stage 6/6 - Finishing Upgrade", 100);

                            venus.UpgradeState_Finished(_stateData, oldVersion, newVersion);

                            WriteVenusUpgradeState(venus.Address, newVersion, _stateData);

                            if (_stateData.UpgradeState == UpgradeState.Finished) return;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// The Jupiter main firmware upgrade pairs the module version with its power-stage version
        /// (powerVersion) during compliance and parameter saving.
        /// </summary>
        private void UpgradeJupiterSoftware(UpgradeXmlData upgradeXmlData, SEPortia portia, SEJupiter jupiter)
        {
            // Follows the same stage pattern as the Venus upgrade, keyed by jupiter.Address with
            // major and minor only, and checks against the script's JupiterPowerCompatability
            // list.
            Action_ReportStatus("Reading version data", 0);

            JupiterVersionInfo newVersion = upgradeXmlData.JupiterUpgradeScript.JupiterVersion;

            SWVersion nfo = jupiter.DeviceSWVersion;
            // As with Venus, CheckSum.Value requires the device to report a checksum.
            JupiterVersionInfo oldVersion = new JupiterVersionInfo() { MajorVersion = nfo.Major, MinorVersion = nfo.Minor, BuildVersion = nfo.Build, Checksum = nfo.CheckSum.Value };
            SWVersion nfoPower = jupiter.DeviceSWVersionPower;
            JupiterPowerVersionInfo powerVersion = new JupiterPowerVersionInfo() { MajorVersion = nfoPower.Major, MinorVersion = nfoPower.Minor };

            Action_ReportStatus("Reading state from file", 5);
            _stateData = ReadJupiterUpgradeState(jupiter.Address, newVersion);
            if (_stateData == null)
            {
                Action_ReportStatus("No state file found - creating a new one", 5);
                _stateData = new UpgradeStateData();
                _stateData.UpgradeState = UpgradeState.VerifyCompliance;
            }

            Action_ReportStatus("Upgrade state machine begins", 10);
            while (true)
            {
                switch (_stateData.UpgradeState)
                {
                    case (UpgradeState.VerifyCompliance):
                        {
                            Action_ReportStatus("Stage 1/6 - Verifying compliance", 15);

                            List<DeviceVersionInfo> deviceVersions = new List<DeviceVersionInfo>(0);
                            deviceVersions.Add(oldVersion);
                            deviceVersions.Add(powerVersion);
                            List<DeviceVersionInfo> sufVersions = new List<DeviceVersionInfo>(0);
                            sufVersions.Add(newVersion);
                            List<DeviceCompatbilityItem> compatability = new List<DeviceCompatbilityItem>(0);
                            for (int i = 0, count = upgradeXmlData.JupiterUpgradeScript.JupiterPowerCompatability.Count; i < count; ++i)
                            {
                                compatability.Add(upgradeXmlData.JupiterUpgradeScript.JupiterPowerCompatability[i]);
                            }
                            jupiter.UpgradeState_VerifyCompliance(_stateData, deviceVersions, sufVersions, compatability);

                            WriteJupiterUpgradeState(jupiter.Address, newVersion, _stateData);
                        }
                        break;
                    case (UpgradeState.SaveParamaeters):
                        {
                            Action_ReportStatus("Stage 2/6 - Saving special parameters", 30);

                            List<DeviceVersionInfo> deviceVersions = new List<DeviceVersionInfo>(0);
                            deviceVersions.Add(oldVersion);
                            deviceVersions.Add(powerVersion);
                            jupiter.UpgradeState_SaveParameters(_stateData, deviceVersions, upgradeXmlData.SufVersion);

                            WriteJupiterUpgradeState(jupiter.Address, newVersion, _stateData);
                        }
                        break;
                    case (UpgradeState.UpgradeSoftware):
                        {
                            Action_ReportStatus("Stage 3/6 - Upgrading software", 40);

                            jupiter.UpgradeState_UpgradeSoftwareStatus(_stateData, upgradeXmlData);

                            WriteJupiterUpgradeState(jupiter.Address, newVersion, _stateData);
                        }
                        break;
                    case (UpgradeState.VerifyVersionAfterUpgrade):
                        {
                            Action_ReportStatus("Stage 4/6 - Verifying new software", 80);

                            List<DeviceVersionInfo> deviceVersions = new List<DeviceVersionInfo>(0);
                            deviceVersions.Add(oldVersion);
                            deviceVersions.Add(newVersion);
                            // The Portia is passed so the Jupiter verify step can work through it.
                            jupiter.UpgradeState_VerifyVersionAfterUpgrade(_stateData, deviceVersions, portia);

                            WriteJupiterUpgradeState(jupiter.Address, newVersion, _stateData);
                        }
                        break;
                    case (UpgradeState.ConfigureParamaeters):
                        {
                            Action_ReportStatus("Stage 5/6 - Configuring saved parameters", 90);

                            List<DeviceVersionInfo> deviceVersions = new List<DeviceVersionInfo>(0);
                            deviceVersions.Add(oldVersion);
                            deviceVersions.Add(newVersion);
                            jupiter.UpgradeState_ConfigureParameters(_stateData, deviceVersions);

                            WriteJupiterUpgradeState(jupiter.Address, newVersion, _stateData);
                        }
                        break;
                    case (UpgradeState.Finished):
                        {
                            Action_ReportStatus("Stage 6/6 - Finishing Upgrade", 100);

                            jupiter.UpgradeState_Finished(_stateData, oldVersion, newVersion);

                            WriteJupiterUpgradeState(jupiter.Address, newVersion, _stateData);

                            if (_stateData.UpgradeState == UpgradeState.Finished) return;
                        }
                        break;
                }
            }
        }

        private void UpgradeJupiterPowerSoftware(UpgradeXmlData upgradeXmlData, SEPortia portia, SEJupiter jupiter)
        {
            // Upgrades the power-stage firmware in four stages: compliance, write, verify and
            // finish. Every step uses the _Power variants of the device methods, and there are no
            // parameter save or restore stages.
            Action_ReportStatus("Reading version data", 0);

            JupiterPowerVersionInfo newVersion = upgradeXmlData.JupiterPowerUpgradeScript.JupiterPowerVersion;
            SWVersion nfoPower = jupiter.DeviceSWVersionPower;
            // Here the power version is the one being replaced, so it becomes oldVersion, while
            // newVersion comes from the JupiterPowerUpgradeScript.
            JupiterPowerVersionInfo oldVersion = new JupiterPowerVersionInfo() { MajorVersion = nfoPower.Major, MinorVersion = nfoPower.Minor };
            SWVersion nfo = jupiter.DeviceSWVersion;
            JupiterVersionInfo mainVersion = new JupiterVersionInfo() { MajorVersion = nfo.Major, MinorVersion = nfo.Minor };

            Action_ReportStatus("Reading state from file", 5);
            // The state file name uses the power version numbers and ends in "_power", so it
            // cannot match a main-firmware Jupiter state file name when the version numbers
            // coincide.
            _stateData = ReadJupiterPowerUpgradeState(jupiter.Address, newVersion);
            if (_stateData == null)
            {
                Action_ReportStatus("No state file found - creating a new one", 5);
                _stateData = new UpgradeStateData();
                _stateData.UpgradeState = UpgradeState.VerifyCompliance;
            }

            Action_ReportStatus("Upgrade state machine begins", 10);
            while (true)
            {
                switch (_stateData.UpgradeState)
                {
                    case (UpgradeState.VerifyCompliance):
                        {
                            Action_ReportStatus("Stage 1/4 - Verifying compliance", 15);

                            List<DeviceVersionInfo> deviceVersions = new List<DeviceVersionInfo>(0);
                            deviceVersions.Add(oldVersion);
                            List<DeviceVersionInfo> sufVersions = new List<DeviceVersionInfo>(0);
                            sufVersions.Add(newVersion);

                            // No compatibility list is given to the power compliance check; it
                            // receives only the current and target power versions.
                            jupiter.UpgradeState_VerifyCompliance_Power(_stateData, deviceVersions, sufVersions, null);

                            WriteJupiterPowerUpgradeState(jupiter.Address, newVersion, _stateData);
                        }
                        break;
                    case (UpgradeState.UpgradeSoftware):
                        {
                            Action_ReportStatus("Stage 2/4 - Upgrading software", 40);

                            jupiter.UpgradeState_UpgradeSoftwareStatus_Power(_stateData, upgradeXmlData);

                            WriteJupiterPowerUpgradeState(jupiter.Address, newVersion, _stateData);
                        }
                        break;
                    case (UpgradeState.VerifyVersionAfterUpgrade):
                        {
                            Action_ReportStatus("Stage 3/4 - Verifying new software", 80);

                            List<DeviceVersionInfo> deviceVersions = new List<DeviceVersionInfo>(0);
                            deviceVersions.Add(oldVersion);
                            deviceVersions.Add(newVersion);
                            // The Portia is passed so the power verify step can work through it.
                            jupiter.UpgradeState_VerifyVersionAfterUpgrade_Power(_stateData, deviceVersions, portia);

                            WriteJupiterPowerUpgradeState(jupiter.Address, newVersion, _stateData);
                        }
                        break;
                    case (UpgradeState.Finished):
                        {
                            Action_ReportStatus("Stage 4/4 - Finishing Upgrade", 100);

                            jupiter.UpgradeState_Finished_Power(_stateData, oldVersion, newVersion);

                            WriteJupiterPowerUpgradeState(jupiter.Address, newVersion, _stateData);

                            // As in the other flows, a finish step that changes the state sends
                            // the loop back to that stage instead of returning.
                            if (_stateData.UpgradeState == UpgradeState.Finished) return;
                        }
                        break;
                }
            }
        }


        private void UpgradeMercurySoftware(UpgradeXmlData upgradeXmlData, SEPortia portia, SEMercury mercury)
        {
            // Only posts a status line at full progress and returns; it sends nothing to the
            // device and writes no state file.
            Action_ReportStatus("Stage 1/1 - Upgarde for Mercury not supported", 100);
        }

        /// <summary>
        /// Upgrades the devices one after another in list order. Each device gets its own state
        /// file and its own fresh or resumed _stateData, and an exception on one device stops the
        /// devices after it. An empty list does nothing.
        /// </summary>
        private void UpgradeGeminiSoftware(UpgradeXmlData upgradeXmlData, SEPortia portia, List<SEGemini> geminiList)
        {
            for (int i = 0, count = geminiList.Count; i < count; ++i)
            {
                UpgradeGeminiSoftware(upgradeXmlData, portia, geminiList[i]);
            }
        }

        private void UpgradeGeminiSoftware(UpgradeXmlData upgradeXmlData, SEPortia portia, SEGemini gemini)
        {
            Action_ReportStatus("Reading version data", 0);
            // The same script version is the target for every Gemini in the list; only the old
            // version and the address differ per device.
            GeminiVersionInfo newVersion = upgradeXmlData.GeminiUpgradeScript.GeminiVersion;
            SWVersion nfo = gemini.DeviceSWVersion;
            GeminiVersionInfo oldVersion = new GeminiVersionInfo() { MajorVersion = nfo.Major, MinorVersion = nfo.Minor };

            Action_ReportStatus("Reading state from file", 5);
            // Keyed by gemini.Address, so each Gemini in a multi-device run resumes independently.
            _stateData = ReadGeminiUpgradeState(gemini.Address, newVersion);
            if (_stateData == null)
            {
                Action_ReportStatus("No state file found - creating a new one", 5);
                _stateData = new UpgradeStateData();
                _stateData.UpgradeState = UpgradeState.VerifyCompliance;
            }

            Action_ReportStatus("Upgrade state machine begins", 10);
            while (true)
            {
                switch (_stateData.UpgradeState)
                {
                    case (UpgradeState.VerifyCompliance):
                        {
                            Action_ReportStatus("Stage 1/6 - Verifying compliance", 15);

                            List<DeviceVersionInfo> deviceVersions = new List<DeviceVersionInfo>(0);
                            deviceVersions.Add(oldVersion);
                            List<DeviceVersionInfo> sufVersions = new List<DeviceVersionInfo>(0);
                            sufVersions.Add(newVersion);
                            List<DeviceCompatbilityItem> compatability = new List<DeviceCompatbilityItem>(0);
                            for (int i = 0, count = upgradeXmlData.GeminiUpgradeScript.GeminiCompatability.Count; i < count; ++i)
                            {
                                compatability.Add(upgradeXmlData.GeminiUpgradeScript.GeminiCompatability[i]);
                            }
                            gemini.UpgradeState_VerifyCompliance(_stateData, deviceVersions, sufVersions, compatability);

                            WriteGeminiUpgradeState(gemini.Address, newVersion, _stateData);
                        }
                        break;
                    case (UpgradeState.SaveParamaeters):
                        {
                            Action_ReportStatus("Stage 2/6 - Saving special parameters", 30);

                            List<DeviceVersionInfo> deviceVersions = new List<DeviceVersionInfo>(0);
                            deviceVersions.Add(oldVersion);
                            gemini.UpgradeState_SaveParameters(_stateData, deviceVersions, upgradeXmlData.SufVersion);

                            WriteGeminiUpgradeState(gemini.Address, newVersion, _stateData);
                        }
                        break;
                    case (UpgradeState.UpgradeSoftware):
                        {
                            Action_ReportStatus("Stage 3/6 - Upgrading software", 40);

                            gemini.UpgradeState_UpgradeSoftwareStatus(_stateData, upgradeXmlData);

                            WriteGeminiUpgradeState(gemini.Address, newVersion, _stateData);
                        }
                        break;
                    case (UpgradeState.VerifyVersionAfterUpgrade):
                        {
                            Action_ReportStatus("Stage 4/6 - Verifying new software", 80);

                            List<DeviceVersionInfo> deviceVersions = new List<DeviceVersionInfo>(0);
                            deviceVersions.Add(oldVersion);
                            deviceVersions.Add(newVersion);
                            // The Portia is passed so the Gemini verify step can work through it.
                            gemini.UpgradeState_VerifyVersionAfterUpgrade(_stateData, deviceVersions, portia);

                            WriteGeminiUpgradeState(gemini.Address, newVersion, _stateData);
                        }
                        break;
                    case (UpgradeState.ConfigureParamaeters):
                        {
                            Action_ReportStatus("Stage 5/6 - Configuring saved parameters", 90);

                            List<DeviceVersionInfo> deviceVersions = new List<DeviceVersionInfo>(0);
                            deviceVersions.Add(oldVersion);
                            deviceVersions.Add(newVersion);
                            gemini.UpgradeState_ConfigureParameters(_stateData, deviceVersions);

                            WriteGeminiUpgradeState(gemini.Address, newVersion, _stateData);
                        }
                        break;
                    case (UpgradeState.Finished):
                        {
                            Action_ReportStatus("Stage 6/6 - Finishing Upgrade", 100);

                            gemini.UpgradeState_Finished(_stateData, oldVersion, newVersion);

                            WriteGeminiUpgradeState(gemini.Address, newVersion, _stateData);

                            if (_stateData.UpgradeState == UpgradeState.Finished) return;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the saved stage record for a device without upgrading it. It loads the .suf with
        /// the same rules as HandleUpgrade to learn the software type and target version, then
        /// reads the matching state file. It returns null when no record exists or it cannot be
        /// read. Mercury, ISE and other types throw.
        /// </summary>
        public UpgradeStateData ReadUpgradeStateData(long serialNumber)
        {
            bool fileExists = !string.IsNullOrEmpty(UpgradeFileName) && File.Exists(UpgradeFileName);
            bool dataExists = UpgradeFileData != null && UpgradeFileData.Length > 0;
            bool noFileToUpgrade = !fileExists && !dataExists;
            if (noFileToUpgrade) throw new Exception("ERROR: No Upgrade File to upgrade!");

            // A non-empty file name wins even when in-memory data is also set.
            UpgradeXmlData upgradeXmlData = !string.IsNullOrEmpty(UpgradeFileName) ? ReadSufFile(UpgradeFileName) : this.ReadSufFile(UpgradeFileData);
            if (upgradeXmlData == null) throw new Exception("ERROR: Cannot convert XML data!");

            UpgradeStateData stateData;
            switch (upgradeXmlData.SoftwareType)
            {
                case SoftwareType.Portia:
                    {
                        PortiaVersionInfo version = upgradeXmlData.PortiaUpgradeScript.PortiaVersion;
                        // The long serial number is cast to uint the same way for every type, so
                        // only its low 32 bits form the file name. Passing 0 reads the shared copy
                        // written under id 0.
                        stateData = ReadPortiaUpgradeState((uint)serialNumber, version);
                    }
                    break;
                case SoftwareType.Venus:
                    {
                        VenusVersionInfo version = upgradeXmlData.VenusUpgradeScript.VenusVersion;
                        stateData = ReadVenusUpgradeState((uint)serialNumber, version);
                    }
                    break;
                case SoftwareType.Jupiter:
                    {
                        JupiterVersionInfo version = upgradeXmlData.JupiterUpgradeScript.JupiterVersion;
                        stateData = ReadJupiterUpgradeState((uint)serialNumber, version);
                    }
                    break;
                case SoftwareType.JupiterPower:
                    {
                        JupiterPowerVersionInfo version = upgradeXmlData.JupiterPowerUpgradeScript.JupiterPowerVersion;
                        stateData = ReadJupiterPowerUpgradeState((uint)serialNumber, version);
                    }
                    break;
                case SoftwareType.Gemini:
                    {
                        GeminiVersionInfo version = upgradeXmlData.GeminiUpgradeScript.GeminiVersion;
                        stateData = ReadGeminiUpgradeState((uint)serialNumber, version);
                    }
                    break;
                default:
                    throw new Exception("Unsupported software type - " + upgradeXmlData.SoftwareType.ToString());
            }

            return stateData;
        }

        #region Read State

        private UpgradeStateData ReadPortiaUpgradeState(uint id, PortiaVersionInfo portiaVersion)
        {
            // Example: id 1234 with target 3.2 gives "1234_3_2.usd". Portia, Jupiter and Gemini
            // names share this pattern, so files for different device types with equal id and
            // version numbers would use the same name.
            string fileName = id.ToString() + "_" + portiaVersion.MajorVersion + "_" + portiaVersion.MinorVersion + ".usd";

            return ReadDeviceUpgradeState(fileName);
        }

        private UpgradeStateData ReadVenusUpgradeState(uint id, VenusVersionInfo venusVersion)
        {
            // Example: id 1234, target 3.2 with checksum 77 gives "1234_3_2_77.usd".
            string fileName = id.ToString() + "_" + venusVersion.MajorVersion + "_" + venusVersion.MinorVersion + "_" + venusVersion.Checksum + ".usd";

            return ReadDeviceUpgradeState(fileName);
        }

        private UpgradeStateData ReadMercuryUpgradeState(uint id, MercuryVersionInfo mercuryVersion)
        {
            string fileName = id.ToString() + "_" + mercuryVersion.MajorVersion + "_" + mercuryVersion.MinorVersion + ".usd";

            return ReadDeviceUpgradeState(fileName);
        }

        private UpgradeStateData ReadJupiterUpgradeState(uint id, JupiterVersionInfo jupiterVersion)
        {
            string fileName = id.ToString() + "_" + jupiterVersion.MajorVersion + "_" + jupiterVersion.MinorVersion + ".usd";

            return ReadDeviceUpgradeState(fileName);
        }

        private UpgradeStateData ReadJupiterPowerUpgradeState(uint id, JupiterPowerVersionInfo jupiterPowerVersion)
        {
            string fileName = id.ToString() + "_" + jupiterPowerVersion.MajorVersion + "_" + jupiterPowerVersion.MinorVersion + "_power.usd";

            return ReadDeviceUpgradeState(fileName);
        }

        private UpgradeStateData ReadGeminiUpgradeState(uint id, GeminiVersionInfo geminiVersion)
        {
            string fileName = id.ToString() + "_" + geminiVersion.MajorVersion + "_" + geminiVersion.MinorVersion + ".usd";

            return ReadDeviceUpgradeState(fileName);
        }

        /// <summary>
        /// Deserializes a stage record from UpgradeFilesDirectory. It returns null when the
        /// directory is unset or missing, when the file is absent, or on any read or XML error,
        /// because all exceptions are caught. Callers treat null as starting fresh at
        /// VerifyCompliance.
        /// </summary>
        private UpgradeStateData ReadDeviceUpgradeState(string fileName)
        {
            UpgradeStateData data = null;

            XmlSerializer xmlSerializer = new XmlSerializer(typeof(UpgradeStateData));

            TextReader txtReader = null;
            try
            {
                // A missing directory is treated the same as an unset one: nothing is read and
                // data stays null.
                if (UpgradeFilesDirectory != null && Directory.Exists(UpgradeFilesDirectory))
                {
                    fileName = Path.Combine(UpgradeFilesDirectory, fileName);
                    txtReader = new StreamReader(fileName);

                    data = (UpgradeStateData)xmlSerializer.Deserialize(txtReader);

                    txtReader.Close();
                }
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                // The reader is closed here on both the success and the failure path, including
                // after the return inside the catch.
                if (txtReader != null)
                {
                    txtReader.Close();
                    txtReader.Dispose();
                    txtReader = null;
                }
            }
            return data;
        }

        #endregion

        #region Write State

        /// <summary>
        /// Each save writes the same record twice: once under the device id, and once under id 0
        /// with the same version numbers. The id-0 copy always holds the most recent stage saved
        /// for that target, whichever device wrote it.
        /// </summary>
        private void WritePortiaUpgradeState(uint id, PortiaVersionInfo portiaVersion, UpgradeStateData upgradeStateData)
        {
            string fileName = id.ToString() + "_" + portiaVersion.MajorVersion + "_" + portiaVersion.MinorVersion + ".usd";
            string currentInProgressFileName = "0_" + portiaVersion.MajorVersion + "_" + portiaVersion.MinorVersion + ".usd";

            WriteDeviceUpgradeState(fileName, upgradeStateData);
            WriteDeviceUpgradeState(currentInProgressFileName, upgradeStateData);
        }

        private void WriteVenusUpgradeState(uint id, VenusVersionInfo venusVersion, UpgradeStateData upgradeStateData)
        {
            // The Venus names keep the target checksum, matching the name built by
            // ReadVenusUpgradeState.
            string fileName = id.ToString() + "_" + venusVersion.MajorVersion + "_" + venusVersion.MinorVersion +"_"+ venusVersion.Checksum + ".usd";
            string currentInProgressFileName = "0_" + venusVersion.MajorVersion + "_" + venusVersion.MinorVersion + "_" + venusVersion.Checksum + ".usd";

            WriteDeviceUpgradeState(fileName, upgradeStateData);
            WriteDeviceUpgradeState(currentInProgressFileName, upgradeStateData);
        }

        private void WriteMercuryUpgradeState(uint id, MercuryVersionInfo mercuryVersion, UpgradeStateData upgradeStateData)
        {
            string fileName = id.ToString() + "_" + mercuryVersion.MajorVersion + "_" + mercuryVersion.MinorVersion + ".usd";
            string currentInProgressFileName = "0_" + mercuryVersion.MajorVersion + "_" + mercuryVersion.MinorVersion + ".usd";

            WriteDeviceUpgradeState(fileName, upgradeStateData);
            WriteDeviceUpgradeState(currentInProgressFileName, upgradeStateData);
        }

        private void WriteJupiterUpgradeState(uint id, JupiterVersionInfo jupiterVersion, UpgradeStateData upgradeStateData)
        {
            string fileName = id.ToString() + "_" + jupiterVersion.MajorVersion + "_" + jupiterVersion.MinorVersion + ".usd";
            string currentInProgressFileName = "0_" + jupiterVersion.MajorVersion + "_" + jupiterVersion.MinorVersion + ".usd";

            WriteDeviceUpgradeState(fileName, upgradeStateData);
            WriteDeviceUpgradeState(currentInProgressFileName, upgradeStateData);
        }

        private void WriteJupiterPowerUpgradeState(uint id, JupiterPowerVersionInfo jupiterPowerVersion, UpgradeStateData upgradeStateData)
        {
            // Both names end in "_power", matching ReadJupiterPowerUpgradeState, so power-stage
            // state stays apart from main-firmware state.
            string fileName = id.ToString() + "_" + jupiterPowerVersion.MajorVersion + "_" + jupiterPowerVersion.MinorVersion + "_power.usd";
            string currentInProgressFileName = "0_" + jupiterPowerVersion.MajorVersion + "_" + jupiterPowerVersion.MinorVersion + "_power.usd";

            WriteDeviceUpgradeState(fileName, upgradeStateData);
            WriteDeviceUpgradeState(currentInProgressFileName, upgradeStateData);
        }

        private void WriteGeminiUpgradeState(uint id, GeminiVersionInfo geminiVersion, UpgradeStateData upgradeStateData)
        {
            string fileName = id.ToString() + "_" + geminiVersion.MajorVersion + "_" + geminiVersion.MinorVersion + ".usd";
            string currentInProgressFileName = "0_" + geminiVersion.MajorVersion + "_" + geminiVersion.MinorVersion + ".usd";

            WriteDeviceUpgradeState(fileName, upgradeStateData);
            WriteDeviceUpgradeState(currentInProgressFileName, upgradeStateData);
        }

        /// <summary>
        /// Serializes the stage record to XML in UpgradeFilesDirectory and creates the directory if
        /// needed; StreamWriter overwrites any previous file. When the directory is null, nothing
        /// is saved. Unlike the reader, it lets I/O and serialization errors propagate, so a failed
        /// save stops the state machine.
        /// </summary>
        private void WriteDeviceUpgradeState(string fileName, UpgradeStateData upgradeStateData)
        {
            if (UpgradeFilesDirectory != null)
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(UpgradeStateData));

                if (!Directory.Exists(UpgradeFilesDirectory)) Directory.CreateDirectory(UpgradeFilesDirectory);
                fileName = Path.Combine(UpgradeFilesDirectory, fileName);
                TextWriter txtWriter = new StreamWriter(fileName);

                xmlSerializer.Serialize(txtWriter, upgradeStateData);

                txtWriter.Close();
            }
        }

        #endregion

        #endregion

        #region Read Program on Module

        public byte[] ReadProgram(SEPortia portia)
        {
            // The device reports the program size first, and the buffer is sized from it; a size
            // of 0 returns an empty array without any data request.
            uint programSize = portia.Command_Upgrade_Read_Size();
            int index = 0;
            int length;
            // Progress for the read-back is scaled to the range 0 to 40 rather than 0 to 100.
            int totalProgressSize = 40;
            byte[] buffer = new byte[programSize];
            while (index < buffer.Length)
            {

                // Requests at most DeviceMaxDataLength bytes per command. Example: size 1000 with
                // a maximum of 256 reads chunks of 256, 256, 256 and 232.
                length = Math.Min(buffer.Length - index, (int)portia.DeviceMaxDataLength);
                byte[] data = portia.Command_Upgrade_Read_Data(index, length);
                // CopyTo places the chunk at the current offset; a reply longer than the space
                // left in the buffer makes it throw.
                data.CopyTo(buffer, index);
                index += length;
                // Example: after the first 256 of 1000 bytes, 256/1000 × 40 = 10.24, truncated to
                // 10.
                int progress = (int)(((double)index / (double)buffer.Length) * (double)totalProgressSize);
                Action_ReportStatus(progress);
            }
            return buffer;
        }

        /// <summary>
        /// Saves the device program in the layout LoadBinaryFile reads: the raw bytes, then the
        /// 32-bit sum of the bytes taken as 16-bit little-endian words. FileMode.Create overwrites
        /// any existing file.
        /// </summary>
        public void ReadProgram(string fileName, SEPortia portia)
        {
            byte[] data = ReadProgram(portia);
            FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
            BinaryWriter writer = new BinaryWriter(fs);
            writer.Write(data);
            uint checksum = 0;
            for (int i = 0; i < data.Length; i += 2)
            {
                checksum += ((uint)data[i]) | ((uint)data[i + 1] << 8);
            }
            // BinaryWriter writes the uint little-endian, matching the ReadUInt32 in
            // LoadBinaryFile.
            writer.Write(checksum);
            writer.Close();
        }

        #endregion

        #endregion

        #region Control

        private void StartThreadControl()
        {
            // The worker is created paused, so UpgradeThreadFunc does not run until
            // Action_SetUpgradeStatus(true) clears the pause.
            _thUpgrade = new SEThread("Upgrade Thread", UpgradeThreadFunc, 500, paused: SEThread.THREAD_PAUSE);
        }

        /// <summary>
        /// Signals the worker to stop and disposes it. Errors during disposal are ignored, and the
        /// field is cleared either way, so this instance has no worker afterwards.
        /// </summary>
        public void StopThreadControl()
        {
            try
            {
                if (_thUpgrade != null)
                {
                    _thUpgrade.Stop = true;
                    _thUpgrade.Dispose();
                }
            }
            catch (Exception) { }
            _thUpgrade = null;
        }

        /// <summary>
        /// Runs one full upgrade pass. It announces the start, snapshots CommDevices under its
        /// lock, runs HandleUpgrade, and reports completion or the error message to the notifier.
        /// On both paths it sets Pause, so another upgrade needs another
        /// Action_SetUpgradeStatus(true).
        /// </summary>
        private void UpgradeThreadFunc()
        {
            try
            {
                UpgradeNotifier.NotifyStart(0, 100, 0, 100);

                SelvaVio.Devices.ObneViaDevice[] device = CommDevices;
                HandleUpgrade(device);

                UpgradeNotifier.NotifyFinished("Upgrade Complete");
                _thUpgrade.Pause = true;
            }
            catch (Exception e)
            {
                // Failures are posted as a status line and also become the text passed to
                // NotifyFinished, so the notifier gets the error both ways.
                Action_ReportStatus(e.Message, -1);
                UpgradeNotifier.NotifyFinished(e.Message);
                _thUpgrade.Pause = true;
            }
        }

        /// <summary>
        /// true clears the worker's pause so UpgradeThreadFunc can run; false sets it. This needs
        /// the thread created in the constructor and not yet stopped.
        /// </summary>
        public void Action_SetUpgradeStatus(bool shouldStart)
        {
            _thUpgrade.Pause = !shouldStart;
        }

        #endregion

        #region Status

        /// <summary>
        /// Same as the string-only overload: posts the text with -1 as the increment value.
        /// </summary>
        private void Action_ReportException(string status)
        {
            Action_ReportStatus(status, -1);
        }

        private void Action_ReportStatus(string status)
        {
            Action_ReportStatus(status, -1);
        }

        /// <summary>
        /// Sends a progress value with a null status text, as ReadProgram does for its chunk
        /// progress.
        /// </summary>
        private void Action_ReportStatus(int incrementSize)
        {
            Action_ReportStatus(null, incrementSize);
        }

        /// <summary>
        /// Prefixes non-null text with the local time as [HH:mm:ss]. For example, 9:05:03 plus
        /// "Reading" gives "[09:05:03] Reading". Null text is passed through as null, so only the
        /// increment value reaches the notifier.
        /// </summary>
        private void Action_ReportStatus(string status, int incrementSize)
        {
            string statusAdd = null;
            if (status != null)
            {
                DateTime dt = DateTime.Now;
                statusAdd = string.Format("[{0:00}:{1:00}:{2:00}] {3}", dt.Hour, dt.Minute, dt.Second, status);
            }
            UpgradeNotifier.UpdateState(statusAdd, incrementSize);
        }
        #endregion

        #region Upgrade

        /// <summary>
        /// Validates the upgrade source, loads the .suf and sends the devices to the state machine
        /// for its software type. Every failure is posted as a status line and rethrown to
        /// UpgradeThreadFunc.
        /// </summary>
        private void HandleUpgrade(ObneViaDevice[] commDevices)
        {
            Action_ReportStatus("Starting Pre-Upgrade checks", 0);
            try
            {
                // At least one source must be usable: an existing file named by UpgradeFileName,
                // or a non-empty UpgradeFileData.
                bool fileExists = !string.IsNullOrEmpty(UpgradeFileName) && File.Exists(UpgradeFileName);
                bool dataExists = UpgradeFileData != null && UpgradeFileData.Length > 0;
                bool noFileToUpgrade = !fileExists && !dataExists;
                if (noFileToUpgrade) throw new Exception("ERROR: No Upgrade File to upgrade!");

                // A non-empty file name is used even when in-memory data is also set.
                UpgradeXmlData upgradeXmlData = !string.IsNullOrEmpty(UpgradeFileName)? ReadSufFile(UpgradeFileName) : this.ReadSufFile(UpgradeFileData);
                if (upgradeXmlData == null) throw new Exception("ERROR: Cannot convert XML data!");

                Action_ReportStatus("Upgrade File (*.suf) loaded", 0);

                switch (upgradeXmlData.SoftwareType)
                {
                    case SoftwareType.Portia:
                        {
                            Action_ReportStatus("Starting Portia upgrade", 0);

                            // The Portia branch has no cast guard, so a first device of another
                            // type throws InvalidCastException, and an empty array throws
                            // IndexOutOfRangeException; both reach the outer catch unwrapped.
                            SEPortia cpu = (SEPortia)commDevices[0];
                            cpu.UpgradeNotifier = this.UpgradeNotifier;

                            UpgradePortiaSoftware(upgradeXmlData, cpu);
                        }
                        break;
                    case SoftwareType.Venus:
                        {
                            SEVenus dpm = null;
                            SEPortia cpu = null;

                            try
                            {
                                // A first device that is not an SEPortia, a second device of the
                                // wrong type, or fewer than two devices all fail here and are
                                // rethrown with a wrong-device message.
                                cpu = (SEPortia)commDevices[0];
                                dpm = (SEVenus)commDevices[1];
                            }
                            catch (Exception ex)
                            {
                                throw new Exception("ERROR: Trying to upgrade DSP1 to a Non-DSP1 device", ex);
                            }

                            Action_ReportStatus("Starting DSP1 Upgrade.", 0);

                            // Both devices report through this upgrader's notifier, so their
                            // progress lands in the same stream as the stage messages.
                            cpu.UpgradeNotifier = this.UpgradeNotifier;
                            dpm.UpgradeNotifier = this.UpgradeNotifier;

                            UpgradeVenusSoftware(upgradeXmlData, cpu, dpm);
                        }
                        break;

                    case SoftwareType.Jupiter:
                        {
                            SEJupiter dpm = null;
                            SEPortia cpu = null;

                            try
                            {
                                // Main-firmware and power-stage Jupiter upgrades expect the same
                                // two-device layout: the Portia at index 0 and the Jupiter at
                                // index 1.
                                cpu = (SEPortia)commDevices[0];
                                dpm = (SEJupiter)commDevices[1];
                            }
                            catch (Exception ex)
                            {
                                throw new Exception("ERROR: Trying to upgrade DSP1 to a Non-DSP1 device", ex);
                            }

                            Action_ReportStatus("Starting DSP1 Upgrade.", 0);

                            cpu.UpgradeNotifier = this.UpgradeNotifier;
                            dpm.UpgradeNotifier = this.UpgradeNotifier;

                            UpgradeJupiterSoftware(upgradeXmlData, cpu, dpm);
                        }
                        break;

                    case SoftwareType.JupiterPower:
                        {
                            SEJupiter dpm = null;
                            SEPortia cpu = null;

                            try
                            {
                                cpu = (SEPortia)commDevices[0];
                                dpm = (SEJupiter)commDevices[1];
                            }
                            catch (Exception ex)
                            {
                                throw new Exception("ERROR: Trying to upgrade DSP1 to a Non-DSP1 device", ex);
                            }

                            Action_ReportStatus("Starting DSP1 Upgrade.", 0);

                            cpu.UpgradeNotifier = this.UpgradeNotifier;
                            dpm.UpgradeNotifier = this.UpgradeNotifier;

                            UpgradeJupiterPowerSoftware(upgradeXmlData, cpu, dpm);
                        }
                        break;

                    case SoftwareType.Gemini:
                        {
                            List<SEGemini> geminis = null;
                            SEPortia cpu;
                           

                            try
                            {
                                cpu = (SEPortia)commDevices[0];
                                 geminis = new List<SEGemini>();
                                cpu.UpgradeNotifier = this.UpgradeNotifier;
                                // Every entry after index 0 must be an SEGemini; one bad entry
                                // rejects the whole run before any device is upgraded. With only
                                // the Portia present, the list stays empty and no Gemini is
                                // upgraded.
                                for (int i = 1, count = commDevices.Length; i < count; i++)
                                {
                                    SEGemini gem = (SEGemini)commDevices[i];
                                    gem.UpgradeNotifier = this.UpgradeNotifier;
                                    geminis.Add(gem);
                                }
                            }
                            catch (Exception ex)
                            {
                                throw new Exception("ERROR: Trying to upgrade DSP1 to a Non-DSP1 device", ex);
                            }

                            Action_ReportStatus("Starting Combi DSP Upgrade.", 0);

                            UpgradeGeminiSoftware(upgradeXmlData, cpu, geminis);
                        }
                        break;
                    // ISE, Mercury and any other software type end here and throw the
                    // unsupported-type error, so none of them reach a state machine.
                    case SoftwareType.ISE:
                    default:
                        {
                            string expectedDevice = "";
                            switch (upgradeXmlData.SoftwareType)
                            {
                                case SoftwareType.Portia: expectedDevice = "CPU"; break;
                                case SoftwareType.Venus: expectedDevice = "DSP1"; break;
                                case SoftwareType.Jupiter: expectedDevice = "DSP1"; break;
                                case SoftwareType.JupiterPower: expectedDevice = "DSP2"; break;
                                case SoftwareType.Mercury: expectedDevice = "PowerBox"; break;
                                case SoftwareType.Gemini: expectedDevice = "Combi DSP"; break;
                            }
                            throw new Exception("Unsupported software type - " + upgradeXmlData.SoftwareType.ToString());
                        }
                }
            }
            catch (Exception ex)
            {
                Action_ReportStatus(ex.Message);

                // Rethrow all exceptions such that the thread's exception control will catch them and pass them to the notifier
                throw ex;
            }
        }

        #endregion
    }
}
