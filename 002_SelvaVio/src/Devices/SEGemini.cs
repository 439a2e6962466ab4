/*
 * Talks to one unit over the SDP packet layer inherited from ObneViaDevice. Parameter calls take
 * virtual indices (GeminiParams), translate them to the firmware's real indices through the
 * DBParameterVersion singleton, keyed on DeviceType.GEMINI and the current DeviceSWVersion, and
 * map results back. Because every translation depends on DeviceSWVersion, that version must be
 * known first, and the constructor reads it from the device when none is passed. Commands build a
 * packet with BuildCommand, send it with Transcieve and read any answer fields in a fixed order.
 * Static helpers decode telemetry bitmasks and DSP address offsets. The UpgradeState_ methods move
 * a shared UpgradeStateData from step to step, sending it back to VerifyCompliance whenever the
 * device version does not match what the step expects.
 */
using System;
using System.Collections.Generic;

using SelvaVio.Devices;
using SelvaVio.Data;
using SelvaVio.Records.Parameter;
using GalroMex.SDP;
using GalroMex.SDP.Packets.Base;
using BellaZa.Common;
using SelvaVio.Upgrade;
using SelvaVio.Upgrade.Data;
using SelvaVio.Upgrade.DeviceVersions.Base;
using SelvaVio.Upgrade.DeviceVersions.Info;
using SelvaVio.Upgrade.DeviceVersions.Compatibility;
using SelvaVio.Records.Status;

namespace SelvaVio.Devices
{
    #region SEGemini

    /// <summary>
    /// Base class for all Gemini based units.
    /// </summary>
    public class SEGemini : ObneViaDevice
    {
        #region Member Variables

        /// <summary>
        /// Power-section version exposed read-only by DeviceSWVersionPower; it is protected so
        /// derived device classes can set it.
        /// </summary>
        protected SWVersion _deviceSWVersionPwr;
        /// <summary>
        /// DSP index given at construction and exposed by DSPIndex; nothing in this class changes
        /// it afterwards.
        /// </summary>
        private uint _dspIndex = 0;

        //remote comms
        private uint _combiCardIndex = 0;

        #endregion Member Variables

        #region Properties

        /// <summary>
        /// Gets the Soft Ware Version of the Power section
        /// </summary>
        public SWVersion DeviceSWVersionPower { get { return _deviceSWVersionPwr; } }

        /// <summary>
        /// Returns the maximum amount of data which can be trasfered to or from the device on all methods
        /// </summary>
        public override uint DeviceMaxDataLength { get { return 480; } }

        /// <summary>
        /// Amount of time to wait before doing a device reset.
        /// </summary>
        public override uint DeviceResetDelay { get { return 200; } }

        public uint DSPIndex { get { return _dspIndex; } }

        public uint CombiCardIndex { get { return _combiCardIndex; } }
        #endregion Properties

        #region Constructor - Deconstructor

        /// <summary>
        /// Stores the unit's address and its DSP and combi card indices, then raises the default
        /// timeout. When no version is passed, it reads the version from the device at once, so
        /// constructing with a null version performs device I/O and needs a working commManager.
        /// The version must exist before any parameter call, because every virtual-to-real index
        /// lookup in this class is keyed on DeviceSWVersion.
        /// </summary>
        public SEGemini(uint address, uint dspIndex, uint combiCardIndex, CommManager commManager, object owner, SWVersion version)
            : base(commManager, owner, version)
        {
            // The address and timeout are assigned before the version read below, so they are
            // already in place when that read runs.
            this._address = address;
            this._combiCardIndex = combiCardIndex;
            this._dspIndex = dspIndex;

            DeviceDefaultTimeout = 10000; // PIC has to try quite hard to find the DSP if it's not present!

            // Command_Device_Version reads real parameter indices 1 to 3 without any index
            // mapping, which is why it can run before a version is known.
            if (version == null)
            {
                _deviceSWVersion = Command_Device_Version();
            }
        }

        #endregion Constructor - Deconstructor        

        #region Parameter Methods

        /// <summary>
        /// The paged get asks by real index; the database gives types by virtual index.
        /// </summary>
        protected override Type GetParamType(ushort index)
        {
            // A real index that has no virtual counterpart in this firmware version returns null,
            // so no type is reported for it.
            ushort? virtualIndex = Data.DBParameterVersion.Instance.GetParamVirtualIndex(index, DeviceType.GEMINI, this.DeviceSWVersion);
            return virtualIndex.HasValue ? Data.DBParameterVersion.Instance.GetTypeOfParamGemini(virtualIndex.Value) : null;
        }

        #endregion Parameter Methods

        #region Command Methods

        #region Telemetry Information Parsing Methods

        /// <summary>
        /// Maps the raw switch-state code to SwitchStates by exact value, not by testing bits. Any
        /// code not listed falls through to the initial CONNECTED_DONT_KNOW, so 43 and an unlisted
        /// code such as 5 give the same result. For example, 20 gives CONNECTED and 40 gives
        /// DISCONNECTED_DONT_KNOW.
        /// </summary>
        public static SwitchStates GetSwitchStateByIndex(int switchStateIndex)
        {
            SwitchStates ret = SwitchStates.CONNECTED_DONT_KNOW;
            switch (switchStateIndex)
            {
                //Disconnected
                case 0: //00000
                case 8: //01000
                case 32: //100000
                    ret = SwitchStates.DISCONNECTED;
                    break;

                //Connected
                case 20: //10100 -> 100 - Switch deviations 
                case 23://10111 -> 111 - Switch deviations 
                    ret = SwitchStates.CONNECTED;

                    break;

                //Disconnected - dont know
                case 40: //101000
                    ret = SwitchStates.DISCONNECTED_DONT_KNOW;

                    break;

                //Connected - dont know switch deviation
                case 43: //101011
                    ret = SwitchStates.CONNECTED_DONT_KNOW;

                    break;
            }

            return ret;
        }

        /// <summary>
        /// True when the bitwise AND of the flags and the test's enum value is positive. If that
        /// enum value has several bits set, any one of them being set in activeTests is enough.
        /// Example: test value 4 and activeTests 6 give 4 &amp; 6 = 4, so the result is true.
        /// </summary>
        public static bool IsTestActive(ActiveTests test, int activeTests)
        {
            return ((activeTests & (int)test) > 0);
        }

        /// <summary>
        /// Lists the positions of the set bits, lowest first. Zero or a negative mask returns null,
        /// and a positive mask always has at least one set bit, so callers never get an empty array
        /// from here. Example: 10 is "1010" in binary, so the loop runs over positions 0 to 3 and
        /// returns [1, 3].
        /// </summary>
        public static int[] GetActiveStringIndices(int activeStrings)
        {
            List<int> indices = null;

            //0 means no string index active.
            if (activeStrings <= 0)
                return null;

            // The binary string is used only for its length, which is one more than the position
            // of the highest set bit, so the loop reaches every set bit and no further.
            string binaryActiveStringBits = Convert.ToString(activeStrings, 2);

            for (int idx = 0, length = binaryActiveStringBits.Length; idx < length; idx++)
            {
                // Math.Pow returns a double; the cast back to int is exact here because, for a
                // positive int, idx never exceeds 30.
                int bit = (int)Math.Pow(2, idx);

                bool check = ((bit & activeStrings) > 0);
                if (check)
                {
                    if (null == indices)
                        indices = new List<int>(0);

                    indices.Add(idx);
                }
            }

            return indices != null ? indices.ToArray() : null;
        }

        /// <summary>
        /// Lists the clear bits among the low 16 positions, lowest first, and ignores bits above
        /// 15. A negative mask returns null, and zero returns all sixteen positions, 0 to 15.
        /// Example: 0xFFFE (65534) leaves only bit 0 clear and returns [0].
        /// </summary>
        public static int[] GetNonActiveStringIndices(int activeStrings)
        {
            List<int> indices = null;

            if (activeStrings < 0)
                return null;

            for (int idx = 0, length = 16; idx < length; idx++)
            {
                // Unlike the helpers around it, this one uses a shift and a fixed width of 16
                // instead of the binary string's length, so clear bits above the highest set bit
                // are included too. Example: a mask of 1 returns positions 1 to 15.
                int bit = 1 << idx;

                bool check = ((bit & activeStrings) > 0);
                if (!check)
                {
                    if (null == indices)
                        indices = new List<int>(0);

                    indices.Add(idx);
                }
            }

            // When all sixteen low bits are set, no index is collected. Only the exact value 65535
            // turns that into an empty array; a larger value whose low 16 bits are all set, such
            // as 0x1FFFF, still returns null.
            if (activeStrings == 65535 && null == indices)
            {
                indices = new List<int>(0);
            }

            return indices != null ? indices.ToArray() : null;
        }

        /// <summary>
        /// Applies the same decoding as GetActiveStringIndices to the assembled-strings mask: null
        /// for zero or a negative value, otherwise the set-bit positions. Example: 5 ("101") gives
        /// [0, 2].
        /// </summary>
        public static int[] GetAssembledStringIndices(int assembledStrings)
        {
            List<int> indices = null;

            //0 means no string index active.
            if (assembledStrings <= 0)
                return null;

            string binaryActiveStringBits = Convert.ToString(assembledStrings, 2);

            for (int idx = 0, length = binaryActiveStringBits.Length; idx < length; idx++)
            {
                int bit = (int)Math.Pow(2, idx);

                bool check = ((bit & assembledStrings) > 0);
                if (check)
                {
                    if (null == indices)
                        indices = new List<int>(0);

                    indices.Add(idx);
                }
            }

            return indices != null ? indices.ToArray() : null;
        }

        /// <summary>
        /// Tests one bit of the mask. StringIndex.COUNT, and any index at or beyond the binary
        /// length of the mask, return false before the bit is tested. Example: mask 4 is "100",
        /// length 3, so index 2 tests bit value 4 and returns true, while index 3 returns false by
        /// the length check.
        /// </summary>
        public static bool IsStringActive(StringIndex index, int activeStrings)
        {
            string binaryActiveStringBits = Convert.ToString(activeStrings, 2);

            int length = binaryActiveStringBits.Length;
            if (StringIndex.COUNT == index || (int)index >= length)
                return false;

            int bit = (int)Math.Pow(2, (int)index);
            return ((bit & activeStrings) > 0);
        }

        /// <summary>
        /// Performs the same check on the assembled-strings mask. Example: mask 6 ("110") gives
        /// true for indices 1 and 2 and false for 0; index 3 and StringIndex.COUNT return false
        /// through the early return.
        /// </summary>
        public static bool IsStringAssembled(StringIndex index, int assembledStrings)
        {
            string binaryActiveStringBits = Convert.ToString(assembledStrings, 2);

            int length = binaryActiveStringBits.Length;
            if (StringIndex.COUNT == index || (int)index >= length)
                return false;

            int bit = (int)Math.Pow(2, (int)index);
            return ((bit & assembledStrings) > 0);
        }

        #endregion Telemetry Information Parsing Methods

        /// <summary>
        /// Writes the combi index and the DSP index in binary one after the other, parses the
        /// joined digits as one number and moves it up 20 bits. Example: combi 2 ("10") and DSP 1
        /// ("1") give "101" = 5, and 5 &lt;&lt; 20 = 0x500000; combi 0 and DSP 1 give "01" = 1, so
        /// 0x100000. The two decoders below read only the last digit as the DSP index, so they give
        /// back the inputs only when dspIndex is 0 or 1.
        /// </summary>
        public static uint GetDSPAddressOffset(int combiIndex, int dspIndex)
        {
            uint retVal = 0;

            string combiIndexStr = Convert.ToString(combiIndex, 2);
            string dspIndexStr = Convert.ToString(dspIndex, 2);

            string combiDSPStr = combiIndexStr + dspIndexStr;

            // The joined value has to fit in 12 bits for the 20-bit shift to keep all of it inside
            // a uint; any higher bits are shifted out.
            retVal = Convert.ToUInt32(combiDSPStr, 2);

            //shift 20 Bits, for Ethernet offset
            retVal <<= 20;

            return retVal;
        }

        public static int GetCombiIndexFromDSPAddress(uint dspAddressOffset)
        {
            // Takes every binary digit of the shifted value except the last as the combi index.
            // Example: 0x500000 >> 20 = 5 ("101"), which gives "10", so the result is 2. An offset
            // below 1 << 21 (combi index 0) leaves no digit, which is 0.
            int shiftValue = ((int)dspAddressOffset) >> 20;
            string shiftBinaryValue = Convert.ToString(shiftValue, 2);
            int shiftBinaryValLen = shiftBinaryValue.Length;
            string combiIndexBitNum = shiftBinaryValue.Substring(0, shiftBinaryValLen - 1);
            int combiIndex = (combiIndexBitNum.Length > 0 ? Convert.ToInt32(combiIndexBitNum, 2) : 0);

            return combiIndex;

        }

        /// <summary>
        /// Reads the DSP index as the lowest binary digit of the offset shifted down 20 bits.
        /// Example: 0x500000 &gt;&gt; 20 = 5, "101", whose last digit gives 1; 0x200000 gives "10"
        /// and so 0. An offset below 0x100000 shifts to 0, whose string "0" still has one digit, so
        /// the result is 0.
        /// </summary>
        public static int GetDSPIndexFromDSPAddress(uint dspAddressOffset)
        {
            int shiftValue = ((int)dspAddressOffset) >> 20;
            string shiftBinaryValue = Convert.ToString(shiftValue, 2);
            int shiftBinaryValLen = shiftBinaryValue.Length;
            string dspIndexBitNum = shiftBinaryValue.Substring(shiftBinaryValLen - 1, 1);
            int dspIndex = Convert.ToInt32(dspIndexBitNum, 2);

            return dspIndex;

        }


        /// <summary>
        /// Retrieves a tuple of the parameters and parameter descriptions for all available parameter based on the index.
        /// </summary> 
        public override SEParam Command_Params_Get(ushort index)
        {
            // The ushort is taken as a virtual index and cast straight to GeminiParams; the
            // mapping to the real index happens in the overload below.
            return Command_Params_Get((GeminiParams)index);
        }

        /// <summary>
        /// Retrieves a tuple of the parameters and parameter descriptions for all available parameter based on the index.
        /// </summary>
        /// <param name="param">The <see cref="GeminiParams">enum</see> value of the param to retrieve from the device.</param>
        public SEParam Command_Params_Get(GeminiParams param)
        {
            // Reads one parameter by virtual index. Virtual index 0 is read at real index 0 with
            // no lookup. Any other index is translated for the current DeviceSWVersion and read,
            // and the returned SEParam gets the virtual value written back into its Index, so
            // callers receive the index they asked for.
            SEParam paramToRet = null;

            int virtualIndex = (int)param;

            //mind the clock parameter, it is pre-set by the driver to always have the same index.            
            if (virtualIndex == 0)
            {
                paramToRet = Command_Params_Get_Real((ushort)virtualIndex);
            }
            else
            {
                int realIndex = Data.DBParameterVersion.Instance.GetParamRealIndex((ushort)virtualIndex, DeviceType.GEMINI, this.DeviceSWVersion);

                paramToRet = Command_Params_Get_Real((ushort)realIndex);

                // The result's Index arrives as the real index. It is replaced only when a
                // parameter was returned; a null result is passed on as null.
                if (null != paramToRet)
                    paramToRet.Index = (ushort)param;
            }

            return paramToRet;
        }

        /// <summary>
        /// Retrieves a tuple of Parameters for all available parameters based on the index list.
        /// </summary> 
        public override SEParam[] Command_Params_Get(ushort[] indices)
        {
            // A null list throws NullReferenceException and an empty one throws Exception, whereas
            // the list overload of Command_Params_Set returns quietly on an empty list.
            if (null == indices)
                throw new NullReferenceException("Parameter List to set is null!");

            else if (indices.Length <= 0)
                throw new Exception("Parameter List to set is empty!");

            //convert to virtual index
            List<GeminiParams> paramList = new List<GeminiParams>(0);
            // Each ushort is only cast and treated as a virtual index, keeping the request order;
            // translation is left to the GeminiParams[] overload.
            for (int idx = 0, length = indices.Length; idx < length; idx++)
            {
                paramList.Add((GeminiParams)indices[idx]);
            }

            return Command_Params_Get(paramList.ToArray());
        }

        /// <summary>
        /// Retrieves a tuple of Parameters for all available parameters based on the index list.
        /// </summary>
        /// <param name="paramList">The <see cref="GeminiParams">enum</see> value of the params to retrieve from the device.</param>
        public SEParam[] Command_Params_Get(GeminiParams[] paramList)
        {
            // Translates every virtual index, fetches all of them with one Command_Params_Get_Real
            // call and maps each result back. Unlike the single-parameter overload, virtual index
            // 0 gets no special case here and goes through the lookup like any other.
            if (null == paramList)
                throw new NullReferenceException("Parameter List to set is null!");

            else if (paramList.Length <= 0)
                throw new Exception("Parameter List to set is empty!");

            int count = paramList.Length;

            //convert to real index
            List<ushort> indices = new List<ushort>(0);
            // askedList runs in step with indices, position for position, so the position of a
            // real index in indices points at the virtual index it came from.
            List<GeminiParams> askedList = new List<GeminiParams>(0);
            for (int idx = 0; idx < count; idx++)
            {
                GeminiParams vIndex = paramList[idx];

                int realIndex = Data.DBParameterVersion.Instance.GetParamRealIndex((ushort)vIndex, DeviceType.GEMINI, this.DeviceSWVersion);

                // A parameter this firmware lacks (-1) has no type in the paged get, which leaves
                // it out.
                indices.Add((ushort)realIndex);
                askedList.Add(vIndex);
            }

            SEParam[] paramArray = Command_Params_Get_Real(indices.ToArray());

            //convert back to virtual index, found by the device index of each result
            int arrayCount = paramArray.Length;
            for (int idx = 0; idx < arrayCount; idx++)
            {
                SEParam param = paramArray[idx];

                // IndexOf returns the first position holding that real index. Example: a request
                // [A, B] maps to real [7, 9]; a result with Index 9 is found at position 1 and
                // renamed B. If two requested entries map to the same real index, both results
                // take the virtual index listed first.
                if (null != param)
                    param.Index = (ushort)askedList[indices.IndexOf(param.Index)];
            }


            return paramArray;
        }

        /// <summary>
        /// Retrieves the parameter descriptions based on the parameter index.
        /// </summary> 
        public override string Command_Params_Get_Name(ushort index)
        {
            return Command_Params_Get_Name((GeminiParams)index);
        }

        /// <summary>
        /// Retrieves the parameter descriptions based on the parameter index.
        /// </summary>
        /// <param name="param">The <see cref="GeminiParams">enum</see> value of the param to retrieve from the device.</param>
        public string Command_Params_Get_Name(GeminiParams param)
        {
            // The real index is looked up for the current DeviceSWVersion, and the name is read
            // from the device at that index and returned as it comes.
            int realIndex = Data.DBParameterVersion.Instance.GetParamRealIndex((ushort)param, DeviceType.GEMINI, this.DeviceSWVersion);

            return Command_Params_Get_Name_Real((ushort)realIndex);
        }

        /// <summary>
        /// Retrieves a tuple of the parameters info for all available parameter based on the index.
        /// </summary> 
        public override SEParamInfo Command_Params_Get_Info(ushort index)
        {
            return Command_Params_Get_Info((GeminiParams)index);
        }

        /// <summary>
        /// Retrieves a tuple of the parameters info for all available parameter based on the index.
        /// </summary>
        /// <param name="param">The <see cref="GeminiParams">enum</see> value of the param to retrieve from the device.</param>
        public SEParamInfo Command_Params_Get_Info(GeminiParams param)
        {
            // Uses the same translation as the name lookup; unlike Command_Params_Get, no virtual
            // index is written back onto the result here.
            int realIndex = Data.DBParameterVersion.Instance.GetParamRealIndex((ushort)param, DeviceType.GEMINI, this.DeviceSWVersion);

            return Command_Params_Get_Info_Real((ushort)realIndex);
        }

        /// <summary>
        /// Returns the amount of parameters available for the device
        /// </summary>       
        public override int Command_Params_Get_Count()
        {
            // Returns whatever count the device reports, with no translation through
            // DBParameterVersion.
            return Command_Params_Get_Count_Real();
        }

        /// <summary>
        /// Sets the tuple of Parameters for all available parameters based on the index param.
        /// </summary>
        public override void Command_Params_Set(SEParam param)
        {

            // Writes one parameter given by virtual index. A null param throws; an index with no
            // real mapping (-1) sends nothing and returns without error. Otherwise the caller's
            // SEParam has its Index changed to the real index and is written. The device is reset,
            // and the thread sleeps, only when the database marks that parameter as needing a
            // reset.
            if (null == param)
                throw new NullReferenceException("No Parameter to send!");

            bool reset = false;

            //convert to real index
            int realIndex = Data.DBParameterVersion.Instance.GetParamRealIndex(param.Index, DeviceType.GEMINI, this.DeviceSWVersion);
            if (realIndex > -1)
            {
                // The reset flag is looked up while param.Index still holds the virtual index;
                // doing it after the next line would query the database with the real index
                // instead.
                reset = Data.DBParameterVersion.Instance.IsResetRequiredForParam(param.Index, DeviceType.GEMINI, this.DeviceSWVersion);

                param.Index = (ushort)realIndex;

                Command_Params_Set_Real(param);
                if (reset)
                {
                    Command_Device_Reset(0);

                    // Thread.Sleep counts milliseconds, so the wait is
                    // SLEEP_TIME_AFTER_RESET_DEFAULT plus the 200 from DeviceResetDelay, and it
                    // blocks the calling thread for that whole time.
                    System.Threading.Thread.Sleep(SLEEP_TIME_AFTER_RESET_DEFAULT + (int)DeviceResetDelay);
                }
            }
        }

        /// <summary>
        /// Sets a list of the tuple of Parameters for all available parameters based on the index param.
        /// </summary>
        public override void Command_Params_Set(SEParam[] paramList)
        {
            // A null list throws, while an empty list returns with nothing sent and no reset.
            if (null == paramList)
                throw new NullReferenceException("Parameter List to set is null!");
            else if (paramList.Length <= 0)
                return;

            int count = paramList.Length;
            // listedParams keeps the positions of paramList. Slots for null or unmapped entries
            // stay null, so Command_Params_Set_Real gets a sparse array the same length as the
            // input.
            SEParam[] listedParams = new SEParam[count];
            for (int idx = 0; idx < count; idx++)
            {
                SEParam param = paramList[idx];

                // Null entries are skipped here and stay null in the array passed on.
                if (null == param) //may happen in a sparse array inside
                {
                    continue;
                }

                //convert to real index
                int realIndex = Data.DBParameterVersion.Instance.GetParamRealIndex(param.Index, DeviceType.GEMINI, this.DeviceSWVersion);

                // An unmapped index (-1) is left out, as the single set sends nothing for it.
                if (realIndex < 0)
                {
                    continue;
                }

                // Changes the caller's SEParam objects in place: after this call their Index holds
                // the real index, not the virtual one.
                param.Index = (ushort)realIndex;
                listedParams[idx] = param;

            }

            Command_Params_Set_Real(listedParams);

            // The reset and sleep follow every non-empty list, even one whose entries were all
            // skipped, and do not consult IsResetRequiredForParam as the single-parameter overload
            // does.
            Command_Device_Reset(0);

            System.Threading.Thread.Sleep(SLEEP_TIME_AFTER_RESET_DEFAULT + (int)DeviceResetDelay);

        }

        /// <summary>
        /// Sends the country index as a single uint argument and waits for GENERAL_ANSWER. The
        /// answer content is not read, and the range is not checked in this method.
        /// </summary>
        public void Command_Gemini_SetCountry(uint countryIndex)
        {
            List<object> paramList = new List<object>(0);

            //Index from 0-63
            paramList.Add(countryIndex);

            Packet packet = BuildCommand((ushort)Enums.SDP.Command.GEMINI_SET_COUNTRY, paramList);

            Transcieve(packet, (ushort)Enums.SDP.Answer.GENERAL_ANSWER, DeviceDefaultTimeout, DeviceDefaultRetries);
        }

        /// <summary>
        /// Retrieves the device version
        /// </summary>
        public override SWVersion Command_Device_Version()
        {
            // Reads real parameters 1, 2 and 3 directly, without the virtual-index lookup, so it
            // works before DeviceSWVersion is known, as the constructor and the post-upgrade check
            // need. Each value is taken as a string and parsed as a uint. A missing parameter
            // leaves that field at its SWVersion default, and a string that is not an unsigned
            // integer makes uint.Parse throw FormatException.
            SWVersion ret = new SWVersion();
            SEParam swVersionMajor = Command_Params_Get_Real((ushort)1);
            SEParam swVersionMinor = Command_Params_Get_Real((ushort)2);
            SEParam swVersionCheckSum = Command_Params_Get_Real((ushort)3);


            string verMajorStr = null != swVersionMajor ? swVersionMajor.GetParamAsString() : null;
            string verMinorStr = null != swVersionMinor ? swVersionMinor.GetParamAsString() : null;
            string checkSumStr = null != swVersionCheckSum ? swVersionCheckSum.GetParamAsString() : null;

            if (null != verMajorStr)
                ret.Major = uint.Parse(verMajorStr);

            if (null != verMinorStr)
                ret.Minor = uint.Parse(verMinorStr);

            if(null != checkSumStr)
                ret.CheckSum = uint.Parse(checkSumStr);

            return ret;
        }

        /// <summary>
        /// Restart the device.
        /// </summary> 
        public override void Command_Device_Reset(uint delay)
        {
            // The delay argument is ignored: the base reset is always called with 0. Callers that
            // need a pause after the reset, such as Command_Params_Set, sleep on their own.
            base.Command_Device_Reset(0);
        }

        /// <summary>
        /// These public overloads take typed values (ForceTelemetryType, StringIndex, RelaySide),
        /// cast each to ushort and hand it to the private overload of the same name further down,
        /// which builds and sends the packet.
        /// </summary>
        public void Command_Gemini_Force_Telemetry(ForceTelemetryType type)
        {
            Command_Gemini_Force_Telemetry((ushort)type);
        }

        public void Command_Gemini_Relay_Connect(StringIndex stringIndex, RelaySide side)
        {
            Command_Gemini_Relay_Connect((ushort)stringIndex, (ushort)side);
        }

        public void Command_Gemini_Relay_Disconnect(StringIndex stringIndex, RelaySide side)
        {
            Command_Gemini_Relay_Disconnect((ushort)stringIndex, (ushort)side);
        }

        /// <summary>
        /// Null or empty input returns without sending anything. All indices go out in one
        /// GEMINI_CONNECT_RELAY_STRING packet rather than one packet per string, and unlike the
        /// single-string overload no relay side is sent.
        /// </summary>
        public void Command_Gemini_Relay_Connect(StringIndex[] indices)
        {
            if (null == indices || indices.Length <= 0)
                return;

            int count = indices.Length;
            List<ushort> strIndices = new List<ushort>(0);
            for (int idx = 0; idx < count; idx++)
            {
                strIndices.Add((ushort)indices[idx]);
            }

            Command_Gemini_Relay_Connect(strIndices.ToArray());
        }

        /// <summary>
        /// Mirrors the array connect above, sending one GEMINI_DISCONNECT_RELAY_STRING packet for
        /// all indices.
        /// </summary>
        public void Command_Gemini_Relay_Disconnect(StringIndex[] indices)
        {
            if (null == indices || indices.Length <= 0)
                return;

            int count = indices.Length;
            List<ushort> strIndices = new List<ushort>(0);
            for (int idx = 0; idx < count; idx++)
            {
                strIndices.Add((ushort)indices[idx]);
            }

            Command_Gemini_Relay_Disconnect(strIndices.ToArray());
        }

        /// <summary>
        /// Both wrappers use the one pause command: resume flag 1 with timeout 0 resumes, and flag
        /// 0 with a timeout pauses.
        /// </summary>
        public void Command_Gemini_Monitoring_Resume()
        {
            Command_Gemini_Pause_Monitoring(1 /*resume*/, 0 /*timeout*/);
        }

        public void Command_Gemini_Monitoring_Pause(uint timeoutToResume)
        {
            Command_Gemini_Pause_Monitoring(0 /*no resume, pause*/, timeoutToResume /*timeout*/);
        }

        #region Upgrade Methods
        /// <summary>
        /// First upgrade step; it returns quietly when any argument is null. Every compatibility
        /// item must be a GeminiCompatibilityItem, or the cast throws InvalidCastException. If the
        /// device version already equals the upgrade version, the state goes straight to Finished.
        /// Otherwise a compatibility item listing the current version is required, and with none
        /// the method throws.
        /// </summary>
        public override void UpgradeState_VerifyCompliance(UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList,
            List<DeviceVersionInfo> deviceUpgradeVersionList, List<DeviceCompatbilityItem> deviceCompatabilityList)
        {
            if (null == stateData || null == deviceVersionList || null == deviceUpgradeVersionList || null == deviceCompatabilityList)
                return;

            // Only index 0 of each version list is used; an empty list throws
            // ArgumentOutOfRangeException here.
            GeminiVersionInfo gDevVersion = (GeminiVersionInfo)deviceVersionList[0];
            GeminiVersionInfo gUpgradeVersion = (GeminiVersionInfo)deviceUpgradeVersionList[0];

            List<GeminiCompatibilityItem> gCompalbilityItems = new List<GeminiCompatibilityItem>(0);

            int count = deviceCompatabilityList.Count;
            for (int idx = 0; idx < count; idx++)
            {
                gCompalbilityItems.Add((GeminiCompatibilityItem)deviceCompatabilityList[idx]);
            }

            if (gDevVersion.Equals(gUpgradeVersion))
            {
                stateData.UpgradeState = UpgradeState.Finished;
            }
            else
            {
                GeminiCompatibilityItem gItem = null;

                // Items are searched in list order, and the first one whose GeminiVersions
                // contains the current version wins. The inner break ends the version scan, and
                // the null check after it ends the item scan.
                foreach (GeminiCompatibilityItem item in gCompalbilityItems)
                {
                    foreach (GeminiVersionInfo vInfo in item.GeminiVersions)
                    {
                        if (vInfo.Equals(gDevVersion))
                        {
                            gItem = item;
                            break;
                        }
                    }

                    if (null != gItem)
                    {
                        break;
                    }
                }

                if (null == gItem)
                    throw new Exception(string.Format("Upgrade file is not compatible to Gemini version - ({0})", gDevVersion.ToString()));

                // The chosen item and the starting version are kept in stateData. SaveParameters
                // compares against OriginalGeminiVersion and reads the item's RestoreParams, and
                // ConfigureParameters applies its ParamatersToSet.
                stateData.GeminiCompatibiltyItem = gItem;
                stateData.OriginalGeminiVersion = gDevVersion;
                stateData.UpgradeState = UpgradeState.SaveParamaeters;
            }
        }

        /// <summary>
        /// Reads the parameters named by the compatibility item's RestoreParams, stores each under
        /// its virtual index with its value as a string, then moves on to UpgradeSoftware. It
        /// depends on VerifyCompliance having filled GeminiCompatibiltyItem and
        /// OriginalGeminiVersion, and it replaces any earlier SavedParameters list.
        /// </summary>
        public override void UpgradeState_SaveParameters(UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList, uint? sufVersion)
        {
            if (null == stateData || null == deviceVersionList)
                return;

            GeminiVersionInfo gDevVersion = (GeminiVersionInfo)deviceVersionList[0];

            // If the version differs from the one recorded during compliance, the state is set
            // back to VerifyCompliance and nothing is read.
            if (!gDevVersion.Equals(stateData.OriginalGeminiVersion))
            {
                stateData.UpgradeState = UpgradeState.VerifyCompliance;
                return;
            }

            stateData.SavedParameters = new List<ParamaeterPair>();

            //gemini
            foreach (int vIdx in stateData.GeminiCompatibiltyItem.RestoreParams)
            {
                int toRetVIndex = vIdx;

                // Without sufVersion, each RestoreParams entry is treated as a real index and
                // translated to its virtual one for the current firmware; when no mapping exists,
                // the raw value is used as it is. With sufVersion set, entries are used unchanged
                // as virtual indices.
                if (null == sufVersion)
                {
                    int? virtualIndex = SelvaVio.Data.DBParameterVersion.Instance.GetParamVirtualIndex(toRetVIndex, SelvaVio.Data.DeviceType.GEMINI, this.DeviceSWVersion);

                    if (null != virtualIndex)
                    {
                        toRetVIndex = (int)virtualIndex;
                    }
                }

                SEParam paramToRet = Command_Params_Get((GeminiParams)toRetVIndex);

                // The saved value is the string form from GetParamAsString; ConfigureParameters
                // later parses it back according to the parameter's type.
                string strVal = paramToRet.GetParamAsString();

                ParamaeterPair paramPair = new ParamaeterPair();
                paramPair.Index = toRetVIndex;
                paramPair.Value = strVal;
                stateData.SavedParameters.Add(paramPair);
            }

            stateData.UpgradeState = UpgradeState.UpgradeSoftware;
        }

        /// <summary>
        /// Sends the whole upgrade image through DoUpgrade, passing a missing DataChecksum as 0 and
        /// reporting progress to UpgradeNotifier, then moves on to VerifyVersionAfterUpgrade. An
        /// exception from DoUpgrade leaves the state unchanged, since the assignment comes after
        /// it.
        /// </summary>
        public override void UpgradeState_UpgradeSoftwareStatus(UpgradeStateData stateData, UpgradeXmlData upgradeXmlData)
        {
            if (null == stateData || null == upgradeXmlData)
                return;

            uint checkSum = ((null == upgradeXmlData.UpgradeData.DataChecksum) ? 0 : (uint)upgradeXmlData.UpgradeData.DataChecksum);
            DoUpgrade(upgradeXmlData.UpgradeData.Data, upgradeXmlData.UpgradeData.Data.Length, 0, checkSum, 0, UpgradeNotifier);

            stateData.UpgradeState = UpgradeState.VerifyVersionAfterUpgrade;
        }

        /// <summary>
        /// Uses deviceVersionList[0] as the version to refresh and [1] as the version to compare
        /// against. The extra device must be an SEPortia, since it is cast and reset first. This
        /// unit's version is then read again and copied into entry 0; a match moves on to
        /// ConfigureParamaeters, and a mismatch goes back to VerifyCompliance.
        /// </summary>
        public override void UpgradeState_VerifyVersionAfterUpgrade(UpgradeStateData stateData,
            List<DeviceVersionInfo> deviceVersionList, ObneViaDevice extraCommDevice)
        {
            if (null == stateData || null == deviceVersionList)
                return;

            GeminiVersionInfo gDevVersion = (GeminiVersionInfo)deviceVersionList[0];
            GeminiVersionInfo gDevVersionAfter = (GeminiVersionInfo)deviceVersionList[1];

            //need to reset device, so it will have the correct version
            SEPortia device = (SEPortia)extraCommDevice;
            device.Command_Device_Reset();

            uint retries = this.DeviceDefaultRetries;
            // Up to 50 retries cover the unit coming back after the upgrade. The previous retry
            // count is restored after the version read.
            this.DeviceDefaultRetries = 50;
            this._deviceSWVersion = this.Command_Device_Version();
            this.DeviceDefaultRetries = retries;

            // Major and Minor are written into the GeminiVersionInfo object held in the caller's
            // list, so that entry is changed in place; the CheckSum that was read is not copied.
            SWVersion swv = this.DeviceSWVersion;
            gDevVersion.MajorVersion = swv.Major;
            gDevVersion.MinorVersion = swv.Minor;


            if (!gDevVersion.Equals(gDevVersionAfter))
            {
                stateData.UpgradeState = UpgradeState.VerifyCompliance;
            }
            else
            {
                stateData.UpgradeState = UpgradeState.ConfigureParamaeters;
            }
        }

        /// <summary>
        /// Final write step, which compares the versions again as the previous step does. On a
        /// match, the saved values are rebuilt as typed SEParams, followed by the compatibility
        /// item's ParamatersToSet. Everything goes out in one Command_Params_Set call, which maps
        /// to real indices, resets the device and sleeps before the state becomes Finished.
        /// </summary>
        public override void UpgradeState_ConfigureParameters(UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList)
        {
            if (null == stateData || null == deviceVersionList)
                return;

            GeminiVersionInfo gDevVersion = (GeminiVersionInfo)deviceVersionList[0];
            GeminiVersionInfo gDevVersionAfter = (GeminiVersionInfo)deviceVersionList[1];

            if (!gDevVersion.Equals(gDevVersionAfter))
            {
                stateData.UpgradeState = UpgradeState.VerifyCompliance;
            }
            else
            {
                List<SEParam> toResstoreParams = new List<SEParam>(0);
                foreach (ParamaeterPair ppair in stateData.SavedParameters)
                {
                    ushort vIndex = (ushort)ppair.Index;

                    // The type is looked up by virtual index, the form SaveParameters stored. A
                    // type outside the four cases leaves param null; it is still added, and
                    // Command_Params_Set skips null entries. A value that does not parse as the
                    // chosen type makes Parse throw.
                    Type type = SelvaVio.Data.DBParameterVersion.Instance.GetTypeOfParamGemini(vIndex);

                    SEParam param = null;

                    ParamType pType = SEParam.GetParamTypeByType(type);
                    switch (pType)
                    {
                        case ParamType.UINT32:
                            param = new SEParam(vIndex, uint.Parse(ppair.Value));
                            break;
                        case ParamType.FLOAT:
                            param = new SEParam(vIndex, float.Parse(ppair.Value));
                            break;
                        case ParamType.INT:
                            param = new SEParam(vIndex, int.Parse(ppair.Value));
                            break;
                        case ParamType.STRING:
                            param = new SEParam(vIndex, ppair.Value);
                            break;
                    }

                    toResstoreParams.Add(param);
                }

                // These fixed values are appended after the restored ones, so an index present in
                // both lists is sent twice, with the item's value later in the array.
                if (null != stateData.GeminiCompatibiltyItem && null != stateData.GeminiCompatibiltyItem.ParamatersToSet)
                {
                    foreach (ParamaeterPair ppair in stateData.GeminiCompatibiltyItem.ParamatersToSet)
                    {
                        ushort vIndex = (ushort)ppair.Index;

                        Type type = SelvaVio.Data.DBParameterVersion.Instance.GetTypeOfParamGemini(vIndex);

                        SEParam param = null;

                        ParamType pType = SEParam.GetParamTypeByType(type);
                        switch (pType)
                        {
                            case ParamType.UINT32:
                                param = new SEParam(vIndex, uint.Parse(ppair.Value));
                                break;
                            case ParamType.FLOAT:
                                param = new SEParam(vIndex, float.Parse(ppair.Value));
                                break;
                            case ParamType.INT:
                                param = new SEParam(vIndex, int.Parse(ppair.Value));
                                break;
                            case ParamType.STRING:
                                param = new SEParam(vIndex, ppair.Value);
                                break;
                        }

                        toResstoreParams.Add(param);
                    }
                }

                // Command_Params_Set rewrites each SEParam's Index to the real index as it goes.
                Command_Params_Set(toResstoreParams.ToArray());

                stateData.UpgradeState = UpgradeState.Finished;
            }
        }

        /// <summary>
        /// Only checks that the two versions still agree, sending the state back to
        /// VerifyCompliance if they do not; on a match stateData is left as it is. Unlike the
        /// earlier steps, nothing is checked for null first.
        /// </summary>
        public override void UpgradeState_Finished(UpgradeStateData stateData, DeviceVersionInfo deviceVersion, DeviceVersionInfo upgradeVersion)
        {
            GeminiVersionInfo gDevVersion = (GeminiVersionInfo)deviceVersion;
            GeminiVersionInfo gDevVersionAfter = (GeminiVersionInfo)upgradeVersion;

            if (!gDevVersion.Equals(gDevVersionAfter))
            {
                stateData.UpgradeState = UpgradeState.VerifyCompliance;
            }
        }
        #endregion Upgrade Methods

        #region Helper Methods

        #region Gemini Specific Commands

        /// <summary>
        /// Monitoring pause/resume
        /// </summary> 
        private void Command_Gemini_Pause_Monitoring(ushort resume, uint timeout)
        {
            // Adds the resume flag as a ushort and the timeout as a uint, in that order; only the
            // public Resume and Pause wrappers call this.
            List<object> paramList = new List<object>(0);

            paramList.Add(resume);
            paramList.Add(timeout);

            Packet packet = BuildCommand((ushort)Enums.SDP.Command.GEMINI_PAUSE_MONITORING, paramList);

            Transcieve(packet, (ushort)Enums.SDP.Answer.GENERAL_ANSWER, DeviceDefaultTimeout, DeviceDefaultRetries);
        }

        /// <summary>
        /// Like the other private helpers here, this adds its arguments to the packet in order and
        /// waits for GENERAL_ANSWER without reading its content.
        /// </summary>
        private void Command_Gemini_Force_Telemetry(ushort type)
        {
            List<object> paramList = new List<object>(0);

            paramList.Add(type);

            Packet packet = BuildCommand((ushort)Enums.SDP.Command.GEMINI_FORCE_TELEMETRY, paramList);

            Transcieve(packet, (ushort)Enums.SDP.Answer.GENERAL_ANSWER, DeviceDefaultTimeout, DeviceDefaultRetries);
        }

        /// <summary>
        /// Sends the string index first and the relay side second; connect and disconnect differ
        /// only in the command code.
        /// </summary>
        private void Command_Gemini_Relay_Connect(ushort stringIndex, ushort relaySide)
        {
            List<object> paramList = new List<object>(0);

            paramList.Add(stringIndex);
            paramList.Add(relaySide);

            Packet packet = BuildCommand((ushort)Enums.SDP.Command.GEMINI_CONNECT_RELAY, paramList);

            Transcieve(packet, (ushort)Enums.SDP.Answer.GENERAL_ANSWER, DeviceDefaultTimeout, DeviceDefaultRetries);
        }

        private void Command_Gemini_Relay_Disconnect(ushort stringIndex, ushort relaySide)
        {
            List<object> paramList = new List<object>(0);

            paramList.Add(stringIndex);
            paramList.Add(relaySide);

            Packet packet = BuildCommand((ushort)Enums.SDP.Command.GEMINI_DISCONNECT_RELAY, paramList);

            Transcieve(packet, (ushort)Enums.SDP.Answer.GENERAL_ANSWER, DeviceDefaultTimeout, DeviceDefaultRetries);
        }

        /// <summary>
        /// Each index becomes its own ushort argument, so the packet grows with the number of
        /// strings.
        /// </summary>
        private void Command_Gemini_Relay_Connect(ushort[] stringIndices)
        {
            if (null == stringIndices || stringIndices.Length <= 0)
                return;

            List<object> paramList = new List<object>(0);

            int count = stringIndices.Length;
            for (int idx = 0; idx < count; idx++)
            {
                paramList.Add(stringIndices[idx]);
            }

            Packet packet = BuildCommand((ushort)Enums.SDP.Command.GEMINI_CONNECT_RELAY_STRING, paramList);

            Transcieve(packet, (ushort)Enums.SDP.Answer.GENERAL_ANSWER, DeviceDefaultTimeout, DeviceDefaultRetries);
        }

        private void Command_Gemini_Relay_Disconnect(ushort[] stringIndices)
        {
            if (null == stringIndices || stringIndices.Length <= 0)
                return;

            List<object> paramList = new List<object>(0);

            int count = stringIndices.Length;
            for (int idx = 0; idx < count; idx++)
            {
                paramList.Add(stringIndices[idx]);
            }


            Packet packet = BuildCommand((ushort)Enums.SDP.Command.GEMINI_DISCONNECT_RELAY_STRING, paramList);

            Transcieve(packet, (ushort)Enums.SDP.Answer.GENERAL_ANSWER, DeviceDefaultTimeout, DeviceDefaultRetries);
        }

        /// <summary>
        /// Takes no arguments, so BuildCommand gets null instead of a list, as for the other
        /// argument-less commands below.
        /// </summary>
        public void Command_Gemini_Relay_Connect_All()
        {
            Packet packet = BuildCommand((ushort)Enums.SDP.Command.GEMINI_CONNECT_RELAY_ALL, null);

            Transcieve(packet, (ushort)Enums.SDP.Answer.GENERAL_ANSWER, DeviceDefaultTimeout, DeviceDefaultRetries);
        }

        public void Command_Gemini_Relay_Disconnect_All()
        {

            Packet packet = BuildCommand((ushort)Enums.SDP.Command.GEMINI_DISCONNECT_RELAY_ALL, null);

            Transcieve(packet, (ushort)Enums.SDP.Answer.GENERAL_ANSWER, DeviceDefaultTimeout, DeviceDefaultRetries);
        }

        /// <summary>
        /// Starts from NOT_PERFORMED and keeps it when no answer packet comes back or when reading
        /// the 16-bit result throws, since the catch swallows the exception. The value is cast to
        /// GeminiTestResult without checking that it is a defined member.
        /// </summary>
        public GeminiTestResult Command_Gemini_Execute_RCD_Test()
        {
            GeminiTestResult retVal = GeminiTestResult.NOT_PERFORMED;


            Packet packet = BuildCommand((ushort)Enums.SDP.Command.GEMINI_CHECK_RCD, null);

            Packet retPacket = Transcieve(packet, (ushort)Enums.SDP.Answer.GENERAL_ANSWER, DeviceDefaultTimeout, DeviceDefaultRetries);

            if (null != retPacket)
            {
                try
                {
                    retVal = (GeminiTestResult)retPacket.RetrieveUInt16();
                }
                catch (Exception)
                {

                }
            }

            return retVal;
        }

        /// <summary>
        /// Handles the result the same way as the RCD test; the string index is sent before the hs
        /// value.
        /// </summary>
        public GeminiTestResult Command_Gemini_Execute_Relays_Test(ushort stringIndex, ushort hs)
        {
            GeminiTestResult retVal = GeminiTestResult.NOT_PERFORMED;

            List<object> paramList = new List<object>();

            paramList.Add(stringIndex);
            paramList.Add(hs);

            Packet packet = BuildCommand((ushort)Enums.SDP.Command.GEMINI_CHECK_SWITCHES, paramList);

            Packet retPacket = Transcieve(packet, (ushort)Enums.SDP.Answer.GENERAL_ANSWER, DeviceDefaultTimeout, DeviceDefaultRetries);

            if (null != retPacket)
            {
                try
                {
                    retVal = (GeminiTestResult)retPacket.RetrieveUInt16();
                }
                catch (Exception)
                {

                }

            }

            return retVal;
        }

        /// <summary>
        /// Sends the string index and waits for GENERAL_ANSWER; no result is read back.
        /// </summary>
        public void Command_Gemini_Execute_RCD_Calibration(ushort stringIndex)
        {
            List<object> paramList = new List<object>(0);

            paramList.Add(stringIndex);

            Packet packet = BuildCommand((ushort)Enums.SDP.Command.GEMINI_CALIBRATE_RCD, paramList);

            Transcieve(packet, (ushort)Enums.SDP.Answer.GENERAL_ANSWER, DeviceDefaultTimeout, DeviceDefaultRetries);
        }

        /// <summary>
        /// Wraps the index in a one-element array for the array overload and returns its first
        /// record, or null when no answer came back.
        /// </summary>
        public DalvoLinStatusCombiString Command_Gemini_Get_StringStatus(ushort stringIndex)
        {
            DalvoLinStatusCombiString[] retVals = null;


            ushort[] devStrings = new ushort[1];
            devStrings[0] = stringIndex;

            retVals = Command_Gemini_Get_StringStatus(devStrings);
            return (null == retVals || retVals.Length <= 0) ? null : retVals[0];
        }

        /// <summary>
        /// Sends all requested indices in one packet and reads one fixed-layout record per
        /// requested index from the answer: two Int16s, a UInt16 switches field, then five Singles.
        /// The loop counts requested indices, not anything in the reply, so the answer must hold
        /// exactly that many records in request order. A null or empty request still sends the
        /// command and, if answered, returns an empty array; no answer returns null.
        /// </summary>
        public DalvoLinStatusCombiString[] Command_Gemini_Get_StringStatus(ushort[] stringIndices)
        {
            List<DalvoLinStatusCombiString> retVals = null;

            List<object> paramList = new List<object>(0);

            int indicesCount = (null == stringIndices) ? 0 : stringIndices.Length;
            for (int idx = 0; idx < indicesCount; idx++)
            {
                paramList.Add(stringIndices[idx]);
            }

            Packet packet = BuildCommand((ushort)Enums.SDP.Command.GEMINI_GET_STRING_STATUS, paramList);

            Packet retPacket = Transcieve(packet, (ushort)Enums.SDP.Answer.GENERAL_ANSWER, DeviceDefaultTimeout, DeviceDefaultRetries);

            if (null != retPacket)
            {
                retVals = new List<DalvoLinStatusCombiString>(0);
                for (int idx = 0; idx < indicesCount; idx++)
                {
                    DalvoLinStatusCombiString retVal = new DalvoLinStatusCombiString();
                    retVal.StringID = retPacket.RetrieveInt16();
                    retVal.GeminiStringId = retPacket.RetrieveInt16();
                    retVal.SwitchesState = retPacket.RetrieveUInt16();
                    retVal.RCD_I = retPacket.RetrieveSingle();
                    retVal.String_I = retPacket.RetrieveSingle();
                    retVal.String_V = retPacket.RetrieveSingle();
                    retVal.HS_V = retPacket.RetrieveSingle();
                    retVal.LS_V = retPacket.RetrieveSingle();

                    retVals.Add(retVal);
                }
            }

            return retVals != null ? retVals.ToArray() : null;
        }

        /// <summary>
        /// Single-index wrapper over the unified array overload, returning its first record or
        /// null.
        /// </summary>
        public DalvoLinStatusCombiString Command_Gemini_Get_StringStatus_Unified(ushort stringIndex)
        {
            DalvoLinStatusCombiString[] retVals = null;


            ushort[] devStrings = new ushort[1];
            devStrings[0] = stringIndex;

            retVals = Command_Gemini_Get_StringStatus_Unified(devStrings);
            return (null == retVals || retVals.Length <= 0) ? null : retVals[0];
        }

        /// <summary>
        /// Follows the same flow as Command_Gemini_Get_StringStatus but uses the unified command,
        /// its own answer code, and one extra UInt16, TrippedTests, at the end of each record.
        /// Reading these records in the other method's layout would shift every field after the
        /// first record.
        /// </summary>
        public DalvoLinStatusCombiString[] Command_Gemini_Get_StringStatus_Unified(ushort[] stringIndices)
        {
            List<DalvoLinStatusCombiString> retVals = null;

            List<object> paramList = new List<object>(0);

            int indicesCount = (null == stringIndices) ? 0 : stringIndices.Length;
            for (int idx = 0; idx < indicesCount; idx++)
            {
                paramList.Add(stringIndices[idx]);
            }

            Packet packet = BuildCommand((ushort)Enums.SDP.Command.GEMINI_GET_STRING_STATUS_UNIFIED, paramList);

            Packet retPacket = Transcieve(packet, (ushort)Enums.SDP.Answer.GEMINI_GET_STRING_STATUS_UNIFIED_ANSWER, DeviceDefaultTimeout, DeviceDefaultRetries);

            if (null != retPacket)
            {
                retVals = new List<DalvoLinStatusCombiString>(0);
                for (int idx = 0; idx < indicesCount; idx++)
                {
                    DalvoLinStatusCombiString retVal = new DalvoLinStatusCombiString();

                    retVal.StringID = retPacket.RetrieveInt16();
                    retVal.GeminiStringId = retPacket.RetrieveInt16();
                    retVal.SwitchesState = retPacket.RetrieveUInt16();
                    retVal.RCD_I = retPacket.RetrieveSingle();
                    retVal.String_I = retPacket.RetrieveSingle();
                    retVal.String_V = retPacket.RetrieveSingle();
                    retVal.HS_V = retPacket.RetrieveSingle();
                    retVal.LS_V = retPacket.RetrieveSingle();
                    retVal.TrippedTests = retPacket.RetrieveUInt16();

                    retVals.Add(retVal);
                }
            }


            return retVals != null ? retVals.ToArray() : null;
        }

        /// <summary>
        /// Asks for one combined status record, a UInt16 ActiveStrings followed by seven Singles,
        /// read in the order the fields are assigned. Returns null when no answer packet arrives.
        /// </summary>
        public DalvoLinStatusCombi Command_Gemini_Get_CombiStatus()
        {
            DalvoLinStatusCombi retVal = null;


            Packet packet = BuildCommand((ushort)Enums.SDP.Command.GEMINI_GET_PROXIM_INFO, null);

            Packet retPacket = Transcieve(packet, (ushort)Enums.SDP.Answer.GEMINI_GET_PROXIM_INFO_ANSWER, DeviceDefaultTimeout, DeviceDefaultRetries);

            if (null != retPacket)
            {
                retVal = new DalvoLinStatusCombi();

                retVal.ActiveStrings = retPacket.RetrieveUInt16();
                retVal.ViInv = retPacket.RetrieveSingle();
                retVal.Total_I = retPacket.RetrieveSingle();
                retVal.Temperature = retPacket.RetrieveSingle();
                retVal.VSupply = retPacket.RetrieveSingle();
                retVal.VCommon = retPacket.RetrieveSingle();
                retVal.VRef1 = retPacket.RetrieveSingle();
                retVal.VRef2 = retPacket.RetrieveSingle();

            }

            return retVal;
        }

        /// <summary>
        /// Uses the same field layout as Command_Gemini_Get_CombiStatus; only the command and
        /// expected answer codes differ.
        /// </summary>
        public DalvoLinStatusCombi Command_Gemini_Get_CombiStatus_Unified()
        {
            DalvoLinStatusCombi retVal = null;


            Packet packet = BuildCommand((ushort)Enums.SDP.Command.GEMINI_GET_PROXIM_INFO_UNIFIED, null);

            Packet retPacket = Transcieve(packet, (ushort)Enums.SDP.Answer.GEMINI_GET_PROXIM_INFO_UNIFIED_ANSWER, DeviceDefaultTimeout, DeviceDefaultRetries);

            if (null != retPacket)
            {
                retVal = new DalvoLinStatusCombi();

                retVal.ActiveStrings = retPacket.RetrieveUInt16();
                retVal.ViInv = retPacket.RetrieveSingle();
                retVal.Total_I = retPacket.RetrieveSingle();
                retVal.Temperature = retPacket.RetrieveSingle();
                retVal.VSupply = retPacket.RetrieveSingle();
                retVal.VCommon = retPacket.RetrieveSingle();
                retVal.VRef1 = retPacket.RetrieveSingle();
                retVal.VRef2 = retPacket.RetrieveSingle();

            }

            return retVal;
        }

        #endregion Gemini Specific Commands

        #endregion Helper Methods

        #endregion Command Methods

    }
    #endregion SEGemini
}
