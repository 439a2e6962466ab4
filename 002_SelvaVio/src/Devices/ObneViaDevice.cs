using System;
using System.Data;
using System.Collections.Generic;
using System.Threading;
using GalroMex.SDP;
using GalroMex.SDP.Packets;
using GalroMex.SDP.Packets.Base;
using BellaZa.Common;
using SelvaVio.Records.Parameter;
using SelvaVio.Upgrade.Base;
using SelvaVio.Devices.Base;
using SelvaVio.Upgrade.Data;
using SelvaVio.Upgrade.DeviceVersions.Base;

namespace SelvaVio.Devices {
    /// <summary>
    /// This class implements the basic SDP commands to be sent to a specific device.
    /// Every module inherits the properties and methods of this class, and may override
    /// it with their own implementation.
    /// </summary>
    public abstract class ObneViaDevice : ISECommCommandable, ISECommUpgradable {
        #region Members
        private object _owner = null;
        private ISEUpgradeNotifiable _upgradeNotifier = null; //can be implemented using Windows Messages or simple Idle call

        protected uint _baseAddress;        //this variable could be declared as constant 
                                            //since it contains broadcast address and NEVER changes during device run-time

        protected uint _address;            //device's address
        protected SWVersion _deviceSWVersion;//device sw version
        private ushort _runningID = 0;

        private int _lastCommandSendTimeInMiliSec = 0; //last command send time detection

        private GalroMex.SDP.CommManager _commManager; //e.g. rs232. this communication object is shared with the module communication object

        private uint _sourceID = 0xFFFFFFFD;

        /// <summary>
        /// Default wait in milliseconds for each attempt; upgrade start uses its own 10000 ms
        /// instead.
        /// </summary>
        private uint _deviceDefaultTimeout = 6000;
        private uint _deviceDefaultRetries = 3;

        private const string PARAMETER_TABLE_NAME = "PARAMETER_TABLE_NAME";
        protected const int SLEEP_TIME_AFTER_RESET_DEFAULT = 1000;
        private DataTable _parameterTable = null;
        private Dictionary<int, DataRow> _parameterTableExistData = null;
        #endregion //Members

        #region Abstract properties
        public abstract uint DeviceMaxDataLength { get; }
        public abstract uint DeviceResetDelay { get; }
        #endregion

        #region Properties
        /// <summary>
        /// Device's SDP address
        /// </summary>
        public uint Address {
            get { lock (this) { return _address; } }
            set { lock (this) { _address = value; } }
        }

        /// <summary>
        /// The software version of this device
        /// </summary>
        public SWVersion DeviceSWVersion {
            get { return _deviceSWVersion; }
        }

        /// <summary>
        /// Gets or sets the owner of this module. This object is NOT owned by this class.
        /// </summary>
        public object Owner {
            get { return _owner; }
            set { _owner = value; }
        }

        public ISEUpgradeNotifiable UpgradeNotifier {
            get { return _upgradeNotifier; }
            set { _upgradeNotifier = value; }
        }

        public int LastCommandSendTime {
            get { return _lastCommandSendTimeInMiliSec; }
        }

        public int LastCommandSendInterval {
            get { return Environment.TickCount - _lastCommandSendTimeInMiliSec; }
        }

        /// <summary>
        /// Gets the comm manager of this device
        /// </summary>
        public CommManager CommManager {
            get { return _commManager; }
        }

        /// <summary>
        /// Gets a value indicating whether this device is connected remotely
        /// </summary>
        public bool? ConnectedRemotely {
            get { return _commManager.ConnectedRemotely; }
        }

        public uint DeviceDefaultTimeout {
            get { return _deviceDefaultTimeout; }
            set { _deviceDefaultTimeout = value; }
        }

        public uint DeviceDefaultRetries {
            get { return _deviceDefaultRetries; }
            set { _deviceDefaultRetries = value; }
        }

        public DataTable Parameters {
            get { return _parameterTable; }
        }

        public Dictionary<int, DataRow> ParameterTableData {
            get { return _parameterTableExistData; }
        }
        #endregion //Properties

        #region Constructor, Destructor and Cloning
        /// <summary>
        /// This constructor allows using the object without instantiating the SEDevice class.
        /// </summary>
        /// <param name="commManager">Async packet manager that handles the comm with the device.</param>
        /// <param name="owner">The object that owns this device. The device lives beyond the scope of this object</param>
        /// <param name="version">The software version of this device</param>
        public ObneViaDevice(CommManager commManager, object owner, SWVersion version) {
            _owner = owner;
            _deviceSWVersion = version;
            // The address starts as broadcast and that value is kept as the base address, so
            // SetOriginalAddress returns to broadcast unless a subclass changes the address first.
            SetBroadcast(); //Default setting
            _baseAddress = _address;
            _commManager = commManager;

            BuildParametersTable();
        }

        /// <summary>
        /// This object does NOT clean it's owned object, please delete the owner yourself
        /// But dose dispose the owned object --> the CommManager
        /// </summary>
        public void Dispose() {
            //release the device's communication object - the manager controls it's destruction
            _commManager = null;
        }
        #endregion //Constructor, Destructor and Cloning

        #region Devices Address Functions
        /// <summary>
        /// Sets the device to business as usual in broadcast mode
        /// </summary>
        public virtual void SetBroadcast() {
            _address = uint.MaxValue;
        }

        /// <summary>
        /// Sets the device to singlecast mode
        /// </summary>
        public virtual void SetSinglecast() {
            _address = 0xFFFFFFFC;
        }

        /// <summary>
        /// Restores the original address of the device from Broadcast, Singlecast or other
        /// </summary>
        public void SetOriginalAddress() {
            _address = _baseAddress;
        }
        #endregion //SDP Device Address Functions

        #region Parameter Table Functions
        private void ClearParametersTable() {
            if (_parameterTable == null) return;
            _parameterTable.Rows.Clear();
            _parameterTable.Columns.Clear();
            _parameterTable.Dispose();
            _parameterTable = null;
        }

        private void BuildParametersTable() {
            ClearParametersTable();
            
            _parameterTable = new DataTable();
            _parameterTable.TableName = PARAMETER_TABLE_NAME;
            _parameterTable.Columns.Add(new DataColumn(ParameterColumns.COL_PARAM_INDEX.ToString(), typeof(Int32)));
            _parameterTable.Columns.Add(new DataColumn(ParameterColumns.COL_PARAM_NAME.ToString(), typeof(System.String)));
            _parameterTable.Columns.Add(new DataColumn(ParameterColumns.COL_PARAM_TYPE.ToString(), typeof(Int32)));
            _parameterTable.Columns.Add(new DataColumn(ParameterColumns.COL_PARAM_VALUE.ToString(), typeof(Object)));
            _parameterTable.Columns.Add(new DataColumn(ParameterColumns.COL_PARAM_DEFAULT.ToString(), typeof(Object)));
            _parameterTable.Columns.Add(new DataColumn(ParameterColumns.COL_PARAM_MIN_VAL.ToString(), typeof(Object)));
            _parameterTable.Columns.Add(new DataColumn(ParameterColumns.COL_PARAM_MAX_VAL.ToString(), typeof(Object)));
            _parameterTable.Columns.Add(new DataColumn(ParameterColumns.COL_PARAM_ACCESS_LEVEL.ToString(), typeof(Int32)));

            _parameterTableExistData = new Dictionary<int, DataRow>(0);
        }

        /// <summary>
        /// Clears the content of the parameter table and result data
        /// </summary>
        public void ClearTableDataAll() {
            // The table is dropped without being disposed, and the index map becomes null; the
            // next AddParameterToDataTable rebuilds both.
            if (_parameterTable != null) _parameterTable = null;
            if (_parameterTableExistData != null) {
                _parameterTableExistData.Clear();
                _parameterTableExistData = null;
            }
        }

        /// <summary>
        /// Clears the result data per virtualIndex
        /// </summary>
        /// <param name="virtualIndex">Specified virtualIndex to clear</param>
        public void ClearTableData(int virtualIndex) {
            if (_parameterTableExistData == null) return;
            ClearTableData(new int[] { virtualIndex });
        }

        /// <summary>
        /// Clears the result data per virtualIndex
        /// </summary>
        /// <param name="virtualIndices">Array of specified virtualIndex to clear</param>
        public void ClearTableData(int[] virtualIndices) {
            if (_parameterTableExistData == null) return;

            foreach (int oneVI in virtualIndices) {
                if (_parameterTableExistData.ContainsKey(oneVI))
                    _parameterTableExistData.Remove(oneVI);
            }
        }

        /// <summary>
        /// Gets a parameter by "virtualIndex" from the result data
        /// </summary>
        /// <param name="virtualIndex">Virtual index</param>
        /// <returns>SEParam object or null</returns>
        public SEParam GetParamFromTable(int virtualIndex) {
            SEParam param = null;
            if ((_parameterTableExistData == null) || !_parameterTableExistData.ContainsKey(virtualIndex)) return param;

            try {//parse parameter from keyValue
                    DataRow row = _parameterTableExistData[virtualIndex];
                    if (row == null)
                    return param;

                // Values are read back through their string form, so FLOAT parsing follows the
                // current culture. Any parse failure or unknown type returns null.
                Int16 type = Int16.Parse(row.ItemArray[(int)ParameterColumns.COL_PARAM_TYPE].ToString());
                String val = row.ItemArray[(int)ParameterColumns.COL_PARAM_VALUE].ToString();

                switch (type) {

                    case (int)ParamType.UINT32:
                        param = new SEParam((ushort)virtualIndex, UInt32.Parse(val));
                        break;

                    case (int)ParamType.FLOAT:
                        Single valSingle = Single.Parse(val);
                        param = new SEParam((ushort)virtualIndex, valSingle);
                        break;

                    case (int)ParamType.INT:
                        Int32 valInt = Int32.Parse(val);
                        param = new SEParam((ushort)virtualIndex, valInt);
                        break;

                    case (int)ParamType.STRING:
                        param = new SEParam((ushort)virtualIndex, val);
                        break;

                }
            } catch (Exception) { ;}

            return param;
        }

        public DataRow GetDataRowFromTable(int virtualIndex) {
            DataRow retVal = null;
            if (_parameterTableExistData != null && _parameterTableExistData.Count > 0 &&  _parameterTableExistData.ContainsKey(virtualIndex)) {
                retVal =  _parameterTableExistData[virtualIndex];
            }
            return retVal;
        }

        /// <summary>
        /// This functions checks if the "virtualIndex" param line is exist in the result table
        /// </summary>
        /// <param name="virtualIndex">Virtual index</param>
        /// <returns></returns>
        public Boolean IsParamExist(int virtualIndex) {            
            return ((_parameterTableExistData != null) && _parameterTableExistData.ContainsKey(virtualIndex));
        }

        /// <summary>
        /// addParameterToDataTable adds a line to the result set parameter table.
        /// </summary>
        /// <param name="index">the index of the parameter</param>
        /// <param name="name">name of the parameter</param>
        /// <param name="type">Int32, Float or String. see types in CGAdefines</param>
        /// <param name="value">the value to add</param>
        /// <param name="defaultVal">the parameter default value</param>
        /// <param name="minVal">the parameter min value</param>
        /// <param name="maxVal">the parameter max value</param>
        /// <param name="access">parameter access level id. see enum in CGAdefines</param>
        public void AddParameterToDataTable(int index, String name, int type, Object value, Object defaultVal, Object minVal, Object maxVal, int access) {
                        
            if (this.Parameters == null) BuildParametersTable();
            
            DataRowCollection rows = this.Parameters.Rows;
            DataRow row = rows.Add(index, name, type, value, defaultVal, minVal, maxVal, access);
            // Dictionary.Add throws on a duplicate index, but only after the row has been added to
            // the table, which leaves the two out of step.
            _parameterTableExistData.Add(index, row);
            
            return;
        }

        public void SetParameterToTable(int index, Object value) {

            if (this.Parameters == null) return;
            // The indexer throws KeyNotFoundException for an unknown index, so the null check
            // below only covers a stored null row.
            DataRow row = _parameterTableExistData[index];

            if (row == null) return;

            row[(int)ParameterColumns.COL_PARAM_VALUE] = value;
        }
        #endregion //Parameter Table Functions

        /// <summary>
        /// Gets the parameter type of a specified index
        /// </summary>
        /// <param name="index">Index of parameter</param>
        /// <returns>Type of parameter</returns>
        protected virtual Type GetParamType(ushort index) {
            return null;
        }

        #region Parameter Table SDP Commands
        /// <summary>
        /// Gets a parameter from the device by index
        /// </summary>
        /// <param name="index">Parameter index in the device</param>
        /// <returns>Parameter's properties</returns>
        public virtual SEParam Command_Params_Get(ushort index) {
            return null;
        }

        /// <summary>
        /// Gets a list of parameters from the device by indexes
        /// </summary>
        /// <param name="indices">An array of parameter indexes in the device</param>
        /// <returns>Array of parameter's properties</returns>
        public virtual SEParam[] Command_Params_Get(ushort[] indices) {
            return null;
        }

        /// <summary>
        /// Gets the amount of supported parameters
        /// </summary>
        /// <returns>Parameter's count</returns>
        public virtual int Command_Params_Get_Count() {
            return -1;
        }

        /// <summary>
        /// Gets the name of a parameter
        /// </summary>
        /// <param name="index">Index of parameter</param>
        /// <returns>Parameter's name</returns>
        public virtual string Command_Params_Get_Name(ushort index) {
            return null;
        }

        /// <summary>
        /// Gets the info of a parameter (type, default, min, max)
        /// </summary>
        /// <param name="index">Index of parameter</param>
        /// <returns>Parameter's info</returns>
        public virtual SEParamInfo Command_Params_Get_Info(ushort index) {
            return null;
        }

        /// <summary>
        /// Sets the value of a parameter (in RAM not FLASH)
        /// </summary>
        /// <param name="param">Paramter to set</param>
        public virtual void Command_Params_Set(SEParam param) {
        }

        /// <summary>
        /// Sets the values of multiple parameters (in RAM not FLASH)
        /// </summary>
        /// <param name="paramList">Array of parameters to set</param>
        public virtual void Command_Params_Set(SEParam[] paramList) {
        }

        /// <summary>
        /// Resets all the parameters to their default values
        /// </summary>
        public virtual void Command_Params_Reset() {
            Packet packet = BuildCommand((ushort)ProtocolParametersCommands.PROT_CMD_PARAMS_RESET, null);
            Transcieve(packet, (ushort)ProtocolGeneralResponses.PROT_RESP_ACK, DeviceDefaultTimeout, DeviceDefaultRetries);
        }

        /// <summary>
        /// Saves the parameters from RAM to FLASH
        /// </summary>
        public virtual void Command_Params_Save() {
            Packet packet = BuildCommand((ushort)ProtocolParametersCommands.PROT_CMD_PARAMS_SAVE, null);
            Transcieve(packet, (ushort)ProtocolGeneralResponses.PROT_RESP_ACK, DeviceDefaultTimeout, DeviceDefaultRetries);
        }
        #endregion //Parameter Table SDP Commands

        #region Device SDP Commands
        /// <summary>
        /// Resets the primary system of this device
        /// </summary>
        public virtual void Command_Device_Reset() {
            Packet packet = BuildCommand(48, null);
            // A reset without a delay is fire-and-forget because the device restarts instead of
            // replying.
            Transmit(packet, DeviceDefaultTimeout, DeviceDefaultRetries);
        }

        /// <summary>
        /// Asks the device to reset the primary system in a specified delay
        /// </summary>
        /// <param name="delay">Delay before reset in milliseconds</param>
        public virtual void Command_Device_Reset(uint delay) {
            List<object> data = new List<object>(0);
            data.Add(delay);
            Packet packet = BuildCommand(48, data);
            // Delays above 5 ms are acknowledged first and then the caller blocks for the whole
            // delay, so the device is expected to be back when this returns. Shorter delays are
            // sent without waiting for a reply, since the device may reset before it can answer.
            if (delay > 5) {
                Transcieve(packet, (ushort)ProtocolGeneralResponses.PROT_RESP_ACK, DeviceDefaultTimeout, DeviceDefaultRetries);
                // The delay is cast to int; values above int.MaxValue become negative and
                // Thread.Sleep throws.
                Thread.Sleep((int)delay);
            } else {
                Transmit(packet, DeviceDefaultTimeout, DeviceDefaultRetries);
            }
        }

        /// <summary>
        /// Stops the running task of the device
        /// </summary>
        public virtual void Command_Device_Stop() {
            Packet packet = BuildCommand(49, null);
            Transcieve(packet, (ushort)ProtocolGeneralResponses.PROT_RESP_ACK, DeviceDefaultTimeout, DeviceDefaultRetries);
        }

        /// <summary>
        /// Gets the device's software version
        /// </summary>
        /// <returns>The software version of the device</returns>
        public virtual SWVersion Command_Device_Version() {
            return null;
        }
        #endregion //Device SDP Commands

        #region SDP Helper functions
        /// <summary>
        /// Sets the default timeout for this device used in SDP communication
        /// </summary>
        /// <param name="defaultTimeout">Default timeout in milliseconds</param>
        public void SetDefaultTimeout(uint defaultTimeout) {
            this._deviceDefaultTimeout = defaultTimeout;
        }

        /// <summary>
        /// Gets the default timeout for this device used in SDP communication
        /// </summary>
        /// <returns>Default timeout in milliseconds</returns>
        public uint GetDefaultTimeout() {
            return _deviceDefaultTimeout;
        }

        /// <summary>
        /// Sets the default retires for this device used in SDP communication
        /// </summary>
        /// <param name="defaultRetries">Default retires</param>
        public void SetDefaultRetries(uint defaultRetries) {
            this._deviceDefaultRetries = defaultRetries;
        }

        /// <summary>
        /// Gets the default retires for this device used in SDP communication
        /// </summary>
        /// <returns>Default retires</returns>
        public uint GetDefaultRetries() {
            return this._deviceDefaultRetries;
        }

        /// <summary>
        /// Sets the next packet ID to be used in SDP communication
        /// </summary>
        /// <param name="nextID">ID to use</param>
        public void SetNextID(ushort nextID) {
            this._runningID = nextID;
        }

        /// <summary>
        /// Gets the next packet ID to be used in SDP communication
        /// </summary>
        /// <returns></returns>
        public ushort GetNextID() {
            // The packet ID is post-incremented and wraps from 65535 to 0. It is not locked, so
            // concurrent senders may reuse an ID.
            return this._runningID++;
        }

        /// <summary>
        /// Sets the ID of the next source ID used in SDP communication
        /// </summary>
        /// <param name="sourceID">ID to use</param>
        public void SetSourceID(uint sourceID) {
            this._sourceID = sourceID;
        }

        /// <summary>
        /// Gets the next source ID to be used in SDP communication
        /// </summary>
        /// <returns></returns>
        public uint GetSourceID() {
            return _sourceID;
        }
        #endregion //SDP Helper functions

        #region Upgrade functions - Originally written in upgrade dialog

        /**
         * Common routine used for FULL and PARTIAL upgrade
         */
        protected void DoUpgrade(byte[] progData, int progBytes, uint progOffset, uint checksum, ushort bank, ISEUpgradeNotifiable notifier) {
            DoUpgrade(0, progData, progBytes, progOffset, checksum, bank, notifier);
        }

        protected void DoUpgrade(int startOffset, byte[] progData, int progBytes, uint progOffset, uint checksum, ushort bank, ISEUpgradeNotifiable notifier) {
            int progOffsetInEeprom = startOffset;
            try {
                // The upgrade start command is sent only on a fresh run; a resume with a nonzero
                // startOffset continues the session that is already open.
                if (startOffset == 0) {
                    Command_Upgrade_Start(bank);
                }

                // Initial state
                DateTime now = DateTime.Now;
                string stage = "Copy: started";
                string stateText = string.Format("[{0:00}:{1:00}:{2:00}] " + stage, now.Hour, now.Minute, now.Second);
                int Progress = 50;
                notifier.UpdateState(stateText, Progress);

                for (int bytesSent = startOffset; bytesSent < progBytes; ) {
                    //data cannot >65000 bytes on MCU platform
                    int fragSize = (int)Math.Min(progBytes - bytesSent, this.DeviceMaxDataLength - 8);				// 2048 - 8
                    // Each fragment is written at progOffset plus the bytes already sent, so
                    // resuming from startOffset rewrites at the same device address.
                    Command_Upgrade_Write(progData, bytesSent, (uint)(progOffset + bytesSent), fragSize);
                    bytesSent += fragSize;
                    // Kept up to date so that on failure the exception records how many bytes were
                    // confirmed, which a caller can pass back as startOffset.
                    progOffsetInEeprom = bytesSent;

                    // Update progress bar
                    double percent = (double)bytesSent / (double)progBytes;
                    int percentAsInt = (int)(percent * 100);
                    notifier.UpdateWritingData(percentAsInt);
                }

                // We're complete
                now = DateTime.Now;
                stage = "Copy: completed";
                stateText = string.Format("[{0:00}:{1:00}:{2:00}] " + stage, now.Hour, now.Minute, now.Second);
                Progress = 60;
                notifier.UpdateState(stateText, Progress);

                // Tell the device it's all over
                Command_Upgrade_Finish(checksum);

                now = DateTime.Now;
                stage = "Copy: verified";
                stateText = string.Format("[{0:00}:{1:00}:{2:00}] " + stage, now.Hour, now.Minute, now.Second);
                Progress = 70;
                notifier.UpdateState(stateText, Progress);
            } catch (Exception e) {
                // Data.Add throws if the key is already present, so an exception that passes
                // through here twice fails on the second pass.
                e.Data.Add(UPGRADE_EXCEPTION_DATA, progOffsetInEeprom);
                // Rethrowing with "throw e" resets the stack trace to this method.
                throw e;
            }
        }

        /**
         * Upgrade MLC device, original FULL_MLC routine in upgrade dialog
         */
        protected void FullUpgrade(string fileName, int bank, ObneViaDevice device, ISEUpgradeNotifiable notifier) {
            // Get file data
            int progBytes;
            byte[] progData;
            // bank -1 selects a raw file that carries its own checksum; any other value selects a
            // hex file placed at bank * 64 KB with a checksum of 0, e.g. bank 2 starts at offset
            // 131072.
            if (bank == -1) { //raw file
                uint progChecksum;
                progData = UpgradeReadRawFile(fileName, out progBytes, out progChecksum);
                DoUpgrade(progData, progBytes, 0, progChecksum, 0, notifier);
            } else {//hex file
                progData = UpgradeReadHexFile(fileName, out progBytes);
                // The bank is cast to byte and then widened to ushort, so only its low 8 bits are
                // sent.
                DoUpgrade(progData, progBytes, (uint)(bank * 64 * 1024), 0, (byte)bank, notifier);
            }
        }

        protected const string UPGRADE_EXCEPTION_DATA = "BytesCompleted";

        private byte[] UpgradeReadRawFile(string fileName, out int progBytes, out uint progChecksum) {
            System.IO.FileStream fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(fileStream);

            // Calculate buffer size, file size - Checksum size (i.e. 4 bytes)
            byte[] raw = binaryReader.ReadBytes((int)fileStream.Length);
            // The last 4 bytes of the file are the stored checksum and are not programmed; a file
            // of 4 bytes or fewer is rejected.
            progBytes = raw.Length - 4;
            if (progBytes <= 0)
                throw new Exception("Upgrade file size is illegal");

            // calculate checksum
            UInt32 checksum = 0;
            // The checksum is the sum of 16-bit little-endian words, wrapping at 32 bits. When the
            // payload length is odd the last step reads the first checksum byte as the high byte
            // of the final word.
            for (int i = 0; i < raw.Length - 4; i += 2) {
                checksum += (UInt32)(raw[i] | ((UInt32)raw[i + 1] << 8));
            }

            // get checksum
            fileStream.Position -= 4;
            UInt32 readChecksum = binaryReader.ReadUInt32();
            fileStream.Close();

            if (readChecksum != checksum)
                throw new Exception("Upgrade file checksum is incorrect");
            progChecksum = checksum;

            // The whole buffer, checksum included, is returned; only progBytes bytes of it are
            // uploaded.
            return raw;
        }

        private byte[] UpgradeReadHexFile(string fileName, out int progBytes) {
            // One byte is stored per text line, each parsed as hexadecimal, into a fixed 2 MB
            // buffer; a file with more lines overflows it and throws.
            byte[] data = new byte[2 * 1024 * 1024];

            System.IO.StreamReader fileReader = new System.IO.StreamReader(fileName);
            string line;
            progBytes = 0;
            while ((line = fileReader.ReadLine()) != null) {
                data[progBytes++] = Convert.ToByte(line, 16);
            }
            fileReader.Close();

            return data;
        }
        #endregion //Upgrade Definitions Functions

        #region Upgrade Abstract Functions
        public virtual void UpgradeState_VerifyCompliance(UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList, List<DeviceVersionInfo> deviceUpgradeVersionList, List<DeviceCompatbilityItem> deviceCompatabilityList) {
        }

        public virtual void UpgradeState_SaveParameters(UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList, uint? sufVersion) {
        }

        public virtual void UpgradeState_UpgradeSoftwareStatus(UpgradeStateData stateData, UpgradeXmlData upgradeXmlData) {
        }

        public virtual void UpgradeState_VerifyVersionAfterUpgrade(UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList, ObneViaDevice extraCommDevice) {
        }

        public virtual void UpgradeState_ConfigureParameters(UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList) {
        }

        public virtual void UpgradeState_Finished(UpgradeStateData stateData, DeviceVersionInfo deviceVersion, DeviceVersionInfo upgradeVersion) {
        }
        #endregion //Upgrade Abstract Functions

        #region Upgrade D1 SDP Commands
        /**
         * Initial upgrade command
         */
        public virtual void Command_Upgrade_Start(ushort bank) {
            List<object> data = new List<object>(0);
            data.Add(bank);
            Packet packet = BuildCommand((ushort)ProtocolUpgradeCommands.PROT_CMD_UPGRADE_START, data);
            Transcieve(packet, (ushort)ProtocolGeneralResponses.PROT_RESP_ACK, 10000, 3);
        }

        /**
         * Data of upgrade command
         */
        public virtual void Command_Upgrade_Write(byte[] data, int dataOffset, uint offset, int size) {
            List<object> args = new List<object>(0);
            args.Add(offset);			// Data offset
            args.Add((uint)size);		// the data size
            byte[] downloadData = new byte[size];
            Array.Copy(data, dataOffset, downloadData, 0, size);
            args.Add(downloadData);
            Packet packet = BuildCommand((ushort)ProtocolUpgradeCommands.PROT_CMD_UPGRADE_WRITE, args);
            Transcieve(packet, (ushort)ProtocolGeneralResponses.PROT_RESP_ACK, this.DeviceDefaultTimeout, DeviceDefaultRetries);
        }

        /**
         * Read upgrade data
         */
        public virtual byte[] Command_Upgrade_Read_Data(int offset, int size) {
            byte[] returnData = null;
            List<object> args = new List<object>(0);
            args.Add(offset);                   // Data offset
            args.Add(size);                     // Data size

            Packet packet = BuildCommand((ushort)ProtocolUpgradeCommands.PROT_CMD_UPGRADE_READ_DATA, args);
            Packet response = Transcieve(packet, (ushort)ProtocolUpgradeResponses.PROT_RESP_UPGRADE_DATA, this.DeviceDefaultTimeout, DeviceDefaultRetries);
            if (response != null) {
                returnData = new byte[size];
                Array.Copy(response.Data, returnData, size);
            }
            return returnData;
        }

        /**
         * Read upgrade data size
         */
        public virtual uint Command_Upgrade_Read_Size() {
            uint returnData = 0;
            Packet packet = BuildCommand((ushort)ProtocolUpgradeCommands.PROT_CMD_UPGRADE_READ_SIZE, null);
            Packet response = Transcieve(packet, (ushort)ProtocolUpgradeResponses.PROT_RESP_UPGRADE_SIZE, this.DeviceDefaultTimeout, DeviceDefaultRetries);
            if (response != null) {
                returnData = response.RetrieveUInt32();
            }
            return returnData;
        }

        /**
         * Finalize upgrade command
         */
        public virtual void Command_Upgrade_Finish(uint checksum) {
            List<object> args = new List<object>(0);
            args.Add(checksum);
            Packet packet = BuildCommand((ushort)ProtocolUpgradeCommands.PROT_CMD_UPGRADE_FINISH, args);
            // Finish is sent without waiting for a reply, so a checksum mismatch on the device is
            // not reported back here.
            Transmit(packet, DeviceDefaultTimeout, DeviceDefaultRetries);
        }
        #endregion //Upgrade D1 SDP Commands

        #region SDP Commands Code Base

        #region PARAMETER TABLE BASE COMMANDS
        /// <summary>
        /// Gets a parameter from the device by index
        /// </summary>
        /// <param name="realIndex">Parameter index in the device</param>
        protected SEParam Command_Params_Get_Real(ushort realIndex) {
            List<object> args = new List<object>(0);
            args.Add(realIndex);
            Packet packet = BuildCommand((ushort)ProtocolParametersCommands.PROT_CMD_PARAMS_GET_SINGLE, args);

            Packet response = Transcieve(packet, (ushort)ProtocolParametersResponses.PROT_RESP_PARAMS_SINGLE, DeviceDefaultTimeout, DeviceDefaultRetries);
            SEParam param = null;
            if (response != null) {
                UInt32 index = response.RetrieveUInt32();
                Int16 type = response.RetrieveInt16();
                // A string is read only when the response is longer than the 6 bytes of index and
                // type.
                String strValue = (response.Length > 6) ? response.RetrieveString() : null;

                switch ((ParamType)type) {
                    case ParamType.UINT32: param = new SEParam(realIndex, index); break;
                    case ParamType.FLOAT: param = new SEParam(realIndex, Utils.UInt32AsFloat(index)); break;
                    case ParamType.INT: param = new SEParam(realIndex, Utils.UInt32AsInt32(index)); break;
                    case ParamType.STRING: param = new SEParam(realIndex, strValue); break;
                }
            }
            return param;
        }

        /// <summary>
        /// Gets a list of parameters from the device by indexes. Implements Pagination, can get lists bigger then MaxData.
        /// IMPORTANT!!! - User is reposible to allow enough data size in packets,MaxData Size
        /// </summary>
        /// <param name="realIndices">An array of parameter indexes in the device</param>
        protected SEParam[] Command_Params_Get_Real(ushort[] realIndices) {
            if (realIndices == null)
                throw new NullReferenceException("Parameter List to get is null!");
            if (!(realIndices.Length > 0))
                throw new Exception("Parameter List to get is empty!");

            List<SEParam> retList = new List<SEParam>(0); //empty list to return result to               
            int cntList = 0;                              //counter of index indicates how many indexes were sent 
            int cntAllParams = realIndices.Length;        //counter of indexes items in "realIndices" list   
            // Set once the loop has looked at the last index; after that no further packet is
            // built, so the outer loop cannot keep resending an empty request.
            bool bLastIndex = false; //! Size 1 bulk get is forbidden

            while (cntList < cntAllParams) {//run whole realIndices loop, iterate on indexes per packet
                List<Object> args = new List<object>(0); //empty list the that will contain the bulk of indexes to GET 
                List<Type> types = new List<Type>(0);    //empty list contains types of each parameter int ST,FLOAT,STRING etc           
                uint size = 0;                                  //the "size" variable simulates the size of the packet 

                if (!bLastIndex) {//we are not on the last parameter in array, we can continue
                    for (int i = cntList; i < cntAllParams; i++) {//run loop indexes of "realIndices" and fill Packet data with non last indexes
                        bLastIndex = (i == cntAllParams - 1);
                        // The next page starts after the last index looked at, skipped or sent.
                        cntList = i + 1;
                        
                        //get index
                        UInt16 realIndex = realIndices[i];

                        //get parameter type - determines response size
                        Type t = GetParamType(realIndex);
                        // Indices whose type is unknown are skipped and never appear in the
                        // result, so the returned array can be shorter than realIndices and its
                        // positions do not line up with the input.
                        if (t == null)
                            continue;

                        //increase packet size counter variable by calculation of all fields sizes (argument_type_indicator+val)
                        size += 2; size += 6;

                        //calculate the size variable by type, return data can be empty, STRING only
                        //use MaxSize variable for determine the loop length, max response size per command limited by "MaxSize" variable
                        if (t.Equals(typeof(String))) {
                            size += 40;
                            size += 1;
                        }

                        //fill in 2 lists for this request (indices and types to be written later to retList)
                        args.Add(realIndex);
                        types.Add(t);

                        //break loop if "size" is biger then device max packet allowed.
                        if (size >= DeviceMaxDataLength)
                            break;
                    }
                }
                // Reached when the remaining indices all had no type; stops without sending an
                // empty request.
                if (bLastIndex && size == 0) break; //abort, nothing to get!

                Packet packet = BuildCommand((ushort)ProtocolParametersCommands.PROT_CMD_PARAMS_GET_SINGLE, args);

                Packet response = Transcieve(packet, (ushort)ProtocolParametersResponses.PROT_RESP_PARAMS_SINGLE, DeviceDefaultTimeout, DeviceDefaultRetries);
                // A NACK for a batch adds nothing for its indices, so the result silently drops
                // them.
                if (response != null) {
                    for (int i = 0; i < args.Count; i++) { //iterate in respons * "result of param_get loop" parameters) 
                        //get parameter in a request from list
                        SEParam param = null;

                        // A failed parse adds null for that slot and the read position in the
                        // response may then be wrong for the entries that follow.
                        try {
                            UInt16 realIndex = (UInt16)args[i];
                            Type t = types[i];

                            UInt32 index = response.RetrieveUInt32();
                            Int16 type = response.RetrieveInt16();
                            // Whether a string field is read depends on the locally known type,
                            // not on the type the device reports, so the two must agree or later
                            // fields are misread.
                            String strValue = t.Equals(typeof(String)) ? response.RetrieveString() : null;
                            switch ((ParamType)type) {
                                case ParamType.UINT32: param = new SEParam(realIndex, index); break;
                                case ParamType.FLOAT: param = new SEParam(realIndex, Utils.UInt32AsFloat(index)); break;
                                case ParamType.INT: param = new SEParam(realIndex, Utils.UInt32AsInt32(index)); break;
                                case ParamType.STRING: param = new SEParam(realIndex, strValue); break;
                            }
                        }
                        catch (Exception) { ;}

                        retList.Add(param);
                    }
                }
            }
            
            return retList.ToArray();
        }

        /// <summary>
        /// Gets the amount of supported parameters
        /// </summary>
        /// <returns>Parameter's count</returns>
        protected Int32 Command_Params_Get_Count_Real() {
            Packet packet = BuildCommand((ushort)ProtocolParametersCommands.PROT_CMD_PARAMS_GET_NUM, null);
            Packet response = Transcieve(packet, (ushort)ProtocolParametersResponses.PROT_RESP_PARAMS_NUM, DeviceDefaultTimeout, DeviceDefaultRetries);
            
            Int32 count = 0;
            if (response != null)
                count = response.RetrieveUInt16();
            return count;
        }
        /// <summary>
        /// Gets the name of a parameter
        /// </summary>
        /// <param name="realIndex">Index of parameter</param>
        protected string Command_Params_Get_Name_Real(ushort realIndex) {
            List<object> args = new List<object>(0);
            args.Add(realIndex);
            Packet packet = BuildCommand((ushort)ProtocolParametersCommands.PROT_CMD_PARAMS_GET_NAME, args);

            Packet response = Transcieve(packet, (ushort)ProtocolParametersResponses.PROT_RESP_PARAMS_NAME, DeviceDefaultTimeout, DeviceDefaultRetries);
            string retName = "";
            if (response != null)
                retName = response.RetrieveString();
            return retName;
        }

        /// <summary>
        /// Gets the info of a parameter (type, default, min, max)
        /// </summary>
        /// <param name="realIndex">Index of parameter</param>
        protected SEParamInfo Command_Params_Get_Info_Real(ushort realIndex) {
            List<object> args = new List<object>(0);
            args.Add(realIndex);
            Packet packet = BuildCommand((ushort)ProtocolParametersCommands.PROT_CMD_PARAMS_GET_INFO, args);

            Packet response = Transcieve(packet, (ushort)ProtocolParametersResponses.PROT_RESP_PARAMS_INFO, DeviceDefaultTimeout, DeviceDefaultRetries);
            // A NACK reply gives no info.
            if (response == null)
                return null;
            Int16 type = response.RetrieveInt16();
            SEParamInfo info = null;
            switch((ParamType)type){
                // The three values follow the type field, in the order default, min, max, as
                // 32-bit floats for FLOAT and 32-bit integers for every other type; the
                // constructor takes them as default, max, min.
                case ParamType.FLOAT: {
                    float defaultVal = response.RetrieveSingle(), min = response.RetrieveSingle(), max = response.RetrieveSingle();
                    info = new SEParamInfo(realIndex, null, type, defaultVal, max, min); break;
                }
                default: {
                    int defaultVal = response.RetrieveInt32(), min = response.RetrieveInt32(), max = response.RetrieveInt32();
                    info = new SEParamInfo(realIndex, null, type, defaultVal, max, min); break;
                }
            }

            return info;
        }

        /// <summary>
        /// Sets the value of a parameter (in RAM not FLASH)
        /// </summary>
        /// <param name="param">Paramter to set</param>
        protected void Command_Params_Set_Real(SEParam param) {
            if (param == null) throw new NullReferenceException("Parameter data to set is null!");

            List<object> args = new List<object>(0);
            args.Add(param.Index);
            args.Add(param.ValueUInt32);
            if (param.ValueString != null)
                args.Add(param.ValueString);

            Packet packet = BuildCommand((ushort)ProtocolParametersCommands.PROT_CMD_PARAMS_SET_SINGLE, args);            
            Transcieve(packet, (ushort)ProtocolGeneralResponses.PROT_RESP_ACK, DeviceDefaultTimeout, DeviceDefaultRetries);
        }

        /// <summary>
        /// Sets the values of multiple parameters (in RAM not FLASH). Implements Pagination, can be sent lists bigger then MaxData.
        /// IMPORTANT!!! - User is reposible to allow enough data size in packets,MaxData Size
        /// </summary>
        /// <param name="paramList">Array of parameters to set</param>
        protected void Command_Params_Set_Real(SEParam[] paramList) {
            if (paramList == null)
                throw new NullReferenceException("Parameter List to set is null!");
            if (!(paramList.Length > 0))
                throw new Exception("Parameter List to set is empty!");

            List<Object> args = null; //empty list the that will contains the bulk of param_set \ parameters           
            // Both counters start at -1 and point at the last parameter already handled; paramPos
            // is pre-incremented to fetch the next one.
            int cntList = -1;//counter of index indicates how many indexes were sent \ handled
            // cntAllParams holds the last valid position, not the count; e.g. for 3 parameters the
            // loop runs while cntList < 2, handling positions 0, 1 and 2.
            int cntAllParams = paramList.Length - 1;//counter of items in "paramList" list   
            int paramPos = -1;


            while (cntList < cntAllParams) {//run whole realIndexes loop, iterate on indexes per packet

                UInt32 size = 0; //the "size" variable simulates the size of the packet
                UInt32 MaxSize = DeviceMaxDataLength;

                if (args == null) {
                    args = new List<Object>(0);
                } else {
                    args.Clear();
                }

                while (size < MaxSize && cntList < cntAllParams) {//run "param_set" paged commands list, on loop is calculated single param_set command     
                    //get parameter from paramList
                    
                    SEParam param = paramList[++paramPos];
                    // Null entries (parameters with no known type) are passed over.
                    if (param == null) {
                        cntList++;
                        continue;
                    }

                    //build the "size" variable simulator
                    int length = 0;
                    // The estimate assumes 2 bytes of index plus 4 bytes of value, plus the string
                    // length and a terminator for string parameters.
                    length += 6;

                    // ValueString must not be null for a string parameter or this line throws.
                    if ((ParamType)param.ParameterType == ParamType.STRING)
                        length += param.ValueString.Length + 1;

                    //if adding another parameter to the list will exceed the device max limit -->we end. else we will build the command added paramLIst with one another param_set command
                    if (size + length >= MaxSize) {
                        paramPos--;
                        break;
                    }

                    //fill the index of parameter
                    args.Add(param.Index);
                    size += 2;

                    //fill the value according it's type
                    switch (param.ParameterType) {
                        case (int)ParamType.UINT32: args.Add(param.ValueUInt32); break;
                        case (int)ParamType.FLOAT: args.Add(param.ValueFloat); break;
                        case (int)ParamType.INT: args.Add(param.ValueInt32); break;
                        // String parameters still send a 4-byte value ahead of the string,
                        // matching the budget of 6 bytes per entry.
                        case (int)ParamType.STRING: args.Add(param.ValueUInt32); break;
                    }
                    size += 4;

                    //if String we add also a string parameter
                    String strValue = param.ValueString;
                    // A string is appended whenever ValueString is set, regardless of
                    // ParameterType; the size count above only includes it for string types.
                    if (strValue != null) {
                        args.Add(strValue); //add terminated string type indicator
                        size += (uint)strValue.Length + 1;
                    }

                    cntList++;
                }//run "param_set" paged commands list

                Packet packet = BuildCommand((ushort)ProtocolParametersCommands.PROT_CMD_PARAMS_SET_SINGLE, args);
                Transcieve(packet, (ushort)ProtocolGeneralResponses.PROT_RESP_ACK, DeviceDefaultTimeout, DeviceDefaultRetries);
            }
        }
        #endregion

        #region SDP Packet Functions
        /// <summary>
        /// Creates an SDP command packet
        /// </summary>
        /// <param name="opCode">The operation code of this command</param>
        /// <param name="data">A list of arguments of this command (or null if none)</param>
        /// <returns>A packet ready to be sent by SendReceive()</returns>
        protected Packet BuildCommand(ushort opCode, List<Object> data) {
            // Every packet is sized to DeviceMaxDataLength, so the paging limits above must match
            // this value.
            Packet packet = Packet.GetNewPacket(PacketVersion.V1, DeviceMaxDataLength);

            //fill disregarded parameters - Direction will be dis-regarded on the CommManager
            packet.OpCode = opCode;
            packet.Source = GetSourceID();
            packet.Destination = this.Address;
            packet.ID = GetNextID();

            if (data != null) {
                for (int i = 0; i < data.Count; i++) {
                    packet.Append(data[i]);
                }
                // Appended arguments are committed only when there is data; a command with no
                // arguments keeps an empty payload.
                packet.FlushData();
            }

            return packet;
        }

        /// <summary>
        /// Sends an SDP command packet and wait for response
        /// </summary>
        /// <param name="command">The base command packet to send, use BuildCommand() to create</param>
        /// <param name="expectedResponse">The desired response opcode</param>
        /// <param name="timeout">Timeout (in ms) to wait for response</param>
        /// <param name="retries">Number of retries if no response</param>
        /// <returns>The response packet, or null for a NACK response or when no response is expected</returns>
        /// <exception cref="TimeoutException">No response to SDP command was recieved</exception>
        protected Packet Transcieve(Packet command, ushort expectedResponse, uint timeout, uint retries) {
            command.ExpectedOpCode = expectedResponse;
            Packet response = null;

            // A packet to the broadcast address, or one that expects no reply opcode, is sent once
            // and never raises a timeout, because no single device is obliged to answer.
            bool fBroadcast = (command.Destination == uint.MaxValue) || (expectedResponse == 0);

            // With retries equal to zero the loop never runs, response stays null, and a
            // non-broadcast command throws TimeoutException without anything being sent.
            for (uint i = 0; i < retries; i++) {
                response = _commManager.SendReceive(command, timeout, fBroadcast);
                // The send time is stamped after every attempt, so LastCommandSendInterval
                // measures from the last retry, not the first.
                _lastCommandSendTimeInMiliSec = Environment.TickCount;
                if (response != null || fBroadcast) {
                    break;
                }
            }

            // Only a missing reply to a directed command is an error; a null from a broadcast send
            // is the normal result.
            if (response == null && !fBroadcast)
                throw new TimeoutException("No response was recieved");

            // On a negative acknowledgement the caller gets null instead of the packet, so callers
            // that read fields must check for null even though a reply arrived.
            if ((response != null) && (response.OpCode == (ushort)ProtocolGeneralResponses.PROT_RESP_NACK)) {
                response = null;
            }
            return response;
        }

        /// <summary>
        /// Sends an SDP command packet and wait for response, for a reply opcode given as uint
        /// </summary>
        protected Packet Transcieve(Packet command, uint expectedResponse, uint timeout, uint retries) {
            return Transcieve(command, (ushort)expectedResponse, timeout, retries);
        }

        /// <summary>
        /// Sends an SDP command packet without waiting for response
        /// </summary>
        /// <param name="command">The base command packet to send, use BuildCommand() to create</param>
        /// <param name="timeOut">Timeout (in ms) passed to the comm manager</param>
        /// <param name="retries">Number of times the packet is sent</param>
        protected void Transmit(Packet command, uint timeOut, uint retries) {
            // After Dispose the comm manager is null; Transmit then returns silently, while
            // Transcieve would throw a NullReferenceException.
            if (_commManager == null) return;
            // Every repetition is sent as broadcast with no reply awaited, so a command that the
            // device acts on will be delivered retries times in a row.
            for (uint i = 0; i < retries; i++) {
                _commManager.SendReceive(command, timeOut, true);
                _lastCommandSendTimeInMiliSec = Environment.TickCount;
            }
        }
        #endregion
        #endregion
    }
}
