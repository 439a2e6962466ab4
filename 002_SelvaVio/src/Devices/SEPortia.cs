namespace SelvaVio.Devices
{
    using SelvaVio.Data;
    using SelvaVio.Records.Extra;
    using SelvaVio.Records.Parameter;
    using SelvaVio.Records.Status;
    using SelvaVio.Upgrade.Data;
    using SelvaVio.Upgrade.DeviceVersions.Base;
    using SelvaVio.Upgrade.DeviceVersions.Compatibility;
    using SelvaVio.Upgrade.DeviceVersions.Info;
    using GalroMex.SDP;
    using GalroMex.SDP.Packets;
    using GalroMex.SDP.Packets.Base;
    using BellaZa.Common;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;

    public class SEPortia : ObneViaDevice
    {
        private int _lastKeepAliveForPBCommandSendTimeInMiliSec = 0;

        private int _checkSum;
        private object _idLockObj = new Object();
        private string _hexID;
        private object _errorListObj = new Object();
        private List<uint> _errorList = null;
        private object _errorTableObj = new Object();
        private Dictionary <uint, int> _lastErrorTable = null;
        private int _lastErrorTime = 0;

        #region Attributes

        /// <summary>
        /// For PC some commands can be stopped from running 
        /// (by calling Command_Device_Abort)
        /// I.E. KeepAliveForPB
        /// </summary>
        public int LastKeepAliveForPBCommandSendTime { get { return _lastKeepAliveForPBCommandSendTimeInMiliSec; } }

        /// <summary>
        /// Call when running PC 
        /// KeepAlive for PB is blocking command, so,
        /// can check from another thread what is the interval of the Keep Alive for PB
        /// </summary>
        public int LastKeepAliveForPBSendInterval { get { return System.Environment.TickCount - this._lastKeepAliveForPBCommandSendTimeInMiliSec; } }

        /// <summary>
        /// The device Address
        /// </summary>
        public uint ID {
            get {
                lock (this._idLockObj) {
                    return this.Address;
                }
            }
            set {
                lock (this._idLockObj) {
                    // Setting the same address again keeps the cached checksum and hex ID; a new
                    // address clears them so they are recomputed on next read.
                    if (!this.Address.Equals(value)) {
                        this.Address = value;
                        this._baseAddress = this.Address;
                        this._checkSum = 0;
                        this._hexID = null;
                    }
                }
            }
        }

        public int CheckSum {
            get {
                lock (this._idLockObj) {
                    // 0 marks "not computed"; if Utils.GetChecksum returns 0 for some ID the value
                    // is recomputed on every read.
                    if (this._checkSum == 0) {
                        this._checkSum = Utils.GetChecksum(this.ID);
                    }

                    return this._checkSum;
                }
            }
        }

        public string HexID {
            get {
                lock (this._idLockObj) {
                    if (string.IsNullOrEmpty(this._hexID)) {
                        // Format is the eight-digit hex ID, a space, then the two-digit hex
                        // checksum; the checksum is computed inside the same lock since the lock
                        // is re-entrant.
                        this._hexID = string.Format("{0} {1}", this.ID.ToString("X8"), this.CheckSum.ToString("X2"));
                    }

                    return this._hexID;
                }
            }
        }

        public override uint DeviceMaxDataLength { get { return 512; } }
        public override uint DeviceResetDelay { get { return 500; } }

        public List<uint> LastErrorsList
        {
            get
            {
                lock (this._errorListObj)
                {
                    if (this._errorList == null)
                    {
                        this._errorList = new List<uint>(0);
                    }

                    // Returns the live list, not a copy; callers modify it without holding this
                    // lock.
                    return this._errorList;
                }
            }
        }

        private Dictionary<uint, int> LastErrorTable
        {
            get
            {
                // Only the lazy creation is locked; callers read and modify the dictionary outside
                // the lock.
                lock (this._errorTableObj)
                {
                    if (this._lastErrorTable == null)
                    {
                        this._lastErrorTable = new Dictionary<uint, int>(0);
                    }
                }

                return this._lastErrorTable;
            }
        }

        #endregion Attributes

        public SEPortia(GalroMex.SDP.CommManager commManager, uint? id, object owner, BellaZa.Common.SWVersion version)
            : base(commManager, owner, version)
        {
            // Without an address the device is queried in singlecast for its own ID parameter; a
            // missing reply leaves the ID at 0.
            if (id.HasValue == false)
            {
                this.SetSinglecast();

                SEParam param = this.Command_Params_Get(PortiaParams.ID);

                id = param == null ? (uint)0 : param.ValueUInt32;
            }

            this.ID = id.Value;

            // The version is read from the device only when the caller does not supply one;
            // parameter lookups that depend on DeviceSWVersion should not run before this.
            if (version == null)
            {
                this._deviceSWVersion = this.Command_Device_Version();
            }
        }

        /// <summary>
        /// The paged get asks by real index; the database gives types by virtual index.
        /// </summary>
        protected override Type GetParamType(ushort index)
        {
            ushort? virtualIndex = DBParameterVersion.Instance.GetParamVirtualIndex(index, DeviceType.PORTIA, this.DeviceSWVersion);
            return virtualIndex.HasValue ? DBParameterVersion.Instance.GetTypeOfParamPortia(virtualIndex.Value) : null;
        }

        public int? GetNextError()
        {
            int? retErrorCode = null;
            // Returns the newest cached error code, or null when the list is empty or the device
            // is older than 2.38; the list is filled only by
            // Command_Portia_Gemini_Update_Error_Log.
            if ((this.LastErrorsList != null) && (this.LastErrorsList.Count > 0) && (this.DeviceSWVersion >= new SWVersion(2, 38)))
            {
                retErrorCode = (int)(LastErrorsList[0]); 
                if(_lastErrorTime > 0)
                {
                    // The dictionary indexer throws KeyNotFoundException if the first list entry
                    // has no table entry; both are filled together in
                    // Command_Portia_Gemini_Update_Error_Log.
                    int errorCodeSentTime = LastErrorTable[(uint)retErrorCode.Value];
                    DateTime   curTime = Utils.Timestamp1970ToDate((uint)_lastErrorTime);
                    DateTime errorSentTime = Utils.Timestamp1970ToDate((uint)errorCodeSentTime);
                    // An error sent 30 seconds or more before the last error time is suppressed.
                    if((curTime - errorSentTime).TotalSeconds >= 30)
                    {
                        retErrorCode = null;
                    }
                }
            }

            return retErrorCode;
        }

        #region Command functions - General

        /// <summary>
        /// Start Uart to Zigbee Bridge
        /// when this command is activated Portia must be connected via USB to PC
        /// </summary>
        public void Command_Portia_UartZigbeeBridgeStart()
        {
            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaUartZigbeeBridgeStart, null);
            // Fire-and-forget with 3 retries; no success reply is expected since the link switches
            // to bridge mode.
            this.Transmit(cmd, this.DeviceDefaultTimeout, 3);
        }

        /// <summary>
        /// Start / Exit Configuration Tool mode
        /// when in Configuration Tool Mode, Portia doesn't accept normal Get/Set messages.
        /// </summary>
        /// <param name="isStart">To start set to true, to exit set to false</param>
        public void Command_Portia_ConfToolStart(bool isStart)
        {
            // Records the send time before the call so another thread can measure, through
            // LastKeepAliveForPBSendInterval, how long this blocking command has been running.
            _lastKeepAliveForPBCommandSendTimeInMiliSec = System.Environment.TickCount;
            List<object> cmdData = new List<object>(0);
            cmdData.Add((byte)(isStart ? 1 : 0));

            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaConfToolStart, cmdData);
            this.Transcieve(cmd, PacketCode.CommandSucceded, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);

        }

        /// <summary>
        /// Reset the Flash fifo indexes - ignoring any data stored
        /// </summary>
        public void Command_Portia_FlashFifoReset()
        {
            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaFlashFifoReset, null);
            // Flash FIFO reset waits up to 10 s for confirmation.
            this.Transcieve(cmd, PacketCode.CommandSucceded, 10 * 1000U, this.DeviceDefaultRetries);
        }

        /// <summary>
        /// Portia reset: Equivalent to disconnecting the power and then applying power.
        /// </summary>
        public void Command_Portia_FlashReset()
        {
            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaFlashReset, null);
            // A full device reset may take up to 30 s before the success reply arrives.
            this.Transcieve(cmd, PacketCode.CommandSucceded, (30 * 1000U), this.DeviceDefaultRetries);
        }

        /// <summary>
        /// Erases the Flash memory returning the flash Fifo status to corresponding to a newly erased part.
        /// This function takes a long time to execute (tens of seconds). The only way to inform the client that it has completed its operation, is to return the status.
        /// </summary>
        public void Command_Portia_FlashFifoEraseFast()
        {
            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaFlashFifoEraseFast, null);
            // Fast erase runs for tens of seconds, and the success reply is the only completion
            // signal, hence the 30 s timeout.
            this.Transcieve(cmd, PacketCode.CommandSucceded, (30 * 1000U), this.DeviceDefaultRetries);
        }

        /// <summary>
        /// The mobile device must preform an RTC reset of the internal GUID clock in order for the portia back end system to interpret 
        /// this as a RTU. An RTU must be only considered as being able to clear Audit faults in a guide whereby the PMD has been considered to be faulted.
        /// </summary>
        /// <param name="miliSecs">time in milli seconds to advance RTC</param>
        public void Command_Portia_TimeAdvance(uint miliSecs)
        {
            List<object> cmdData = new List<object>(0);
            cmdData.Add(miliSecs);
            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaTimeAdvance, cmdData);
            this.Transcieve(cmd, PacketCode.CommandSucceded, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
        }

        /// <summary>
        /// Run RAM Test
        /// This command is time consuming
        /// </summary>
        public void Command_Portia_RAMTest()
        {
            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaRAMTest, null);
            // RAM test is allowed up to 600 s (10 minutes) before timing out.
            this.Transcieve(cmd, PacketCode.CommandSucceded, 600 * 1000, this.DeviceDefaultRetries);
        }

        /// <summary>
        /// Run Flash Test
        /// This command is time consuming
        /// </summary>
        public void Command_Portia_FlashTest()
        {
            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaFlashTest, null);
            // Flash test is allowed up to 600 s (10 minutes) before timing out.
            this.Transcieve(cmd, PacketCode.CommandSucceded, 600 * 1000, this.DeviceDefaultRetries);
        }

        /// <summary>
        /// Test LAN / Ethernet PCB by pinging a specified IP.
        /// </summary>
        /// <param name="ip">IP to ping</param>
        /// <param name="retries">Number of retries to ping</param>
        /// <returns>Ping result</returns>
        public PING_RESULT Command_Portia_PingTest(string ip, ushort retries)
        {
            PING_RESULT retPingResult = PING_RESULT.PR_NO_REPLY;
            List<object> cmdData = new List<object>(0);
            cmdData.Add(retries);
            cmdData.Add(ip);
            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaPingTest, cmdData);
            Packet res = this.Transcieve(cmd, PacketCode.GeneralResponePortiaPingTest, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
            // No reply leaves the default PR_NO_REPLY result.
            if (res != null)
                retPingResult = (PING_RESULT)res.RetrieveInt16();

            return retPingResult;
        }

        /// <summary>
        /// Start/Stop LCD Test , for both PC and Portia side
        /// </summary>
        /// <param name="isStart">To start set to true, to exit set to false</param>
        public void Command_Portia_LcdTest(bool isStart)
        {
            List<object> cmdData = new List<object>(0);
            cmdData.Add((byte)(isStart ? 1 : 0));
            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaLcdTest, cmdData);
            this.Transcieve(cmd, PacketCode.CommandSucceded, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
        }

        /// <summary>
        /// Send a number of packets of a certain size via TCP/IP stack to a PC
        /// </summary>
        /// <param name="numPackets">The number of packets to send</param>
        /// <param name="packetsSize">The size of the packet in Bytes</param>
        public void Command_Portia_TcpTest(ushort numPackets, ushort packetsSize)
        {
            List<object> cmdData = new List<object>(2);
            cmdData.Add(numPackets);
            cmdData.Add(packetsSize);
            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaTcpTest, cmdData);
            // Transmit only; the packets are sent by the device to the PC and this call does not
            // wait for them.
            this.Transmit(cmd, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
        }

        #endregion Command functions - General

        #region Parameter Commands Functions

        /// <summary>
        /// Function for Get Param By index !!!
        /// (This is the opposite in min68 and google code that the index is the param value)
        /// </summary>
        /// <param name="index"> the index to get</param>
        /// <returns>Param if found or null if not (if the param is autometically replaced, wo'nt be found)</returns>
        public override SEParam Command_Params_Get(ushort index)
        {
            return Command_Params_Get((PortiaParams)index);
        }

        public SEParam Command_Params_Get(PortiaParams param)
        {
            SEParam retVal = null;
            int paramIntVal = (int)param;

            // Index 0 skips the virtual-to-real mapping and is read straight from device index 0.
            if (paramIntVal == 0)
            {
                retVal = this.Command_Params_Get_Real((ushort)paramIntVal);
            }
            else
            {
                // Callers use the stable virtual index; the real device index depends on the
                // firmware version. A negative result means the parameter is absent on this
                // version, and null is returned.
                int realIndex = DBParameterVersion.Instance.GetParamRealIndex((ushort)paramIntVal, DeviceType.PORTIA, this.DeviceSWVersion);
                if (realIndex >= 0)
                    retVal = this.Command_Params_Get_Real((ushort)realIndex);

                if (retVal != null)
                    retVal.Index = (ushort)param;
            }

            return retVal;
        }

        public override SEParam[] Command_Params_Get(ushort[] indices)
        {
            // A null list raises NullReferenceException explicitly; an empty list throws a plain
            // Exception.
            if (indices == null)
                throw new NullReferenceException("Parameter List to set is null!");

            if (indices.Length <= 0)
                throw new Exception("Parameter List to set is empty!");

            List<PortiaParams> paramsList = new List<PortiaParams>(0);

            for (int i = 0, size_1 = indices.Length; i < size_1; i++)
            {
                paramsList.Add((PortiaParams)indices[i]);
            }

            return this.Command_Params_Get(paramsList.ToArray());
        }

        public SEParam[] Command_Params_Get(PortiaParams[] paramList)
        {
            if (paramList == null)
                throw new NullReferenceException("Parameter List to set is null!");

            if (paramList.Length <= 0)
                throw new Exception("Parameter List to set is empty!");

            int size = paramList.Length;
            List<ushort> realIndices = new List<ushort>(0);
            List<PortiaParams> askedParams = new List<PortiaParams>(0);

            for (int i = 0; i < size; i++)
            {
                PortiaParams param = paramList[i];
                // Parameters unmapped on this firmware are dropped silently, so the result can be
                // shorter than the request and its positions need not match paramList.
                int realIndex = DBParameterVersion.Instance.GetParamRealIndex((ushort)param, DeviceType.PORTIA, this.DeviceSWVersion);
                if (realIndex >= 0)
                {
                    realIndices.Add((ushort)realIndex);
                    askedParams.Add(param);
                }
            }

            SEParam[] paramsArr = this.Command_Params_Get_Real(realIndices.ToArray());

            int paramsCount = paramsArr.Length;
            for (int i = 0; i < paramsCount; i++)
            {
                SEParam seParam = paramsArr[i];
                // As the single-parameter overload, each result carries the virtual index it was
                // asked by, found by its real index.
                if (seParam != null)
                    seParam.Index = (ushort)askedParams[realIndices.IndexOf(seParam.Index)];
            }

            return paramsArr;
        }

        /// <summary>
        /// Function for getting the param index by name !!!
        /// </summary>
        /// <param name="index"> the index of the param</param>
        /// <returns>param name</returns>
        public override String Command_Params_Get_Name(ushort index)
        {
            return Command_Params_Get_Name((PortiaParams)index);
        }

        public string Command_Params_Get_Name(PortiaParams param)
        {
            string retVal = null;

            int realIndex = DBParameterVersion.Instance.GetParamRealIndex((ushort)param, DeviceType.PORTIA, this.DeviceSWVersion);
            if (realIndex >= 0)
                retVal = Command_Params_Get_Name_Real((ushort)realIndex);

            return retVal;
        }

        /// <summary>
        /// Function for Get Param Info By index !!!
        /// This is the opposite in min68 and google code that the index is the param value
        /// (like the Command_Params_Get(ushort index) function)
        /// </summary>
        /// <param name="index">index - index of param</param>
        /// <returns>Param Info if found on device or null if not</returns>
        public override SEParamInfo Command_Params_Get_Info(ushort index)
        {
            return Command_Params_Get_Info((PortiaParams)index);
        }

        public SEParamInfo Command_Params_Get_Info(PortiaParams param)
        {
            SEParamInfo retVal = null;

            int realIndex = DBParameterVersion.Instance.GetParamRealIndex((ushort)param, DeviceType.PORTIA, this.DeviceSWVersion);
            if (realIndex >= 0)
                retVal = Command_Params_Get_Info_Real((ushort)realIndex);

            return retVal;
        }

        /// <summary>
        /// Function for Get Param count
        /// </summary>
        /// <returns>Param count</returns>
        public override int Command_Params_Get_Count()
        {
            return Command_Params_Get_Count_Real();
        }

        /// <summary>
        /// Function for single Param Set
        /// this functions relies on Portia than when setting param it will do an autoreset if needed 
        /// (all other Set will only send the command)
        /// </summary>
        /// <param name="param">param to set</param>
        public override void Command_Params_Set(SEParam param)
        {
            if (param == null)
                throw new NullReferenceException("No Parameter to send!");

            bool isResetRequired = false;

            int realIndex =
                DBParameterVersion.Instance.GetParamRealIndex(param.Index, DeviceType.PORTIA, this.DeviceSWVersion);

            // An unmapped parameter is ignored without error and without a reset.
            if (realIndex > -1)
            {
                isResetRequired =
                    DBParameterVersion.Instance.IsResetRequiredForParam(param.Index, DeviceType.PORTIA, this.DeviceSWVersion);

                // Overwrites the caller's object: after this call param.Index holds the real
                // device index.
                param.Index = (ushort)realIndex;

                this.Command_Params_Set_Real(param);

                if (isResetRequired)
                {
                    // Resets the device only when the version database flags this parameter, then
                    // waits for the reset delay plus the default post-reset sleep before further
                    // commands.
                    this.Command_Device_Reset(1000U + this.DeviceResetDelay);
                    System.Threading.Thread.Sleep (SLEEP_TIME_AFTER_RESET_DEFAULT + (int)this.DeviceResetDelay);
                }
            }
        }

        /// <summary>
        /// Function for not single Param Set !!!
        /// this functions do not rely on Portia than when setting multiple params it will do only ONE autoreset if needed (if we are sure that we won't do any More sets)
        /// if not call it as WORKING_PARAMS_OUT_OF_RESET
        /// </summary>
        /// <param name="param">param list to set</param>
        public override void Command_Params_Set(SEParam[] paramList)
        {
            if (paramList == null)
                throw new NullReferenceException("Parameter List to set is null!");

            // An empty array returns at once and, unlike the null case, causes no reset.
            if (paramList.Length <= 0)
                return;

            int size = paramList.Length;

            for (int i = 0; i < size; i++)
            {
                SEParam seParam = paramList[i];
                // Null entries are skipped here but still passed to Command_Params_Set_Real in the
                // array.
                if (seParam == null)
                    continue;

                int realIndex =
                    DBParameterVersion.Instance.GetParamRealIndex(seParam.Index, DeviceType.PORTIA, this.DeviceSWVersion);

                // If any parameter is unmapped the whole batch is abandoned without sending, yet
                // entries already visited keep their rewritten real index.
                if (realIndex < 0)
                    return;

                // Rewrites the caller's objects in place to the real index; calling twice with the
                // same array would map real indices again.
                seParam.Index = (ushort)realIndex;
            }

            this.Command_Params_Set_Real(paramList);

            // Unlike the single-parameter set, the device is always reset once after the batch,
            // whether or not any parameter requires it.
            this.Command_Device_Reset(this.DeviceResetDelay);
            System.Threading.Thread.Sleep (SLEEP_TIME_AFTER_RESET_DEFAULT + (int)this.DeviceResetDelay);
        }

        #endregion Parameter Commands Functions

        #region Private Commands

        /// <summary>
        /// Portia get MAC address
        /// </summary>
        /// <returns>The Portia MAC address</returns>
        public ulong Command_Portia_GetMacAddr()
        {
            ulong mac = 0;

            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaGetMacAddr, null);

            Packet res = this.Transcieve(cmd, PacketCode.GeneralResponsePortiaGetMacAddr, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
            if (res != null)
            {
                // The MAC arrives as two 32-bit words, high word first; e.g. 0x00000012 then
                // 0x34567890 gives 0x0000001234567890. No reply returns 0.
                mac = ((ulong)res.RetrieveUInt32()) << 32;
                mac |= res.RetrieveUInt32();
            }

            return mac;
        }

        /// <summary>
        /// Portia get LAN status, this is the detected status by portia
        /// </summary>
        /// <returns>see "DalvoLinLANStatus" for more info</returns>
        public DalvoLinLANStatus Command_Portia_GetLANStatusDetected()
        {
            DalvoLinLANStatus status = null;

            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaGetLANStatus, null);

            Packet res = this.Transcieve(cmd, PacketCode.GeneralResponsePortiaGetLANStatus, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
            if (res != null)
            {
                status = new DalvoLinLANStatus();
                status.IP = res.RetrieveUInt32();
                status.SubnetMask = res.RetrieveUInt32();
                status.DefaultGateway = res.RetrieveUInt32();
                status.DNSIP = res.RetrieveUInt32();
            }

            return status;
        }

        /// <summary>
        /// Portia get LAN status, this is by the parameters LAN
        /// </summary>
        /// <returns>see "DalvoLinLANStatus" for more info</returns>
        public DalvoLinLANStatus Command_Portia_GetLANStatusParametered()
        {
            DalvoLinLANStatus status = null;

            SEParam ip = this.Command_Params_Get(PortiaParams.MY_IP);
            SEParam subnetMask = this.Command_Params_Get(PortiaParams.MY_SUBNETMASK_IP);
            SEParam gateway = this.Command_Params_Get(PortiaParams.MY_GATEWAY_IP);
            SEParam dns = this.Command_Params_Get(PortiaParams.MY_DNS_IP);

            // Returns null unless all four parameters exist on this firmware; the parameter
            // strings are converted to the same uint form the device reports in
            // Command_Portia_GetLANStatusDetected.
            if ((ip != null) && (subnetMask != null) && (gateway != null) && (dns != null)) {
                status = new DalvoLinLANStatus();
                status.IP = Utils.ConvertToIP(ip.GetParamAsString());
                status.SubnetMask = Utils.ConvertToIP(subnetMask.GetParamAsString());
                status.DefaultGateway = Utils.ConvertToIP(gateway.GetParamAsString());
                status.DNSIP = Utils.ConvertToIP(dns.GetParamAsString());
            }
            return status;
        }

        /// <summary>
        /// Get Portia Ethernet status
        /// </summary>
        /// <returns>1-link is up, 0-not connected</returns>
        public int Command_Portia_EthernetStatus()
        {
            int retConnStatus = 0;

            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaEthernetStatus, null);

            Packet res = this.Transcieve(cmd, PacketCode.GeneralResponeCommandPortiaEthernetStatus, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);

            if (res != null)
            {
                retConnStatus = res.RetrieveInt16();
            }

            return retConnStatus;
        }

        /// <summary>
        /// Portia gets Flash Fifo status
        /// </summary>
        /// <returns>Flash Fifo status as string</returns>
        public string Command_Portia_FlashFifoStatus()
        {
            string retFlashStatus = null;

            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaFlashFifoStatus, null);

            Packet res = this.Transcieve(cmd, PacketCode.GeneralResponeCommandPortiaFlashFifoStatus, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);

            if (res != null)
            {
                ushort curFifoIdx = res.RetrieveUInt16();
                ushort curCAT = res.RetrieveUInt16();
                uint curLogAddr = res.RetrieveUInt32();
                uint curPhyAddr = res.RetrieveUInt32();
                ushort curRead = res.RetrieveUInt16();
                ushort curWrite = res.RetrieveUInt16();
                // Field order follows the reply layout: FIFO index, CAT, logical address, physical
                // address, read index, write index.
                retFlashStatus = "Flash Status: "
                    + curFifoIdx + ", "
                    + curCAT + ", "
                    + curLogAddr + ", "
                    + curPhyAddr + ", "
                    + curRead + ", "
                    + curWrite;
            }

            return retFlashStatus;
        }

        /// <summary>
        /// Function to Activate the Portia slave detection process
        /// </summary>
        /// <param name="isSetSlaves">
        /// Either retreive the slaves log or set the slaves.
        /// - set true to retrieve the slaves log
        /// - set false to set the slaves (from the found on the slaves log)
        /// NOTE: This 2nd argument was never used by Portia.
        /// </param>
        public void Command_Portia_SlaveDetect(bool isSetSlaves)
        {
            List<object> cmdData = new List<object>(0);
            cmdData.Add((byte)(isSetSlaves ? 1 : 0));

            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaSlaveDetect, cmdData);

            this.Transcieve(cmd, PacketCode.CommandSucceded, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
        }

        /// <summary>
        /// Function to Activate the Portia slave detection process
        /// </summary>
        /// <param name="numSlaves">Number of slaves detected</param>
        /// <param name="progress">Progress of the slaves detection</param>
        /// <returns>True - Ongoing Slave detection process, False - Ended</returns>
        public bool Command_Portia_SlaveDetectStatus(ref int numSlaves, ref float progress)
        {
            bool isOnGoing = false;

            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaSlaveDetectStatus,null);

            Packet res = this.Transcieve(cmd, PacketCode.GeneralResponeCommandPortiaSlaveDetectStatus, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);

            if (res != null)
            {
                ushort onGoing = res.RetrieveUInt16();
                // numSlaves and progress are changed only when a reply arrives; otherwise the
                // caller's values remain.
                numSlaves = res.RetrieveUInt16();
                ushort sofarCount = res.RetrieveUInt16();
                ushort fullCount = res.RetrieveUInt16();

                if (onGoing == 1)
                {
                    // Percentage of items done; e.g. 30 of 120 gives 25.0. A fullCount of 0 yields
                    // Infinity or NaN rather than an exception, since the division is float.
                    progress = (float)(sofarCount * 100) / fullCount;
                    isOnGoing = true;
                }
                else
                {
                    progress = 100;
                    isOnGoing = false;
                }
            }

            return isOnGoing;
        }

        /// <summary>
        /// Function to Activate the Portia slave detection process - Gemini version GF
        /// </summary>
        /// <param name="isSetSlaves">
        /// Either retreive the slaves log or set the slaves.
        /// - set true to retrieve the slaves log
        /// - set false to set the slaves (from the found on the slaves log)
        /// NOTE: This 2nd argument was never used by Portia.
        /// </param>
        public void Command_Portia_SlaveDetect_Gemini(bool isSetSlaves)
        {
            List<object> cmdData = new List<object>(0);
            cmdData.Add((byte)(isSetSlaves ? 1 : 0));

            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaSlaveDetectGemini, cmdData);

            this.Transcieve(cmd, PacketCode.CommandSucceded, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
        }

        /// <summary>
        /// Function to Activate the Portia slave detection process - Gemini version GF
        /// </summary>
        /// <param name="numSlaves">Number of slaves detected</param>
        /// <param name="progress">Progress of the slaves detection</param>
        /// <returns>True - Ongoing Slave detection process, False - Ended</returns>
        public bool Command_Portia_SlaveDetectStatus_Gemini(ref int numSlaves, ref float progress)
        {
            bool isOnGoing = false;

            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaSlaveDetectStatusGemini, null);

            Packet res = this.Transcieve(cmd, PacketCode.GeneralResponeCommandPortiaSlaveDetectStatusGemini, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);

            if (res != null)
            {
                ushort onGoing = res.RetrieveUInt16();
                numSlaves = res.RetrieveUInt16();
                ushort sofarCount = res.RetrieveUInt16();
                ushort fullCount = res.RetrieveUInt16();

                if (onGoing == 1)
                {
                    // Same calculation as the non-Gemini status: e.g. 30 of 120 gives 25.0, and
                    // fullCount 0 gives Infinity or NaN.
                    progress = (float)(sofarCount * 100) / fullCount;
                    isOnGoing = true;
                }
                else
                {
                    progress = 100;
                    isOnGoing = false;
                }
            }

            return isOnGoing;
        }

        /// <summary>
        /// Function to Get the Portia P OK Status
        /// </summary>
        /// <returns>Two status values, null if not supported or no response</returns>
        public int[] Command_Portia_Get_P_OK()
        {
            int[] retArr = null;

            // CheckVersion...
            if (this.DeviceSWVersion <= new SWVersion(2, 38)) // CRITICAL NOT DEFINED
                return null;

            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaGet_P_OK, null);
            Packet res = this.Transcieve(cmd, PacketCode.GeneralResponeCommandPortiaGet_P_OK, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);

            if (res != null)
            {
                retArr = new int[2];
                retArr[0] = res.RetrieveUInt16();
                retArr[1] = res.RetrieveUInt16();
            }

            return retArr;
        }

        /// <summary>
        /// Function to Get the Portia S OK status
        /// </summary>
        /// <returns>Status, UNKNOWN if not valid</returns>
        public S_OK_STATUS Command_Portia_Get_S_OK()
        {
            S_OK_STATUS ret = S_OK_STATUS.UNKNOWN;

            // CheckVersion...
            if (this.DeviceSWVersion <= new SWVersion(2, 38)) // CRITICAL NOT DEFINED
                return ret;

            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaGet_S_OK, null);
            Packet res = this.Transcieve(cmd, PacketCode.GeneralResponeCommandPortiaGet_S_OK, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);

            if (res != null)
            {
                ushort val = res.RetrieveUInt16();
                ret = (S_OK_STATUS)val;
            }

            return ret;
        }

        /// <summary>
        /// Function to Gets the Energy and KL sense Status
        /// </summary>
        /// <returns>see SEEnergyStatus</returns>
        public SEEnergyStatus Command_Portia_Get_EnergyStatus()
        {
            SEEnergyStatus ret = null;

            // CheckVersion...
            if (this.DeviceSWVersion <= new SWVersion(2, 38)) // CRITICAL NOT DEFINED
                return ret;

            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaGet_EnergyStatus, null);
            Packet res = this.Transcieve(cmd, PacketCode.GeneralResponeCommandPortiaGet_EnergyStatus, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);

            if (res != null)
            {
                float current10mV = res.RetrieveSingle();
                float current1V = res.RetrieveSingle();
                float currentKL = res.RetrieveSingle();
                float voltageKL = res.RetrieveSingle();

                ret = new SEEnergyStatus(current10mV, current1V, currentKL, voltageKL);
            }

            return ret;
        }

        /// <summary>
        /// Checks if the current Gemini type used supports the GF(Great Falls) option
        /// (It is assign to the type of this device (SEPortia) that needs to be Gemini)
        /// </summary>
        /// <returns>True if GF is detected false otherwise</returns>
        public bool Command_Portia_Gemini_Get_GF_Detected()
        {
            bool ret = false;

            // CheckVersion...
            if (this.DeviceSWVersion < new SWVersion(2, 38)) // CRITICAL NOT DEFINED
                return false;

            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaGemini_Get_GF_Detected, null);
            Packet res = this.Transcieve(cmd, PacketCode.GeneralResponeCommandPortiaGemini_Get_GF_Detected, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);

            if (res != null)
            {
                ret = ((res.RetrieveUInt16() == 1));
            }

            return ret;
        }

        public void Command_Portia_Gemini_Update_Error_Log()
        {
            // CheckVersion...
            if (this.DeviceSWVersion < new SWVersion(2, 38)) // CRITICAL NOT DEFINED
                return;

            int ErrorCountMAX = 5;
            string errorTimeFormat = "ERROR_LOG_{0}_TIME";
            string errorCodeFormat = "ERROR_LOG_{0}_CODE";
            List<PortiaParams> paramList = new List<PortiaParams>(0);

            for (int index = 0; index < ErrorCountMAX; index++)
            {
                // Enum.Parse throws ArgumentException if the PortiaParams enum lacks a member with
                // this built name (ERROR_LOG_1_TIME to ERROR_LOG_5_CODE).
                PortiaParams errorTimeIndex = (PortiaParams)Enum.Parse(typeof(PortiaParams), string.Format(errorTimeFormat, index + 1));
                PortiaParams errorCodeIndex = (PortiaParams)Enum.Parse(typeof(PortiaParams), string.Format(errorCodeFormat, index + 1));

                paramList.Add(errorTimeIndex);
                paramList.Add(errorCodeIndex);
            }

            // Prepare the params
            PortiaParams[] paramIndexs = paramList.ToArray();
            SEParam[] paramsArr = this.Command_Params_Get(paramIndexs);
            if (paramsArr != null)
            {
                // Any failure while reading the values (e.g. a null entry) is swallowed, leaving
                // whatever was cached up to that point.
                try
                {
                    int sz = paramsArr.Length;
                    // Times and codes are requested in alternating pairs; an odd count means a
                    // parameter failed to map and the pairing would shift, so nothing is cached.
                    if ((sz % 2) > 0) // The arr need to have an even number of elements
                        return;

                    for (int i = 0; i < sz; i += 2)
                    {
                        SEParam timeParam = paramsArr[i];
                        SEParam errorParam = paramsArr[i + 1];

                        uint errorCode = errorParam.ValueUInt32;
                        int errorTime = timeParam.ValueInt32;

                        // Each pair is inserted at the front, so after the loop the last pair read
                        // (ERROR_LOG_5) is at index 0 and is what GetNextError returns first.
                        this.LastErrorsList.Insert(0, errorCode);
                        // Holds only the time of the last pair processed, not the newest error
                        // time in general.
                        _lastErrorTime = errorTime;

                        if ((this.LastErrorTable.Count > 0) && (this.LastErrorTable.ContainsKey(errorCode)))
                        {
                            this.LastErrorTable[errorCode] = errorTime;
                        }
                        else
                        {
                            this.LastErrorTable.Add(errorCode, errorTime);
                        }

                        // Trims the list to ErrorCountMAX (5) entries by dropping the oldest; the
                        // table is never trimmed, so it keeps every code ever seen.
                        if (this.LastErrorsList.Count > ErrorCountMAX)
                        {
                            this.LastErrorsList.RemoveAt(ErrorCountMAX);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// This function informs if Portia has a Zigbee
        /// SW version 2.24 adds support for this command.
        /// To support previous SW version we use another method:
        ///  1 - first we ping portia (Path only)
        ///  2 - then if we get response it means Zigbee is there (or SW version < 2.24)
        ///  3 - else, Portia answers "path to destination not found" because it doesn't have Zigbee
        /// </summary>
        /// <returns>True if Zigbee is found in Portia false otherwise</returns>
        public bool Command_Portia_Get_ZB_Exists()
        {
            bool ret = true;

            // CheckVersion...
            if (this.DeviceSWVersion <= new SWVersion(2, 23)) // CRITICAL
                return ret;

            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaGet_ZB_Exists, null);
            Packet res = this.Transcieve(cmd, PacketCode.CommandSucceded, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);

            // No response - No Zigbee
            ret = (res != null);

            return ret;
        }

        /// <summary>
        /// This function origins from parameters
        /// since different versions of portia uses different params this hide the differences in an enum
        /// </summary>
        /// <returns>Device Zone</returns>
        public Zones Command_Portia_Get_Zone()
        {
            Zones ret = Zones.None;

            try
            {
                SEParam SETUP_COUNTRY_NORTH_AMERICA_ZONE = this.Command_Params_Get(PortiaParams.SETUP_COUNTRY_NORTH_AMERICA_ZONE);
                SEParam SETUP_COUNTRY_EUROPE_ZONE = this.Command_Params_Get(PortiaParams.SETUP_COUNTRY_EUROPE_ZONE);
                SEParam SETUP_COUNTRY_APAC_ZONE = this.Command_Params_Get(PortiaParams.SETUP_COUNTRY_APAC_ZONE);
                SEParam SETUP_COUNTRY_ALL_ZONES = this.Command_Params_Get(PortiaParams.SETUP_COUNTRY_ALL_ZONES);

                int SETUP_COUNTRY_NORTH_AMERICA_ZONE_value = (SETUP_COUNTRY_NORTH_AMERICA_ZONE == null) ? 0 : (int)SETUP_COUNTRY_NORTH_AMERICA_ZONE.ValueUInt32;
                int SETUP_COUNTRY_EUROPE_ZONE_value = (SETUP_COUNTRY_EUROPE_ZONE == null) ? 0 : (int)SETUP_COUNTRY_EUROPE_ZONE.ValueUInt32;
                int SETUP_COUNTRY_APAC_ZONE_value = (SETUP_COUNTRY_APAC_ZONE == null) ? 0 : (int)SETUP_COUNTRY_APAC_ZONE.ValueUInt32;
                int SETUP_COUNTRY_ALL_ZONES_value = (SETUP_COUNTRY_ALL_ZONES == null) ? 0 : (int)SETUP_COUNTRY_ALL_ZONES.ValueUInt32;

                // The all-zones flag overrides the individual region flags.
                if (SETUP_COUNTRY_ALL_ZONES_value == 1)
                {
                    ret = Zones.All;
                }
                else
                {
                    // Bit mask of the three region flags: North America = 1, Europe = 2, APAC = 4;
                    // e.g. Europe and APAC both set gives 6. A missing parameter counts as 0.
                    int zoneMaskMix = SETUP_COUNTRY_NORTH_AMERICA_ZONE_value + SETUP_COUNTRY_EUROPE_ZONE_value * 2 + SETUP_COUNTRY_APAC_ZONE_value * 4;
                    try
                    {
                        // Casting an int to an enum never throws, so a value with no named Zones
                        // member is returned as is.
                        ret = (Zones)zoneMaskMix;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }

            return ret;
        }

        /// <summary>
        /// Use this method to lock access to the Portia. 
        /// This is primarly to avoid the case where the authorization communications can conflict with the pipeline processing.
        /// </summary>
        /// <param name="enabled">Enabled or disabled, true to enable</param>
        /// <param name="blockingTimeoutInMiliSec">Auto release timeout in miliSec</param>
        public void Command_Portia_Lock(bool enabled, uint blockingTimeoutInMiliSec)
        {
            List<object> cmdData = new List<object>(0);

            ushort lockVal = enabled ? (ushort)1 : (ushort)0;
            cmdData.Add(lockVal);
            // Second lock field is fixed at uint.MaxValue - 4 (0xFFFFFFFB); it is sent with every
            // lock and unlock request.
            cmdData.Add(uint.MaxValue - 4);
            cmdData.Add(blockingTimeoutInMiliSec);

            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaLock, cmdData);
            // Sent with Transmit rather than Transcieve, so no reply is awaited or checked.
            this.Transmit(cmd, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
        }

        /// <summary>
        /// Use this command to determine whether Portia is currently locked.
        /// </summary>
        /// <returns>Lock state</returns>
        public bool Command_Portia_IsLocked()
        {
            bool isLocked = false;

            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaIsLocked, null);
            Packet res = this.Transcieve(cmd, PacketCode.GeneralResponeCommandPortiaIsLocked, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);

            if (res != null)
            {
                try
                {
                    ushort locked = res.RetrieveUInt16();
                    isLocked = (locked == 1);
                }
                catch (Exception)
                {
                }
            }

            return isLocked;
        }

        public void Command_Portia_SetRTC(DateTime localTime, uint gmtOffsetInSecs)
        {
            List<object> cmdData = new List<object>(0);
            // The device clock receives UTC seconds since 1970 plus a separate GMT offset, so the
            // local time is converted first; ToUniversalTime treats an Unspecified DateTime as
            // local.
            DateTime utcTime = localTime.ToUniversalTime();
            uint timeStampUtc = Utils.DateToTimestamp1970(utcTime);

            cmdData.Add(timeStampUtc);

            MemoryStream ms = new MemoryStream();
            BinaryWriter bWriter = new BinaryWriter(ms);
            BinaryReader bReader = new BinaryReader(ms);
            bWriter.Write(gmtOffsetInSecs);
            ms.Position = 0;
            // Reinterprets the unsigned offset's four bytes as a signed Int32 by writing and
            // reading them back through a little-endian BinaryWriter/BinaryReader pair; for
            // example 0xFFFFF1F0 (4294963696) comes back as -3600, so callers can pass a negative
            // GMT offset as its two's-complement uint.
            int gmtOffsetSigned = bReader.ReadInt32();

            cmdData.Add(gmtOffsetSigned);

            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaSetRTC, cmdData);
            this.Transcieve(cmd, PacketCode.CommandSucceded, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
        }

        public void Command_Portia_SetZB(ushort panID, uint scanChannel)
        {
            List<object> cmdData = new List<object>(0);

            cmdData.Add(panID);
            cmdData.Add(scanChannel);

            Packet cmd = this.BuildCommand(PacketCode.CommandPortiaSetZB, cmdData);
            // Zigbee settings wait up to 10 s for confirmation.
            this.Transcieve(cmd, PacketCode.CommandSucceded, 10 * 1000, this.DeviceDefaultRetries);
        }

        #endregion Private Commands

        #region DeviceUpgradeData region

        public override SWVersion Command_Device_Version()
        {
            SWVersion retVersion = new SWVersion();

            // Reads raw device indices 1 and 2 without mapping, since the mapping itself needs the
            // version; uint.Parse throws on a non-numeric value and a missing parameter leaves
            // that part at 0.
            SEParam major = Command_Params_Get_Real((ushort)1);
            SEParam minor = Command_Params_Get_Real((ushort)2);

            string majorVer = major != null ? major.GetParamAsString() : null;
            string minorVer = minor != null ? minor.GetParamAsString() : null;
            if (majorVer != null)
                retVersion.Major = uint.Parse(majorVer);
            if (minorVer != null)
                retVersion.Minor = uint.Parse(minorVer);

            return retVersion;
        }

        #region Upgrade

        public override void UpgradeState_VerifyCompliance(UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList, List<DeviceVersionInfo> deviceUpgradeVersionList, List<DeviceCompatbilityItem> deviceCompatabilityList)
        {
            if ((stateData == null) || (deviceVersionList == null) || (deviceUpgradeVersionList == null) || (deviceCompatabilityList == null))
                return;

            // Get Data
            PortiaVersionInfo originalVersion = (PortiaVersionInfo)deviceVersionList[0];
            PortiaVersionInfo upgradeVersion = (PortiaVersionInfo)deviceUpgradeVersionList[0];
            List<PortiaCompatibilityItem> portiaCompatabilityList = new List<PortiaCompatibilityItem>(0);
            int compCount = deviceCompatabilityList.Count;
            for (int i = 0; i < compCount; i++)
            {
                portiaCompatabilityList.Add((PortiaCompatibilityItem)deviceCompatabilityList[i]);
            }

            bool isConnectedRemotly = this.CommManager.ConnectedRemotely.HasValue ? this.CommManager.ConnectedRemotely.Value : false;

            // Identical versions end the upgrade at once without saving or changing parameters.
            if (originalVersion.Equals(upgradeVersion))
            {
                stateData.UpgradeState = UpgradeState.Finished;
            }
            else
            {
                PortiaCompatibilityItem portiaCompabilityItem = null;
                foreach (PortiaCompatibilityItem pci in portiaCompatabilityList)
                {
                    foreach (CompatiblePortiaVersion item in pci.PortiaVersions)
                    {
                        if (originalVersion.Equals(item.PortiaVersion))
                        {
                            // Found a compatible entry but remote upgrades of this version are
                            // disallowed while connected remotely, so the upgrade is refused.
                            if (!item.AllowRemoteUpgrade && isConnectedRemotly)
                            {
                                throw new Exception("ERROR: Cannot upgrade version-" + originalVersion.ToString() + "remotly");
                            }

                            portiaCompabilityItem = pci;
                            break;
                        }
                    }

                    if (portiaCompabilityItem != null)
                    {
                        break;
                    }
                }

                // No compatibility entry lists the current version, so the upgrade file cannot be
                // applied.
                if (portiaCompabilityItem == null)
                    throw new Exception("ERROR: SUF not compatible with Portia version - (" + originalVersion.ToString() + ")");

                stateData.PortiaCompatibiltyItem = portiaCompabilityItem;
                stateData.OriginalPortiaVersion = originalVersion;

                stateData.UpgradeState = UpgradeState.SaveParamaeters;
            }
        }

        public override void UpgradeState_SaveParameters(UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList, uint? sufVersion)
        {
            if ((stateData == null) || deviceVersionList == null)
                return;

            // Get Data
            PortiaVersionInfo originalVersion = (PortiaVersionInfo)deviceVersionList[0];
            // A version change since compliance was checked sets the state back, and nothing is
            // saved.
            if (!originalVersion.Equals(stateData.OriginalPortiaVersion))
            {
                stateData.UpgradeState = UpgradeState.VerifyCompliance;
                return;
            }


            // Saved Params
            stateData.SavedParameters = new List<ParamaeterPair>();

            foreach (int paramRealIndex in stateData.PortiaCompatibiltyItem.RestoreParams)
            {
                string currentValueForRestore;

                int virtualIndex = paramRealIndex;

                // Restore indices are real device indices; without a package version they are
                // mapped back to virtual indices for the current firmware, and if unmapped the
                // real index is used as is.
                if (sufVersion.HasValue == false)
                {
                    ushort? paramVirtualIndex = DBParameterVersion.Instance.GetParamVirtualIndex(paramRealIndex, DeviceType.PORTIA, this.DeviceSWVersion);
                    if (paramVirtualIndex != null)
                    {
                        virtualIndex = paramVirtualIndex.Value;
                    }
                }

                // *** CURRENT VALUE ***
                // 1. Get current value (virtual index)
                SEParam param = this.Command_Params_Get((PortiaParams)virtualIndex);
                // Throws NullReferenceException when the parameter is absent on this firmware.
                currentValueForRestore = param.GetParamAsString();

                // 2. Save in XML
                ParamaeterPair pp = new ParamaeterPair();
                pp.Index = virtualIndex;
                pp.Value = currentValueForRestore;
                stateData.SavedParameters.Add(pp);
            }


            // Set Params before upgrade
            List<SEParam> realParamsBeforeList = new List<SEParam>(0);
            realParamsBeforeList.Clear();
            if (stateData.PortiaCompatibiltyItem.ParamatersToSetBeforeUpgrade != null)
            {
                foreach (ParamaeterPair pp in stateData.PortiaCompatibiltyItem.ParamatersToSetBeforeUpgrade)
                {
                    ushort paramIndex = (ushort)pp.Index;

                    Type paramType = DBParameterVersion.Instance.GetTypeOfParamPortia(paramIndex);
                    ParamType paramTypeEnum = SEParam.GetParamTypeByType(paramType);

                    SEParam newParam = null;
                    // Any other parameter type leaves newParam null, and null entries are skipped
                    // by the batch set.
                    switch (paramTypeEnum)
                    {
                        case ParamType.UINT32:
                            newParam = new SEParam(paramIndex, uint.Parse(pp.Value));
                            break;
                        case ParamType.FLOAT:
                            newParam = new SEParam(paramIndex, float.Parse(pp.Value));
                            break;
                        case ParamType.INT:
                            newParam = new SEParam(paramIndex, int.Parse(pp.Value));
                            break;
                        case ParamType.STRING:
                            newParam = new SEParam(paramIndex, pp.Value);
                            break;
                    }

                    realParamsBeforeList.Add(newParam);
                }
            }

            // Runs even with no pre-upgrade parameters; an empty array returns without a reset.
            this.Command_Params_Set(realParamsBeforeList.ToArray());

            stateData.UpgradeState = UpgradeState.UpgradeSoftware;
        }

        public override void UpgradeState_UpgradeSoftwareStatus(UpgradeStateData stateData, UpgradeXmlData upgradeXmlData)
        {
            if ((stateData == null) || (upgradeXmlData == null))
                return;

            // Prepare data
            UInt32 upgradeChecksun = 0;
            if (upgradeXmlData.UpgradeData.DataChecksum.HasValue)
            {
                upgradeChecksun = upgradeXmlData.UpgradeData.DataChecksum.Value;
            }

            uint orgTimeout = this.DeviceDefaultTimeout;
            // Upgrade packets get twice the normal timeout.
            this.DeviceDefaultTimeout = orgTimeout * 2;

            int indexToContinueFrom = 0;
            if (stateData.UpgradeBytesCompleted.HasValue)
            {
                indexToContinueFrom = stateData.UpgradeBytesCompleted.Value;
            }

            try {
                // A resumed upgrade continues from the bytes already written.
                this.DoUpgrade(indexToContinueFrom,
                               upgradeXmlData.UpgradeData.Data, 
                               upgradeXmlData.UpgradeData.Data.Length, 
                               0x0, 
                               upgradeChecksun, 
                               0,
                               this.UpgradeNotifier);
            }
            catch (Exception e)
            {
                // Save index to continue from ASAP
                stateData.UpgradeBytesCompleted = (int)e.Data[UPGRADE_EXCEPTION_DATA];
                this.DeviceDefaultTimeout = orgTimeout;

                throw e;
            }

            // A finished write starts the next pass from 0.
            stateData.UpgradeBytesCompleted = null;
            this.DeviceDefaultTimeout = orgTimeout;

            stateData.UpgradeState = UpgradeState.VerifyVersionAfterUpgrade;
        }

        public override void UpgradeState_VerifyVersionAfterUpgrade(UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList, ObneViaDevice extraCommDevice)
        {
            if ((stateData == null) || (deviceVersionList == null))
                return;

            // Get data
            PortiaVersionInfo currentVersion = (PortiaVersionInfo)deviceVersionList[0];
            PortiaVersionInfo upgradeVersion = (PortiaVersionInfo)deviceVersionList[1];

            bool isConnectedRemotly = this.CommManager.ConnectedRemotely.HasValue ? this.CommManager.ConnectedRemotely.Value : false;
            // The current address is kept as the fallback to use after the reset.
            stateData.PreviousPortiaAddress = this.ID;

            // Locally the reply is taken in singlecast mode because the address may change after
            // the upgrade; remotely the address is kept.
            if (!isConnectedRemotly)
                this.SetSinglecast();
            this.Command_Device_Reset(0);

            uint orgRetry = DeviceDefaultRetries;
            // Up to 50 retries give the device time to boot before the version read; the original
            // count is restored after it.
            DeviceDefaultRetries = 50;
            this._deviceSWVersion = this.Command_Device_Version();
            DeviceDefaultRetries = orgRetry;
            // Update virtual device
            currentVersion.MajorVersion = this.DeviceSWVersion.Major;
            currentVersion.MinorVersion = this.DeviceSWVersion.Minor;

            if (!currentVersion.Equals(upgradeVersion))
            {
                stateData.UpgradeState = UpgradeState.VerifyCompliance;
            }
            else
            {
                foreach (ParamaeterPair parmPair in stateData.SavedParameters)
                {
                    // Virtual index 0 is the device ID; it is written back first so the device
                    // regains its old address, which is then used for communication.
                    if (parmPair.Index == 0)
                    {
                        SEParam param = new SEParam((ushort)parmPair.Index, uint.Parse(parmPair.Value));
                        this.Command_Params_Set(param);
                        stateData.PreviousPortiaAddress = uint.Parse(parmPair.Value);
                        break;
                    }
                }

                // Throws InvalidOperationException if PreviousPortiaAddress has no value.
                this.ID = stateData.PreviousPortiaAddress.Value;

                stateData.UpgradeState = UpgradeState.ConfigureParamaeters;
            }
        }

        public override void UpgradeState_ConfigureParameters(UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList)
        {
            if ((stateData == null) || (deviceVersionList == null))
                return;

            bool isConnectedRemotly = this.CommManager.ConnectedRemotely.HasValue ? this.CommManager.ConnectedRemotely.Value : false;

            // Get data
            PortiaVersionInfo currentVersion = (PortiaVersionInfo)deviceVersionList[0];
            PortiaVersionInfo upgradeVersion = (PortiaVersionInfo)deviceVersionList[1];

            if (!currentVersion.Equals(upgradeVersion))
            {
                stateData.UpgradeState = UpgradeState.VerifyCompliance;
            }
            else
            {
                // Save before Changes
                List<SEParam> realParamsList = new List<SEParam>(0);

                // First writes back every saved value, then applies the compatibility item's
                // required changes; each batch ends with a device reset.
                foreach (ParamaeterPair pp in stateData.SavedParameters)
                {
                    ushort paramIndex = (ushort)pp.Index;
                    Type paramType = DBParameterVersion.Instance.GetTypeOfParamPortia(paramIndex);
                    ParamType paramTypeEnum = SEParam.GetParamTypeByType(paramType);

                    SEParam newParam = null;
                    switch (paramTypeEnum)
                    {
                        case ParamType.UINT32:
                            newParam = new SEParam(paramIndex, uint.Parse(pp.Value));
                            break;
                        case ParamType.FLOAT:
                            newParam = new SEParam(paramIndex, float.Parse(pp.Value));
                            break;
                        case ParamType.INT:
                            newParam = new SEParam(paramIndex, int.Parse(pp.Value));
                            break;
                        case ParamType.STRING:
                            newParam = new SEParam(paramIndex, pp.Value);
                            break;
                    }

                    realParamsList.Add(newParam);
                }

                this.Command_Params_Set(realParamsList.ToArray());


                // Set the changes
                realParamsList.Clear();
                foreach (ParamaeterPair pp in stateData.PortiaCompatibiltyItem.ParamatersToSet)
                {
                    ushort paramIndex = (ushort)pp.Index;
                    Type paramType = DBParameterVersion.Instance.GetTypeOfParamPortia(paramIndex);
                    ParamType paramTypeEnum = SEParam.GetParamTypeByType(paramType);

                    SEParam newParam = null;
                    switch (paramTypeEnum)
                    {
                        case ParamType.UINT32:
                            newParam = new SEParam(paramIndex, uint.Parse(pp.Value));
                            break;
                        case ParamType.FLOAT:
                            newParam = new SEParam(paramIndex, float.Parse(pp.Value));
                            break;
                        case ParamType.INT:
                            newParam = new SEParam(paramIndex, int.Parse(pp.Value));
                            break;
                        case ParamType.STRING:
                            newParam = new SEParam(paramIndex, pp.Value);
                            break;
                    }

                    realParamsList.Add(newParam);
                }

                this.Command_Params_Set(realParamsList.ToArray());

                stateData.UpgradeState = UpgradeState.Finished;

                // Locally the address is set again to the saved one after the resets; remotely the
                // existing address is kept.
                if (!isConnectedRemotly)
                    this.ID = stateData.PreviousPortiaAddress.Value;
            }
        }

        public override void UpgradeState_Finished(UpgradeStateData stateData, DeviceVersionInfo deviceVersion, DeviceVersionInfo upgradeVersion)
        {
            PortiaVersionInfo currentVersion = (PortiaVersionInfo)deviceVersion;
            PortiaVersionInfo upgradeVersionPortia = (PortiaVersionInfo)upgradeVersion;

            // A version differing from the target sends the state machine back to compliance
            // checking.
            if (!currentVersion.Equals(upgradeVersionPortia))
            {
                stateData.UpgradeState = UpgradeState.VerifyCompliance;
            }
        }

        #endregion Upgrade

        #endregion DeviceUpgradeData region
    }
}
