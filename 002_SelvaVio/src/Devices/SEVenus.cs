/*
 * Drives a Venus inverter over the SDP command channel. Each command method builds a packet from
 * an opcode and an ordered list of values, then sends it through Transcieve with a timeout and
 * retry count. Where a reply comes back, its fields are read in a fixed order into a record.
 * Parameter access translates between the virtual indices callers use and the real indices of the
 * running firmware through the shared DBParameterVersion instance, keyed on the cached SE software
 * version; the constructor reads that version from the device when none is given. Parameter sets
 * stop the device first and may reset it and wait afterwards. The upgrade overrides form a state
 * machine over a shared UpgradeStateData, and a version mismatch at a later step sends the state
 * back to VerifyCompliance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalroMex.SDP.Packets;
using GalroMex.SDP.Packets.Base;
using SDP = GalroMex.SDP;
using GalroMex.SDP.Packets.Primitive;
using BellaZa.Common;
using SelvaVio.Records.Parameter;
using SelvaVio.Records.Status;
using Status = SelvaVio.Records.Status;
using GalroMex.PLC;
using SelvaVio.Data;
using PLC = SelvaVio.Records.PLC;
using SelvaVio.Upgrade;
using UPGRADE = SelvaVio.Upgrade.Data;
using SelvaVio.Upgrade.DeviceVersions;
using SelvaVio.Upgrade.DeviceVersions.Info;
using SelvaVio.Upgrade.DeviceVersions.Base;
using SelvaVio.Upgrade.DeviceVersions.Compatibility;
using SelvaVio.Records.Extra;


namespace SelvaVio.Devices
{
    /// <summary>
    /// Class represents a Venus Inverter
    /// </summary>
    public class SEVenus : ObneViaDevice, ISEPLCCommandable
    {
        /// <summary>
        /// the offset represents the 'protocol's location of Venus Index' minus 'the protocol index
        /// value'.
        /// I.e. it represents the address of the param minus its index.
        /// </summary>
        public const uint PROT_INVERTER_OFFSET = 0x800000;

        #region Constructors
        /// <summary>
        /// Cached power-stage software version; the constructor fills it, either from its argument
        /// or by reading it from the device, and UpgradeState_VerifyVersionAfterUpgrade refreshes
        /// it.
        /// </summary>
        protected SWVersion _deviceSWVersionPwr;
        /// <summary>
        /// Gets the Inverter DSP version for stamp management
        /// </summary>
        public SWVersion DeviceSWVersionPower { get { return _deviceSWVersionPwr; } }

        #region Length
        /// <summary>
        /// Gets the Inverter maximum command data length
        /// </summary>
        public override uint DeviceMaxDataLength { get { return 0x100; } }
        #endregion

        #region Reset Delay
        /// <summary>
        /// Gets the Inverter reset delay
        /// </summary>
        public override uint DeviceResetDelay { get { return 0x0C8; } }
        #endregion

        /// <summary>
        /// Passing null for version or pwrVersion makes the constructor read that version from the
        /// device, so construction can block on device traffic; passing both avoids any
        /// communication here.
        /// </summary>
        public SEVenus(uint address, SDP.CommManager commManager, object owner, SWVersion version, SWVersion pwrVersion)
            : base(commManager, owner, version)
        {
            // Both stores come before the version reads below, which already send commands through
            // this object.
            _address = address;
            _deviceSWVersionPwr = pwrVersion;
            // The SE version must be known before any virtual-to-real parameter lookup, because
            // every DBParameterVersion call in this class is keyed on DeviceSWVersion.
            if (null == version)
                _deviceSWVersion = Command_Device_Version();
            // When a power version is given, it was already stored above; only a null one is
            // replaced by a device read.
            if (null == pwrVersion)
                _deviceSWVersionPwr = Command_Device_Version_Pwr();
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Reads the SE measurement block as ten 32-bit floats in wire order; a null packet gives
        /// null, so callers can chain it after Transcieve.
        /// </summary>
        private DalvoLinStatus ReadSEmeasFromResponse(Packet rsp)
        {
            if (null == rsp)
                return null;
            DalvoLinStatus telemStat = new DalvoLinStatus();
            // Each RetrieveSingle takes the next float from the packet, so the assignment order is
            // the field order on the wire and must not be rearranged.
            telemStat.Vin = rsp.RetrieveSingle();
            telemStat.Vout = rsp.RetrieveSingle();
            telemStat.Vamp = rsp.RetrieveSingle();
            telemStat.VL1N = rsp.RetrieveSingle();
            telemStat.VL2N = rsp.RetrieveSingle();
            telemStat.IoutDc = rsp.RetrieveSingle();
            telemStat.Fout = rsp.RetrieveSingle();
            telemStat.Ircd = rsp.RetrieveSingle();
            telemStat.Vref1 = rsp.RetrieveSingle();
            telemStat.Vref2 = rsp.RetrieveSingle();
            return telemStat;
        }
        /// <summary>
        /// Reads the first ISE measurement block: ten floats followed by two 16-bit words, the
        /// first of which is the inverter mode.
        /// </summary>
        private DalvoLinStatusISE1 ReadIseMeas1FromResponse(Packet rsp)
        {
            if (null == rsp)
                return null;
            DalvoLinStatusISE1 stat = new DalvoLinStatusISE1();
            stat.Vin = rsp.RetrieveSingle();
            stat.Vout = rsp.RetrieveSingle();
            stat.VL1N = rsp.RetrieveSingle();
            stat.VL2N = rsp.RetrieveSingle();
            stat.Fout = rsp.RetrieveSingle();
            stat.Iout = rsp.RetrieveSingle();
            stat.BridgeTemp = rsp.RetrieveSingle();
            stat.Ircd = rsp.RetrieveSingle();
            stat.IoutDc = rsp.RetrieveSingle();
            stat.Pout = rsp.RetrieveSingle();
            // The mode is sent as a 16-bit word and is cast straight to EInvProtInverterMode, so a
            // value with no enum member is kept as a bare number.
            stat.InvMode = (EInvProtInverterMode)rsp.RetrieveUInt16();
            stat.Reserved = rsp.RetrieveUInt16();
            return stat;
        }
        /// <summary>
        /// Reads the second ISE measurement block: seven floats, one 16-bit word of phase flags and
        /// one reserved 16-bit word.
        /// </summary>
        private DalvoLinStatusISE2 ReadIseMeas2FromResponse(Packet rsp)
        {
            if (null == rsp)
                return null;
            DalvoLinStatusISE2 stat = new DalvoLinStatusISE2();
            stat.VfilterRms = rsp.RetrieveSingle();
            stat.AprntPwr = rsp.RetrieveSingle();
            stat.ReactivePwr = rsp.RetrieveSingle();
            stat.PowerFactor = rsp.RetrieveSingle();
            stat.RefVolt1V = rsp.RetrieveSingle();
            stat.RefVolt2V = rsp.RetrieveSingle();
            stat.GndFaultResist = rsp.RetrieveSingle();
            // The flag word packs three booleans into its low bits; for example, bits 0x5 gives
            // PhaseIout true, PhaseVfilter false and PhaseVout true, and higher bits are ignored.
            ushort bits = rsp.RetrieveUInt16();
            stat.PhaseIout = (bits & 0x1) == 0x1 ? true : false;
            stat.PhaseVfilter = (bits & 0x2) == 0x2 ? true : false;
            stat.PhaseVout = (bits & 0x4) == 0x4 ? true : false;
            // The reserved word is still read, so the packet position ends just after this block;
            // this matters when Command_Venus_GetTelem reads blocks back to back.
            stat.Reserved = rsp.RetrieveUInt16();
            return stat;
        }

        /// <summary>
        /// Reads the accumulated status block: a 32-bit seconds counter followed by a float
        /// watt-hour total.
        /// </summary>
        private DalvoLinAccumulatedStatus ReadSeAccStatusFromResponse(Packet rsp)
        {
            if (null == rsp)
                return null;
            DalvoLinAccumulatedStatus accStat = new DalvoLinAccumulatedStatus();
            accStat.Seconds = rsp.RetrieveUInt32();
            accStat.AccWattHour = rsp.RetrieveSingle();
            return accStat;
        }
        #region Overrides

        #region Param Type Get
        /// <summary>
        /// The base class calls this with a real device index; the index is mapped back to the
        /// virtual index before asking for its type.
        /// </summary>
        protected override Type GetParamType(ushort index)
        {
            // Must use a unified Instance because this object might have been initialized
            // w/o the use of an ini file or an XML file. The paged get asks by real index; the
            // database gives types by virtual index.
            ushort? virtualIndex = DBParameterVersion.Instance.GetParamVirtualIndex(index, DeviceType.VENUS, DeviceSWVersion);
            // With no virtual index for this firmware, the method returns null rather than a type.
            return virtualIndex.HasValue ? DBParameterVersion.Instance.GetTypeOfParamVenus(virtualIndex.Value) : null;
        }
        #endregion
        #endregion

        #endregion
        #region PLC Functions
        /// <summary>
        /// Sends raw bytes through opcode 0x218, prefixed with their length. A null array returns
        /// without sending anything.
        /// </summary>
        public void Command_PLC_Transmit(byte[] dataToSend, bool isTransmitOnly)
        {
            if (null == dataToSend)
                return;

            // The payload is an ordered list of values whose own types decide their width in the
            // packet, so each value is cast to the width the device expects.
            List<object> data = new List<object>(0);

            int length = dataToSend.Length;
            // The length goes first as a 16-bit word; for example, a 300-byte array is sent as 300
            // followed by the 300 bytes. A length above 65535 wraps in the ushort cast.
            data.Add((ushort)(length));
            data.Add(dataToSend);

            // A transmit-only send passes no flags, while the other sends in this class pass
            // CMD_FLAG_EXPECTS_RESPONSE.
            ushort flags = (isTransmitOnly ? (ushort)0 : SDP.CommManager.CMD_FLAG_EXPECTS_RESPONSE);
            SDP.Packets.Base.Packet pkt = BuildCommand(0x218, data);
            Transcieve(pkt, flags, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
        }
        #endregion
        #region ISEPLCCommandable Members

        /// <summary>
        /// Part of ISEPLCCommandable; it returns the device address this object was built with.
        /// </summary>
        public uint GetAddress()
        {
            return this.Address;
        }

        /// <summary>
        /// Part of ISEPLCCommandable; it exposes the channel this device sends through.
        /// </summary>
        public GalroMex.SDP.CommManager GetCommManager()
        {
            return this.CommManager;
        }

        #endregion


        #region Commands Venus

        /// <summary>
        /// _CMD_VENUS_START_INVERTER
        /// </summary>
        public void Command_Venus_StartInverter()
        {


            // The command carries no payload, and only the response flag is passed, so nothing
            // from the reply is returned.
            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_START_INVERTER, null);
            Transcieve(pkt, SDP.CommManager.CMD_FLAG_EXPECTS_RESPONSE, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
        }

        /// <summary>
        /// _CMD_VENUS_START_ISE_DUTY_CYCLE
        /// </summary>
        /// <param name="dutyCycle">range 0-8000</param>
        /// <param name="frequency">50||60</param>
        /// <param name="isFixed">1 if fixed</param>
        public void Command_Venus_StartIseDutyCycle(short dutyCycle, float frequency, bool isFixed)
        {


            // The payload goes out in the order duty cycle, fixed flag, frequency, which is not
            // the order of the method's parameters.
            List<object> data = new List<object>(0);
            data.Add(dutyCycle);
            // Convert.ToUInt16 turns the flag into 1 or 0, sent as a 16-bit word.
            data.Add(Convert.ToUInt16(isFixed));
            // The frequency goes out as a 32-bit float.
            data.Add(frequency);
            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_START_ISE_DUTY_CYCLE, data);
            Transcieve(pkt, SDP.CommManager.CMD_FLAG_EXPECTS_RESPONSE, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);

        }

        /// <summary>
        /// _CMD_VENUS_HOST_START_MODEM
        /// </summary>
        public void Command_Venus_CurrentModemStart()
        {
            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_HOST_START_MODEM, null);
            // This command waits up to 8000 instead of the device default timeout.
            Transcieve(pkt, SDP.CommManager.CMD_FLAG_EXPECTS_RESPONSE, 8000, this.DeviceDefaultRetries);
        }

        /// <summary>
        /// _CMD_VENUS_HOST_SEND
        /// </summary>
        /// <param name="dataToSend"></param>
        public void Command_Venus_CurrentModemSend(ushort length, ref ushort[] dataToSend)
        {
            // The word count is sent first, followed by exactly that many 16-bit words.
            List<object> data = new List<object>(0);
            data.Add(length);
            // The loop copies the first length entries; for example, length 3 sends dataToSend[0],
            // [1] and [2]. An array shorter than length throws IndexOutOfRangeException.
            for (int i=1 ; i <=length ; i++)
            {
                data.Add(dataToSend[i-1]);
            }

            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_HOST_SEND, data);
            Transcieve(pkt, SDP.CommManager.CMD_FLAG_EXPECTS_RESPONSE, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
        }

        /// <summary>
        /// _CMD_VENUS_HOST_PAIRING
        /// </summary>
        public void Command_Venus_CurrentModemSendPairing()
        {
            // Starts pairing on the current modem; it has no payload and uses the default timeout
            // and retries.
            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_HOST_PAIRING, null);
            Transcieve(pkt, SDP.CommManager.CMD_FLAG_EXPECTS_RESPONSE, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
        }

        /// <summary>
        /// _CMD_VENUS_HOST_END_PAIRING
        /// </summary>
        public void Command_Venus_CurrentModemEndPairing()
        {
            // Ends the pairing started by Command_Venus_CurrentModemSendPairing.
            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_HOST_END_PAIRING, null);
            Transcieve(pkt, SDP.CommManager.CMD_FLAG_EXPECTS_RESPONSE, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
        }


        /// <summary>
        /// _CMD_VENUS_START_SUPERVISE
        /// </summary>
        public void Command_Venus_StartSupervise()
        {
            // Payload-free command; only the response flag is passed.
            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_START_SUPERVISE, null);
            Transcieve(pkt, SDP.CommManager.CMD_FLAG_EXPECTS_RESPONSE, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
        }

        /// <summary>
        /// _CMD_VENUS_PLC_RX_TEST_INIT
        /// </summary>
        public void Command_Venus_PlcRxTestInit()
        {
            // Prepares the receive test; the command carries no payload.
            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_PLC_RX_TEST_INIT, null);
            Transcieve(pkt, SDP.CommManager.CMD_FLAG_EXPECTS_RESPONSE, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
        }

        /// <summary>
        /// _CMD_VENUS_PLC_RX_TEST
        /// </summary>
        /// <param name="freq0">Resonance frequency representing 0</param>
        /// <param name="freq1">Resonance frequency representing 1</param>
        /// <param name="agcShift">AGC shiht</param>
        /// <param name="agcLinear">is non zero (1 or 2)</param>
        /// <param name="iterNum">number of iteration</param>
        /// <param name="waitTime">wait time in milliseconds before the device will start sampling</param>
        public PLC.EVVOBEXRxTest Command_Venus_PlcRxTest(float freq0, float freq1, short agcShift, ushort agcLinear, ushort iterNum, int waitTime)
        {
            // Stays null when no reply arrives, and callers must check for that.
            PLC.EVVOBEXRxTest plcRxtest = null;
            List<object> data = new List<object>(0);
            // Both frequencies are floats, followed by the AGC shift, the linear flag and the
            // iteration count as 16-bit values, and the wait time as a 32-bit int.
            data.Add(freq0);
            data.Add(freq1);
            data.Add(agcShift);
            data.Add(agcLinear);
            data.Add(iterNum);
            data.Add(waitTime);

            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_PLC_RX_TEST, data);
            // The timeout grows with the test length. For example, 100 ms × 10 iterations gives
            // 1000 ms plus the default timeout.
            Packet rsp = Transcieve(pkt, (ushort)ProtocolVenusResponses.PROT_RESP_VENUSMNGR_RX_TEST, (uint)(waitTime * iterNum) + this.DeviceDefaultTimeout , this.DeviceDefaultRetries);

            // Only a reply builds the record; otherwise null is returned.
            if (null != rsp)
            {
                plcRxtest = new PLC.EVVOBEXRxTest();

                // The reply holds three groups of three 32-bit ints (max, min, average), each
                // group in the order G0, G1, energy.
                plcRxtest.G0ResMax = rsp.RetrieveInt32();
                plcRxtest.G1ResMax = rsp.RetrieveInt32();
                plcRxtest.EnergyOldMax = rsp.RetrieveInt32();

                plcRxtest.G0ResMin = rsp.RetrieveInt32();
                plcRxtest.G1ResMin = rsp.RetrieveInt32();
                plcRxtest.EnergyOldMin = rsp.RetrieveInt32();

                plcRxtest.G0ResAvg = rsp.RetrieveInt32();
                plcRxtest.G1ResAvg = rsp.RetrieveInt32();
                plcRxtest.EnergyOldAvg = rsp.RetrieveInt32();

                // A 16-bit shift value follows the three groups.
                plcRxtest.Shift = rsp.RetrieveInt16();
            }
            
            return plcRxtest;
        }


        /// <summary>
        /// _CMD_VENUS_PLC_TX_TEST_START
        /// </summary>
        /// <param name="freq">resonance frequency to transmit</param>
        public void Command_Venus_PlcTxTestStart(float freq)
        {
            // Starts a continuous transmit at one frequency, sent as a float;
            // Command_Venus_PlcTxTestStop ends it.
            List<object> data = new List<object>(0);
            data.Add(freq);
            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_PLC_TX_TEST_START, data);
            Transcieve(pkt, SDP.CommManager.CMD_FLAG_EXPECTS_RESPONSE, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
        }

        /// <summary>
        /// _CMD_VENUS_PLC_TX_TEST_STOP
        /// </summary>
        public void Command_Venus_PlcTxTestStop()
        {
            // Ends the transmit started by Command_Venus_PlcTxTestStart.
            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_PLC_TX_TEST_STOP, null);
            Transcieve(pkt, SDP.CommManager.CMD_FLAG_EXPECTS_RESPONSE, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
        }

        /// <summary>
        /// _CMD_VENUS_TEST_MODE_ENABLE_ISE_WD
        /// </summary>
        public void Command_Venus_TestModeEnableIseWD()
        {
            // Payload-free command paired with Command_Venus_TestModeDisableIseWD.
            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_TEST_MODE_ENABLE_ISE_WD, null);
            Transcieve(pkt, SDP.CommManager.CMD_FLAG_EXPECTS_RESPONSE, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
        }

        /// <summary>
        /// _CMD_VENUS_TEST_MODE_DISABLE_ISE_WD
        /// </summary>
        public void Command_Venus_TestModeDisableIseWD()
        {
            // Payload-free counterpart of Command_Venus_TestModeEnableIseWD.
            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_TEST_MODE_DISABLE_ISE_WD, null);
            Transcieve(pkt, SDP.CommManager.CMD_FLAG_EXPECTS_RESPONSE, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
        }


        #endregion

        #region Commands Parameter Management - Single
        public override SEParam Command_Params_Get(ushort index)
        {
            SEParam param = null;

            // The ushort is cast to VenusParams, so the virtual-index overload below does the
            // index mapping.
            param = Command_Params_Get((VenusParams)index);

            return param;
        }


        /// <summary>
        /// Takes a virtual parameter index, reads the value at the matching real index of the
        /// running firmware, and hands back a result carrying the virtual index again.
        /// </summary>
        public SEParam Command_Params_Get(VenusParams param)
        {
            SEParam result = null;
            int paramIndex = (int)param;
            // VENUS_NULL skips the database lookup and goes to the device unchanged.
            if (paramIndex == (int)VenusParams.VENUS_NULL)
            {
                result = Command_Params_Get_Real((ushort)paramIndex);
            }
            else
            {
                // The real index depends on the cached SE version; for example, virtual 40 may map
                // to real 37 on one firmware and to 41 on another.
                int realIndex = DBParameterVersion.Instance.GetParamRealIndex((ushort)paramIndex, DeviceType.VENUS, DeviceSWVersion);
                result = Command_Params_Get_Real((ushort)realIndex);
                // The index is set back to the asked virtual one, so callers never see real
                // indices.
                if (result != null)
                    result.Index = (ushort)param;
            }
            return result;
        }
        #endregion
        #region Commands Parameter Management - Multi
        /// <summary>
        /// Turns the raw indices into VenusParams and delegates to the overload below.
        /// </summary>
        public override SEParam[] Command_Params_Get(ushort[] indices)
        {
            SEParam[] paramList = null;

            // Unlike the multi set, the multi get throws on an empty list instead of returning.
            if (null == indices)
                throw new NullReferenceException("Parameter List to set is null!");

            if (!(indices.Length > 0))
                throw new Exception("Parameter List to set is empty!");

            List<VenusParams> venParams = new List<VenusParams>(0);
            int lengthTemp = indices.Length;
            for (int i = 0; i < lengthTemp; i++)
            {
                venParams.Add((VenusParams)indices[i]);
            }

            // The overload below does the real-index mapping and puts the asked indices back on
            // the results.
            paramList = Command_Params_Get(venParams.ToArray());

            return paramList;

        }

        /// <summary>
        /// Maps every virtual index to a real one, reads them all in one paged get, then restores
        /// the virtual indices on the results.
        /// </summary>
        public SEParam[] Command_Params_Get(VenusParams[] paramList)
        {
            SEParam[] returnParams = null;

            if (null == paramList)
                throw new NullReferenceException("Parameter List to set is null!");

            if (!(paramList.Length > 0))
                throw new Exception("Parameter List to set is empty!");

            int length = paramList.Length;

            // ushortList and askedList are parallel: position i holds the real index and the
            // virtual parameter of the same request.
            List<ushort> ushortList = new List<ushort>(0);
            List<VenusParams> askedList = new List<VenusParams>(0);

            for (int i = 0; i < length; i++)
            {
                VenusParams param = paramList[i];
                int paramIndex = DBParameterVersion.Instance.GetParamRealIndex((ushort)param, DeviceType.VENUS, DeviceSWVersion);
                // A parameter this firmware lacks (-1) has no type in the paged get, which leaves
                // it out.
                ushortList.Add((ushort)paramIndex);
                askedList.Add(param);
            }

            // The returned array can be shorter than the request; results are matched by index
            // rather than by position.
            returnParams = Command_Params_Get_Real(ushortList.ToArray());

            // Each result is put back under the index it was asked by, found by its device index.
            int paramLength = returnParams.Length;

            for (int i = 0; i < paramLength; i++)
            {
                SEParam param = returnParams[i];
                // IndexOf returns the first match. If two asked parameters map to the same real
                // index, both results take the first one's virtual index.
                if (param != null)
                    param.Index = (ushort)askedList[ushortList.IndexOf(param.Index)];
            }

            return returnParams;
        }

        #endregion



        #region Commands Parameter Management - Name
        /// <summary>
        /// Returns a param name of a given index. If param requested is capability index, the
        /// returned value is of the current version by firmware.
        /// </summary>
        /// <param name="index">Param index. If it is capability param it returns the one corresponding to the firmware version</param>
        /// <returns>Param Name</returns>
        public override string Command_Params_Get_Name(ushort index)
        {
            // The ushort goes to the VenusParams overload, which does the real-index mapping.
            return Command_Params_Get_Name((VenusParams)index);
        }

        public string Command_Params_Get_Name(VenusParams param)
        {
            // A -1 from the lookup becomes 0xFFFF in the ushort cast below.
            int paramIndex = DBParameterVersion.Instance.GetParamRealIndex((ushort)param, DeviceType.VENUS, DeviceSWVersion);
            return Command_Params_Get_Name_Real((ushort)paramIndex);
        }
        #endregion


        #region Commands Parameter Management - Info
        /// <summary>
        /// The ushort goes to the VenusParams overload, which does the real-index mapping.
        /// </summary>
        public override SEParamInfo Command_Params_Get_Info(ushort index)
        {
            return Command_Params_Get_Info((VenusParams)index);
        }


        public SEParamInfo Command_Params_Get_Info(VenusParams param)
        {
            // As with the name lookup, the real index depends on the cached SE version.
            int paramIndex = DBParameterVersion.Instance.GetParamRealIndex((ushort)param, DeviceType.VENUS, DeviceSWVersion);
            return Command_Params_Get_Info_Real((ushort)paramIndex);
        }
        #endregion


        #region Commands Parameter Management - Count
        /// <summary>
        /// Returns the param count of the device.
        /// </summary>
        /// <returns>Number of params supported</returns>
        public override int Command_Params_Get_Count()
        {
            // Needs no index mapping, because a count does not depend on which indices exist.
            return Command_Params_Get_Count_Real();
        }
        #endregion


        #region Commands Parameter Management - Single
        /// <summary>
        /// Sets a param to the device.
        /// </summary>
        /// <param name="param">The param to be set. This parameter must not be <code>null</code></param>
        public override void Command_Params_Set(SEParam param)
        {
            // Writes one parameter given by virtual index. A parameter this firmware lacks is
            // skipped without stopping or resetting the device.
            if (null == param)
                throw new NullReferenceException("No Parameter to send!");

            bool isResetRequired = false;
            // The caller's SEParam is changed in place below, so after the call its Index holds
            // the real index.
            int paramIndex = DBParameterVersion.Instance.GetParamRealIndex(param.Index, DeviceType.VENUS, DeviceSWVersion);
            if (paramIndex > -1)
            {
                // The device is stopped before any write.
                this.Command_Device_Stop();
                // The reset check must use the virtual index, so it comes before Index is
                // overwritten on the next line.
                isResetRequired = DBParameterVersion.Instance.IsResetRequiredForParam(param.Index, DeviceType.VENUS, DeviceSWVersion);
                param.Index = (ushort)paramIndex;
                Command_Params_Set_Real(param);
                // The reset runs only for parameters the database marks as needing one; for
                // example, with DeviceResetDelay 0x0C8 (200), the wait is
                // SLEEP_TIME_AFTER_RESET_DEFAULT + 200.
                if (isResetRequired)
                {
                    Command_Device_Reset(this.DeviceResetDelay);
                    System.Threading.Thread.Sleep(SLEEP_TIME_AFTER_RESET_DEFAULT + (int)this.DeviceResetDelay);
                }
            }
        }
        #endregion


        #region Commands Parameter Management - Multi
        /// <summary>
        /// Sets a list of parameters to the device
        /// </summary>
        /// <param name="paramList">The parameters list to send. This parameter must not be <code>null</code>.</param>
        public override void Command_Params_Set(SEParam[] paramList)
        {

            // A null list throws, while an empty list returns at once without touching the device.
            if (null == paramList)
                throw new NullReferenceException("Parameter List to set is null!");

            if (!(paramList.Length > 0))
                return;  //no parameters

            int length = paramList.Length;
            // listedParams keeps the caller's positions; null and unknown entries stay null in it.
            SEParam[] listedParams = new SEParam[length];
            for (int i = 0; i < length; i++)
            {
                SEParam param = paramList[i];
                // Null entries are skipped, and the array slot stays null.
                if (param == null)
                    continue;
                else
                {
                    // The indices of the caller's SEParam objects are changed in place to real
                    // indices; a parameter this firmware lacks is left out, as the single set
                    // sends nothing for it.
                    int paramIndex = DBParameterVersion.Instance.GetParamRealIndex(param.Index, DeviceType.VENUS, DeviceSWVersion);
                    if (paramIndex < 0)
                        continue;
                    param.Index = (ushort)paramIndex;
                    listedParams[i] = param;
                }
            }
            // The stop, the write and the reset run even if every entry was skipped, so the device
            // is always restarted for a non-empty list.
            this.Command_Device_Stop();
            Command_Params_Set_Real(listedParams);
            // Unlike the single set, every multi set resets the device, whatever the database says
            // about the parameters.
            Command_Device_Reset(this.DeviceResetDelay);

            // Blocks the calling thread for the default post-reset time plus the reset delay, so
            // later commands reach a device that has come back up.
            System.Threading.Thread.Sleep(SLEEP_TIME_AFTER_RESET_DEFAULT + (int)this.DeviceResetDelay);
        }
        #endregion



        #region Commands Venus Telemetry

        /// <summary>
        /// _CMD_VENUS_RD_SE_MEAS
        /// </summary>
        public DalvoLinStatus Command_Venus_GetSEmeas()
        {
            // Returns null when no reply arrives; otherwise the ten SE floats.
            DalvoLinStatus telemStat = null;
            Packet pktReq = BuildCommand((ushort)PktVenusSE._CMD_VENUS_RD_SE_MEAS, null);


            // The second argument here is the response code from ProtocolVenusResponses, not the
            // response flag the void commands pass.
            Packet pktRsp = Transcieve(pktReq, (ushort)ProtocolVenusResponses.PROT_RESP_VENUSMNGR_READ_SE_MEAS, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
            if (null != pktRsp)
                telemStat = ReadSEmeasFromResponse(pktRsp);

            return telemStat;
        }

        /// <summary>
        /// _CMD_VENUS_GET_VERSIONS
        /// </summary>
        public SEVenusVersion Command_Venus_GetVersions()
        {
            SEVenusVersion versions = null;

            // The request and response codes are given as bare numbers rather than enum members.
            SDP.Packets.Base.Packet pktReq = BuildCommand(0x33, null);
            Packet pktRsp = Transcieve(pktReq, 0xB0, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
            if (null != pktRsp)
            {
                versions = new SEVenusVersion();
                // The reply holds two 32-bit values: the SE version first, then the ISE version.
                versions.SeVer = pktRsp.RetrieveUInt32();
                versions.IseVer = pktRsp.RetrieveUInt32();
            }


            return versions;
        }

        /// <summary>
        /// _CMD_VENUS_RD_ISE_MEAS_1
        /// </summary>
        public DalvoLinStatusISE1 Command_Venus_GetISEmeas1()
        {
            // Returns null when no reply arrives; the reply layout is read by
            // ReadIseMeas1FromResponse.
            DalvoLinStatusISE1 inverterStatus1 = null;
            SDP.Packets.Base.Packet pktReq = BuildCommand((ushort)SDP.Packets.Primitive.PktVenusSE._CMD_VENUS_RD_ISE_MEAS_1, null);
            // The expected response code comes from PktVenusSE, next to the request code.
            SDP.Packets.Base.Packet pktRsp = Transcieve(pktReq, (ushort)SDP.Packets.Primitive.PktVenusSE._CMD_VENUS_RSP_ISE_MEAS_1, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
            if (null != pktRsp)
            {
                inverterStatus1 = ReadIseMeas1FromResponse(pktRsp);
            }

            return inverterStatus1;
        }

        /// <summary>
        /// _CMD_VENUS_RD_ISE_MEAS_2
        /// </summary>
        public DalvoLinStatusISE2 Command_Venus_GetISEmeas2()
        {
            // Returns null when no reply arrives; the reply layout is read by
            // ReadIseMeas2FromResponse.
            DalvoLinStatusISE2 inverterStatus2 = null;
            SDP.Packets.Base.Packet pktReq = BuildCommand((ushort)SDP.Packets.Primitive.PktVenusSE._CMD_VENUS_RD_ISE_MEAS_2, null);
            SDP.Packets.Base.Packet pktRsp = Transcieve(pktReq, (ushort)SDP.Packets.Primitive.PktVenusSE._CMD_VENUS_RSP_ISE_MEAS_2, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
            if (null != pktRsp)
            {
                inverterStatus2 = ReadIseMeas2FromResponse(pktRsp);
            }
            return inverterStatus2;
        }

        /// <summary>
        /// _CMD_VENUS_GET_SYSTEM_STATUS
        /// </summary>
        public DalvoLinSystemStatus Command_Venus_GetSysStatus()
        {
            DalvoLinSystemStatus telemSysStat = null;

            Packet pktReq = BuildCommand((ushort)PktVenusSE._CMD_VENUS_GET_SYSTEM_STATUS, null);

            // Waits up to 8000 instead of the default timeout.
            Packet pktRsp = Transcieve(pktReq, (ushort)PktVenusSE._CMD_VENUS_RSP_GET_SYSTEM_STATUS, 8000, this.DeviceDefaultRetries);
            if (null != pktRsp)
            {
                telemSysStat = new DalvoLinSystemStatus();
                // The reply opens with the same header as the telemetry records (16-bit code,
                // 16-bit size, 32-bit id), read before the data.
                telemSysStat.Header.Code = (ETelemCodes)pktRsp.RetrieveUInt16();
                telemSysStat.Header.DataSize = pktRsp.RetrieveUInt16();
                telemSysStat.Header.Id = pktRsp.RetrieveUInt32();
                telemSysStat.Vin = pktRsp.RetrieveSingle();
                telemSysStat.Vout = pktRsp.RetrieveSingle();
                telemSysStat.Power = pktRsp.RetrieveSingle();
                telemSysStat.Freq = pktRsp.RetrieveSingle();
                telemSysStat.Temp = pktRsp.RetrieveSingle();
                telemSysStat.Timer = pktRsp.RetrieveUInt32();
                // After five floats and a 32-bit timer come five 16-bit words: state, switch, last
                // error, ISE mode and relay status.
                telemSysStat.InvState = (EInvProcessState)pktRsp.RetrieveUInt16();
                telemSysStat.OnOffSwitch = pktRsp.RetrieveUInt16();
                // The last error, mode and relay words are read as signed 16-bit values, while the
                // state and switch are read as unsigned.
                telemSysStat.LastErr = (EVenusEventCodes)pktRsp.RetrieveInt16();
                telemSysStat.ISEMode = (EInvProtInverterMode)pktRsp.RetrieveInt16();
                telemSysStat.RelayStat = pktRsp.RetrieveInt16();

            }
            return telemSysStat;
        }

        /// <summary>
        /// _CMD_VENUS_GET_TELEM
        /// </summary>
        /// <param name="vTelemAll">Object to be set with status info</param>
        /// <param name="vTelemSysStat">Object to be set with system info</param>
        /// <param name="vTelemSysErr">Object to be set with system error info</param>
        /// <param name="plcTelem">ONbject to be set with plc telemetry</param>
        /// <returns>Telemetry code of the object read</returns>
        public ETelemCodes Command_Venus_GetTelem(ref DalvoLinAllStatus vTelemAll, ref DalvoLinSystemStatus vTelemSysStat, ref DalvoLinSystemError vTelemSysErr, ref PLC.EVVOBEXTelemetryGeneral plcTelem)
        {
            // Reads one telemetry record and routes it by its code into one of the four ref
            // records. All four must be non-null, since each has its size cleared.
            DalvoLinHeader header = new DalvoLinHeader();
            Packet pktReq = BuildCommand((ushort)PktVenusSE._CMD_VENUS_GET_TELEM, null);

            Packet pktRsp = Transcieve(pktReq, (ushort)PktVenusSE._CMD_VENUS_RSP_GET_TELEM, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
            // No reply and an empty reply both give NO_TELEM, and the ref records are left
            // untouched.
            if (null == pktRsp)
                return ETelemCodes.NO_TELEM;
            if (0 == pktRsp.Length)
                return ETelemCodes.NO_TELEM;


            // Every record starts with this header: a 16-bit code, a 16-bit data size and a 32-bit
            // id.
            header.Code = (ETelemCodes)pktRsp.RetrieveUInt16();
            header.DataSize = pktRsp.RetrieveUInt16();
            header.Id = pktRsp.RetrieveUInt32();

            // All four sizes are zeroed so the caller can tell which record was filled: only the
            // matching one receives the header with a non-zero size.
            vTelemAll.Header.DataSize = 0;
            vTelemSysStat.Header.DataSize = 0;
            vTelemSysErr.Header.DataSize = 0;
            plcTelem.Header.DataSize = 0;

            // A code outside these four cases fills no record, but is still returned.
            switch (header.Code)
            {
                case ETelemCodes.VTELEM_ALL_STATUS:
                    vTelemAll.Header = header;
                    // The four blocks follow each other in the packet, so the order of these reads
                    // is the wire order.
                    vTelemAll.SeStat = ReadSEmeasFromResponse(pktRsp);
                    vTelemAll.SeAccStatus = ReadSeAccStatusFromResponse(pktRsp);
                    vTelemAll.IseStat1 = ReadIseMeas1FromResponse(pktRsp);
                    vTelemAll.IseStat2 = ReadIseMeas2FromResponse(pktRsp);
                    break;
                // This layout differs from the one Command_Venus_GetSysStatus reads: there are no
                // frequency, temperature, error, mode or relay fields.
                case ETelemCodes.VTELEM_SYS_STATUS:
                    vTelemSysStat.Header = header;
                    vTelemSysStat.Vin = pktRsp.RetrieveSingle();
                    vTelemSysStat.Vout = pktRsp.RetrieveSingle();
                    vTelemSysStat.Power = pktRsp.RetrieveSingle();
                    vTelemSysStat.Timer = pktRsp.RetrieveUInt32();
                    vTelemSysStat.InvState = (EInvProcessState)pktRsp.RetrieveUInt16();
                    vTelemSysStat.OnOffSwitch = pktRsp.RetrieveUInt16();
                    break;
                // A system event carries a 32-bit timestamp and a 16-bit event code.
                case ETelemCodes.VTELEM_SYS_EVENT:
                    vTelemSysErr.Header = header;
                    vTelemSysErr.TimeStamp = pktRsp.RetrieveUInt32();
                    vTelemSysErr.Error = (EVenusEventCodes)pktRsp.RetrieveUInt16();
                    break;
                case ETelemCodes.PLCTELEM_GENERAL:
                    plcTelem.Header = header;
                    // The PLC record's data is taken as a fixed 13 bytes.
                    plcTelem.Data = pktRsp.RetrieveBytes(13);
                    break;
            }


            return header.Code;
        }


        /// <summary>
        /// Returns the current Priviledged status of the device
        /// </summary>
        /// <returns>PriviledgedStatus</returns>
        public EPrivilegedStates Command_Venus_PrivilegedGetStatus()
        {


            // Uses an 8000 timeout and reads one 16-bit word from the reply as the status.
            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_NON_PRIVILEDGED_GET_STATUS, null);
            SDP.Packets.Base.Packet rsp = Transcieve(pkt, (ushort)PktVenusSE._CMD_VENUS_NON_PRIVILEDGED_GET_STATUS_RESPONSE, 8000, this.DeviceDefaultRetries);

            return (EPrivilegedStates)rsp.RetrieveUInt16();
        }


        /// <summary>
        /// _CMD_VENUS_HOST_GET_STATUS
        /// </summary>
        /// <returns></returns>
        public SECurrentModemStatus Command_Venus_CurrentModemGetStatus()
        {

            // Returns null when no reply arrives.
            SECurrentModemStatus status = null;
            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_HOST_GET_STATUS, null);
            SDP.Packets.Base.Packet rsp = Transcieve(pkt, (ushort)PktVenusSE._CMD_VENUS_HOST_GET_STATUS_RESPONSE, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
            if (null != rsp)
            {
              status = new SECurrentModemStatus();
              // The reply holds a float progress, a 32-bit remaining time and a 16-bit state, in
              // that order.
              status.Progress = rsp.RetrieveSingle();
              status.RemainingTime = rsp.RetrieveUInt32();
              status.State = (CurrentModemStatus)rsp.RetrieveUInt16();
            }
            return status;
        }


        /// <summary>
        /// _CMD_VENUS_PRIVILEDGED_FETCH_EVENT
        /// </summary>
        /// <returns>DalvoLinPrivlidgedEvent</returns>
        public SelvaVio.Records.Extra.DalvoLinPrivlidgedEvent Command_Venus_PrivilegedGetEvent()
        {
            // Returns null when no reply arrives.
            DalvoLinPrivlidgedEvent ev = null;


            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_PRIVILEDGED_FETCH_EVENT, null);
            SDP.Packets.Base.Packet rsp = Transcieve(pkt, (ushort)PktVenusSE._CMD_VENUS_PRIVILEDGED_EVENT_RESPONSE, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
            if (null != rsp)
            {
                // The event reply opens with the same 8-byte header as telemetry records.
                DalvoLinHeader header = new DalvoLinHeader();
                header.Code = (ETelemCodes)rsp.RetrieveUInt16();
                header.DataSize = rsp.RetrieveUInt16();
                header.Id = rsp.RetrieveUInt32();

                ev = new DalvoLinPrivlidgedEvent();
                ev.Header = header;
                // After the header come a 32-bit timestamp, a 16-bit event code and a 16-bit count
                // of events.
                ev.TimeStamp = rsp.RetrieveUInt32();
                ev.Event = (EVenusEventCodes)rsp.RetrieveUInt16();
                ev.NumOfEvents = rsp.RetrieveUInt16();
            }

            return ev;
        }

        /// <summary>
        /// _CMD_VENUS_GET_COUNTRY_CODE
        /// </summary>
        /// <returns>Venus' country code</returns>
        public uint Command_Venus_GetCountryCode()
        {
            // Without a reply the method returns 0, which cannot be told apart from a reported
            // code of 0.
            uint ccode = 0;


            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_GET_COUNTRY_CODE, null);
            SDP.Packets.Base.Packet rsp = Transcieve(pkt, (ushort)PktVenusSE._CMD_VENUS_RSP_GET_COUNTRY_CODE, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
            if (null != rsp)
            {
                ccode = rsp.RetrieveUInt32();

            }


            return ccode;
        }

        /// <summary>
        /// _CMD_VENUS_READ_A2D_MEAS
        /// </summary>
        /// <returns>Buffer of 16 words of read data</returns>
        public ushort[] Command_Venus_ReadA2DMeas()
        {
            // Returns null when no reply arrives; otherwise exactly 16 words.
            ushort[] buff = null;
            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_READ_A2D_MEAS, null);
            SDP.Packets.Base.Packet rsp = Transcieve(pkt, (ushort)PktVenusSE._CMD_VENUS_READ_A2D_MEAS_RESPONSE, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
            if (null != rsp)
            {
                buff = new ushort[16];
                for (int i = 0; i < 16; i++)
                {
                    buff[i] = rsp.RetrieveUInt16();
                }
            }


            return buff;
        }

        /// <summary>
        /// _CMD_VENUS_GET_INVERTER_MODEL
        /// </summary>
        /// <returns>Inverter model</returns>
        public EInvModel Command_Venus_GetInverterModel()
        {
            // INV_MODEL_NONE is returned when no reply arrives.
            EInvModel invModel = EInvModel.INV_MODEL_NONE;
            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_GET_INVERTER_MODEL, null);
            SDP.Packets.Base.Packet rsp = Transcieve(pkt, (ushort)PktVenusSE._CMD_VENUS_GET_INVERTER_MODEL_RES, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
            if (null != rsp)
            {
                // The model arrives as a 16-bit word, matching what Command_Venus_SetInverterModel
                // sends.
                invModel = (EInvModel)rsp.RetrieveUInt16();
            }

            return invModel;
        }

        /// <summary>
        /// _CMD_VENUS_GET_COUNTRY_DEFAULTS
        /// </summary>
        /// <param name="country">Requested country code</param>
        /// <param name="paramNum">Number of values to read</param>
        /// <returns>EnergyQParams</returns>
        public uint[] Command_Venus_GetCountryDefaults(uint country, uint paramNum)
        {
            // The caller sets how many 32-bit values to read from the reply; paramNum 0 gives an
            // empty array.
            uint[] buff= null;
            List<object> data = new List<object>(0);
            data.Add(country);
            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_GET_COUNTRY_DEFAULTS, data);
            SDP.Packets.Base.Packet rsp = Transcieve(pkt, (ushort)PktVenusSE._CMD_VENUS_RSP_GET_COUNTRY_DEFAULTS, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
            if (null != rsp)
            {
              
                // Exactly paramNum values are read, however long the reply is.
                buff = new uint[paramNum];
                for (uint i = 0; i < paramNum;i++)
                {
                  buff[i] = rsp.RetrieveUInt32();
                }

            }
            return buff;
        }


        /// <summary>
        /// _CMD_VENUS_GET_COUNTRY_DEFAULTS
        /// </summary>
        /// <param name="country">Requested country code</param>
        /// <returns>EnergyQParams</returns>
        public uint[] Command_Venus_GetCountryDefaults(uint country)
        {
            // This overload works out the value count from the reply length instead of taking it
            // from the caller.
            uint[] buff = null;
            List<object> data = new List<object>(0);
            data.Add(country);
            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_GET_COUNTRY_DEFAULTS, data);
            SDP.Packets.Base.Packet rsp = Transcieve(pkt, (ushort)PktVenusSE._CMD_VENUS_RSP_GET_COUNTRY_DEFAULTS, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
            if (null != rsp)
            {
                int remainder;
                // The count is the number of whole 32-bit words; for example, a length of 18 gives
                // 4 values, and the remaining 2 are not read.
                int paramNum = System.Math.DivRem(rsp.Length, 4, out remainder);
                buff = new uint[paramNum];
                for (int i = 0; i < paramNum; i++)
                {
                    buff[i] = rsp.RetrieveUInt32();
                }
            }
            return buff;
        }
        #endregion

        #region Commands Venus Control
        /// <summary>
        /// _CMD_VENUS_PLC_TX_ENABLE
        /// </summary>
        /// <param name="isEnabled">true - enabled , false - false</param>
        public void Command_Venus_PlcTxEnable(bool isEnabled)
        {
            List<object> data = new List<object>(0);
            // The flag is sent as a 16-bit 1 or 0.
            data.Add(isEnabled ? (ushort)1 : (ushort)0);

            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_PLC_TX_ENABLE, data);
            Transcieve(pkt, SDP.CommManager.CMD_FLAG_EXPECTS_RESPONSE, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
        }

        /// <summary>
        /// _CMD_VENUS_ENABLE_PRIVILEDGED_MODE
        /// </summary>
        public void Command_Venus_EnablePriviledgedMode()
        {
            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_ENABLE_PRIVILEDGED_MODE, null);
            // Waits up to 8000 instead of the default timeout.
            Transcieve(pkt, SDP.CommManager.CMD_FLAG_EXPECTS_RESPONSE, 8000, this.DeviceDefaultRetries);
        }

        /// <summary>
        /// _CMD_VENUS_PRIVILEDGED_SET_PARAM
        /// </summary>
        /// <param name="index">Index of the parameter</param>
        /// <param name="val">Value to set</param>
        public void Command_Venus_PriviledgedSetParam(EProtocolDisconnectTestIndx index, ushort val)
        {
            // The index and the value each go out as a 16-bit word.
            List<object> data = new List<object>(0);
            data.Add((ushort)index);
            data.Add(val);

            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_PRIVILEDGED_SET_PARAM, data);
            Transcieve(pkt, SDP.CommManager.CMD_FLAG_EXPECTS_RESPONSE, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
        }

        /// <summary>
        /// _CMD_VENUS_SET_COUNTRY
        /// </summary>
        /// <param name="countryIndex">country code</param>
        public void Command_Venus_SetCountry(uint countryIndex)
        {
            // The code is sent as a 32-bit value. Command_Venus_GetCountryCode reads it back, and
            // UpgradeState_ConfigureParameters uses this method to restore it.
            List<object> data = new List<object>(0);
            data.Add(countryIndex);

            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_SET_COUNTRY, data);
            Transcieve(pkt, SDP.CommManager.CMD_FLAG_EXPECTS_RESPONSE, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
        }

        /// <summary>
        /// _CMD_VENUS_SET_INVERTER_MODEL
        /// </summary>
        /// <param name="model">Inverter model code</param>
        public void Command_Venus_SetInverterModel(EInvModel model)
        {
            List<object> data = new List<object>(0);
            // The model is sent as a 16-bit word, as the device reads it.
            data.Add((ushort)model);

            SDP.Packets.Base.Packet pkt = BuildCommand((ushort)PktVenusSE._CMD_VENUS_SET_INVERTER_MODEL, data);
            Transcieve(pkt, SDP.CommManager.CMD_FLAG_EXPECTS_RESPONSE, this.DeviceDefaultTimeout, this.DeviceDefaultRetries);
        }
        #endregion


        #region Extra Commands
        /// <summary>
        /// Gets the device software version
        /// </summary>
        /// <returns>Device software version</returns>
        public override SWVersion Command_Device_Version()
        {
            // Builds the SE version from version parameters read by their raw indices, with no
            // virtual mapping, since the mapping itself needs this version.
            SWVersion vDevVersion = new SWVersion();

            // These reads use Command_Params_Get_Real directly; the mapped Command_Params_Get
            // would call DBParameterVersion with a version that is not known yet.
            SEParam major = Command_Params_Get_Real((ushort)VenusParams.VENUS_SE_VERSION_MAJOR);
            SEParam minor = Command_Params_Get_Real((ushort)VenusParams.VENUS_SE_VERSION_MINOR);
            SEParam checksum = Command_Params_Get_Real((ushort)VenusParams.VENUS_SE_VERSION_CHECKSUM);


            string MajorVer = (major != null ? major.GetParamAsString() : null);
            string MinorVer = (minor != null ? minor.GetParamAsString() : null);
            string CheckSumVer = (checksum != null ? checksum.GetParamAsString() : null);

            // A missing or empty major or minor becomes 0; for example, "3" and "" give 3.0. A
            // non-numeric string throws from uint.Parse.
            vDevVersion.Major = (!string.IsNullOrEmpty(MajorVer) ? uint.Parse(MajorVer) : 0);
            vDevVersion.Minor = (!string.IsNullOrEmpty(MinorVer) ? uint.Parse(MinorVer) : 0);
            // The checksum stays null when it is missing, and a null checksum skips the database
            // build lookup below.
            vDevVersion.CheckSum = (string.IsNullOrEmpty(CheckSumVer) ? null : (uint?)uint.Parse(CheckSumVer));

            //BUILD is being handled at the DB level
            string  strBuild = (vDevVersion.CheckSum != null ? DBParameterVersion.Instance.GetVenusBuildFromCheckSum((uint)vDevVersion.CheckSum) : null);
            // The build parameter is read from the device only when no checksum is known or the
            // database has no build for it.
            if (strBuild == null)
            {
                SEParam build = Command_Params_Get_Real((ushort)VenusParams.VENUS_SE_VERSION_BUILD);
                string Build = (build != null ? build.GetParamAsString() : null);
                if (Build != null)
                    vDevVersion.Build = uint.Parse(Build);

            }
            else
            {
                // A build found in the database wins over the device's build parameter.
                uint buildFromXML = uint.Parse(strBuild);
                vDevVersion.Build = buildFromXML;
            }
            return vDevVersion;
        }

        /// <summary>
        /// Gets the device software version
        /// </summary>
        /// <returns>Device software version</returns>
        public SWVersion Command_Device_Version_Pwr()
        {
            // Reads the power-stage major and minor the same way as the SE version, with no build
            // or checksum.
            SWVersion pwrVersion = new SWVersion();

            SEParam major = Command_Params_Get_Real((ushort)VenusParams.VENUS_PWR_VERSION_MAJOR);
            SEParam minor = Command_Params_Get_Real((ushort)VenusParams.VENUS_PWR_VERSION_MINOR);


            string MajorVer = (major != null ? major.GetParamAsString() : null);
            string MinorVer = (minor != null ? minor.GetParamAsString() : null);

            // Only a null string is skipped, leaving the field as SWVersion's default; any other
            // string goes to uint.Parse, which throws if it is not a number.
            if (null != MajorVer)
                pwrVersion.Major = uint.Parse(MajorVer);
            if (null != MinorVer)
                pwrVersion.Minor = uint.Parse(MinorVer);

            return pwrVersion;
        }
        #endregion






        #region Overrides

        #region Upgrade

        #region Upgrade State - Verify Compliance
        /// <summary>
        /// First upgrade state. It checks the device against the compatibility list, then moves on
        /// to either Finished or SaveParamaeters. Any null argument returns without changing the
        /// state.
        /// </summary>
        public override void UpgradeState_VerifyCompliance(UPGRADE.UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList, List<DeviceVersionInfo> deviceUpgradeVersionList, List<DeviceCompatbilityItem> deviceCompatabilityList)
        {
            if (null == stateData ||
                null == deviceVersionList ||
                null == deviceUpgradeVersionList ||
                null == deviceCompatabilityList)
                return;

            // The device version list is positional: entry 0 must be the Venus version and entry 1
            // the ISE version, or the casts throw.
            VenusVersionInfo vVenusVersion = (VenusVersionInfo)deviceVersionList[0];
            IseVersionInfo vIseVersion = (IseVersionInfo)deviceVersionList[1];

            // Only entry 0 of the upgrade version list is used.
            VenusVersionInfo vVenusUpgradeVersion = (VenusVersionInfo)deviceUpgradeVersionList[0];

            // Every compatibility entry must be an IseCompatibilityItem; any other type throws
            // InvalidCastException here.
            List<IseCompatibilityItem> iseCompatList = new List<IseCompatibilityItem>(0);
            int length = deviceCompatabilityList.Count;
            for (int i = 0; i < length; i++)
            {
                iseCompatList.Add((IseCompatibilityItem)deviceCompatabilityList[i]);
            }

            //if upgrade version is checked against original version do not change stateData.OriginalIseVersion
            //or stateData.OriginalSeVersion
            if (vVenusVersion.Equals(vVenusUpgradeVersion))
            {
                // Same version as the upgrade means nothing is flashed, and the saved
                // compatibility and original versions are left as they were.
                stateData.UpgradeState = UPGRADE.UpgradeState.Finished;
            }
            else
            {

                // The search takes the first ISE item that lists the device's ISE version. The
                // inner break leaves only the inner loop, so the null check below ends the outer
                // one.
                IseCompatibilityItem iseCompatAct = null;
                foreach (IseCompatibilityItem iseItem in iseCompatList)
                {

                    foreach (IseVersionInfo iseVerInfo in iseItem.IseVersions)
                        if (iseVerInfo.Equals(vIseVersion))
                        {
                            iseCompatAct = iseItem;
                            break;

                        }
                    if (null != iseCompatAct)
                        break;
                }

                // No matching ISE entry aborts the upgrade with an exception naming the ISE
                // version.
                if (iseCompatAct == null)
                    throw new Exception(string.Format("Upgrade file is not compatible to ISE version - ({0})", vIseVersion.ToString()));


                VenusCompatibilityItem venusCompatAct = null;

                // The Venus search looks only inside the ISE entry chosen above.
                foreach (VenusCompatibilityItem venusItem in iseCompatAct.VenusCompatabilityList)
                {
                    foreach (VenusVersionInfo venVerInfo in venusItem.VenusVersions)
                        if (venVerInfo.Equals(vVenusVersion))
                        {
                            venusCompatAct = venusItem;
                            break;

                        }
                    if (null != venusCompatAct)
                        break;

                }


                // No matching Venus entry aborts the upgrade as well.
                if (null == venusCompatAct)
                    throw new Exception("Upgrade file is not compatible to Venus version - (" + vVenusVersion.ToString() + ")");



                // These three values are what the later states rely on: SaveParameters compares
                // the originals and reads RestoreParams, and ConfigureParameters uses the item.
                stateData.VenusCompatibiltyItem = venusCompatAct;
                stateData.OriginalVenusVersion = vVenusVersion;
                stateData.OriginalIseVersion = vIseVersion;

                // The state moves on only after both compatibility searches succeed.
                stateData.UpgradeState = UPGRADE.UpgradeState.SaveParamaeters;
            }
        }
        #endregion

        #region Upgrade State - Save Paremeters
        /// <summary>
        /// Second upgrade state. It reads the values of the compatibility item's RestoreParams from
        /// the device into stateData.SavedParameters. It needs VenusCompatibiltyItem from
        /// VerifyCompliance.
        /// </summary>
        public override void UpgradeState_SaveParameters(UPGRADE.UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList, uint? sufVersion)
        {
            if (null == stateData ||
                null == deviceVersionList)
                return;

            #region Upgrade State - Verify Compliance
            // When the device versions differ from the ones recorded during compliance, the state
            // goes back to VerifyCompliance and nothing is saved.
            if (null != deviceVersionList)
            {

                // Entries 0 and 1 are the current Venus and ISE versions, compared with the ones
                // VerifyCompliance stored.
                VenusVersionInfo originalVenusVersion = (VenusVersionInfo)deviceVersionList[0];
                IseVersionInfo originalIseVersion = (IseVersionInfo)deviceVersionList[1];

                if (!originalVenusVersion.Equals(stateData.OriginalVenusVersion) ||
                    !originalIseVersion.Equals(stateData.OriginalIseVersion))
                {
                    stateData.UpgradeState = UPGRADE.UpgradeState.VerifyCompliance;
                    return;
                }
            }
            #endregion

            // Any earlier saved list is replaced, so running this state again starts from empty.
            stateData.SavedParameters = new List<UPGRADE.ParamaeterPair>();

            foreach (int restoreParam in stateData.VenusCompatibiltyItem.RestoreParams)
            {
                int index = restoreParam;

                // With no sufVersion, each restore index goes through the database's virtual-index
                // lookup; when it has no result, the index is used as given.
                if (sufVersion == null)
                {

                    ushort? virutalIndex = DBParameterVersion.Instance.GetParamVirtualIndex(index, DeviceType.VENUS, DeviceSWVersion);

                    if (null != virutalIndex)
                    {
                        index = (int)virutalIndex;
                    }
                }

                // The get maps the index back to a real one. A parameter the device does not
                // return leaves param null, which throws on the next line.
                SEParam param = Command_Params_Get((VenusParams)index);
                string val = param.GetParamAsString();
                UPGRADE.ParamaeterPair paramPair = new UPGRADE.ParamaeterPair();
                // The pair stores the index used for the get, and ConfigureParameters writes to
                // that same index.
                paramPair.Index = index;
                paramPair.Value = val;
                stateData.SavedParameters.Add(paramPair);
            }

            // The state moves to UpgradeSoftware only after every restore parameter was read.
            stateData.UpgradeState = UPGRADE.UpgradeState.UpgradeSoftware;
        }
        #endregion

        #region Upgrade State - Upgrade Software
        /// <summary>
        /// Third upgrade state. It stops the device and sends the whole image from the upgrade
        /// data, then moves to VerifyVersionAfterUpgrade.
        /// </summary>
        public override void UpgradeState_UpgradeSoftwareStatus(UPGRADE.UpgradeStateData stateData, UPGRADE.UpgradeXmlData upgradeXmlData)
        {
            if (null == stateData ||
                null == upgradeXmlData)
                return;

            this.Command_Device_Stop();

            // A missing checksum in the upgrade data is passed as 0.
            uint dataChecksum = 0;
            if ((null != upgradeXmlData.UpgradeData.DataChecksum))
            {
                dataChecksum = (uint)upgradeXmlData.UpgradeData.DataChecksum;
            }

            // The full image length is sent from offset 0, and progress goes to UpgradeNotifier.
            DoUpgrade(upgradeXmlData.UpgradeData.Data, upgradeXmlData.UpgradeData.Data.Length, 0, dataChecksum, 0, UpgradeNotifier);

            // The state moves on after DoUpgrade returns; this method does not check the new
            // version itself.
            stateData.UpgradeState = Upgrade.Data.UpgradeState.VerifyVersionAfterUpgrade;
        }
        #endregion

        #region Upgrade State - Verify Version after upgrade
        /// <summary>
        /// Fourth upgrade state. It resets through the companion device, re-reads this device's
        /// versions, and compares the SE version with the upgrade target.
        /// </summary>
        public override void UpgradeState_VerifyVersionAfterUpgrade(UPGRADE.UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList, ObneViaDevice extraCommDevice)
        {
            if (null == stateData ||
                null == deviceVersionList)
                return;

            // Entry 0 is a record this method overwrites with the device's new version; entry 1 is
            // the target it must equal.
            VenusVersionInfo originalVenusVersion = (VenusVersionInfo)deviceVersionList[0];
            VenusVersionInfo upgradedVersion = (VenusVersionInfo)deviceVersionList[1];

            // extraCommDevice must be an SEPortia, or the cast throws; its reset uses a 500 delay.
            SEPortia vPortia = ((SEPortia)extraCommDevice);
            vPortia.Command_Device_Reset(500);


            // The current retry count is kept here so it can be written back after the version
            // reads. The count is raised to 50 so the version reads below keep retrying while the
            // device restarts after the reset.
            uint retries = this.DeviceDefaultRetries;
            this.DeviceDefaultRetries = 50;

            // The cached versions are replaced with the ones the upgraded firmware reports. The
            // index mapping in ConfigureParameters is keyed on DeviceSWVersion, so it uses the new
            // firmware's layout.
            this._deviceSWVersion = Command_Device_Version();
            this._deviceSWVersionPwr = Command_Device_Version_Pwr();
            this.DeviceDefaultRetries = retries;

            // The fields are copied into the caller's entry 0 so the comparison below uses the
            // device's actual numbers.
            SWVersion vSWVersion = DeviceSWVersion;

            originalVenusVersion.MajorVersion = vSWVersion.Major;
            originalVenusVersion.MinorVersion = vSWVersion.Minor;
            originalVenusVersion.BuildVersion = vSWVersion.Build;
            // A null checksum makes this cast throw InvalidOperationException.
            originalVenusVersion.Checksum = (uint)vSWVersion.CheckSum;

            // A mismatch restarts the sequence at VerifyCompliance; a match moves on to restoring
            // parameters.
            if (!originalVenusVersion.Equals(upgradedVersion))
            {
                stateData.UpgradeState = Upgrade.Data.UpgradeState.VerifyCompliance;
            }
            else
            {
                stateData.UpgradeState = Upgrade.Data.UpgradeState.ConfigureParamaeters;
            }
        }
        #endregion

        #region Upgrade State - Configure Parameters
        /// <summary>
        /// Fifth upgrade state. It writes back the country and the saved parameters plus the
        /// compatibility item's extra values, then finishes; any version mismatch sends it back to
        /// VerifyCompliance.
        /// </summary>
        public override void UpgradeState_ConfigureParameters(UPGRADE.UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList)
        {

            if (null == stateData ||
                null == deviceVersionList)
                return;

            // Entry 0 is the current version and entry 1 the upgrade target.
            VenusVersionInfo currentVenusVersion = (VenusVersionInfo)deviceVersionList[0];
            VenusVersionInfo upgradeVenusVersion = (VenusVersionInfo)deviceVersionList[1];

            if (!currentVenusVersion.Equals(upgradeVenusVersion))
            {
                stateData.UpgradeState = UPGRADE.UpgradeState.VerifyCompliance;
            }
            else
            {
                // The device is stopped before the country and parameter writes.
                this.Command_Device_Stop();

                //Take care of setting country code separately from restore parameters
                if (stateData.VenusCompatibiltyItem.SetCountry != null)
                {

                    // SetCountry is nullable, so both null and false skip the country restore.
                    if (stateData.VenusCompatibiltyItem.SetCountry == true)
                    {
                        //first set the BASE_COUNTRY_SOURCE in case Venus defaults the country programmed by the DSP
                        foreach (UPGRADE.ParamaeterPair pair in stateData.SavedParameters)
                        {
                            UPGRADE.ParamaeterPair paramPair = pair;
                            if (paramPair.Index == (int)VenusParams.BASE_COUNTRY_SOURCE)
                            {

                                // The single set here can reset and wait, if the database marks
                                // the country source as needing a reset.
                                SEParam param = new SEParam((ushort)paramPair.Index, (uint.Parse(paramPair.Value)));
                                this.Command_Params_Set(param);
                                break;
                            }
                        }
                        // The saved country code is preferred; without one, the code the device
                        // reports now is sent back through Command_Venus_SetCountry.
                        uint val = 0;
                        bool countryCodeFound = false;
                        foreach (UPGRADE.ParamaeterPair pair in stateData.SavedParameters)
                        {
                            UPGRADE.ParamaeterPair paramPair = pair;
                            if (paramPair.Index == (int)VenusParams.BASE_COUNTRY_CODE)
                            {
                                val = Convert.ToUInt32(paramPair.Value);
                                countryCodeFound = true;
                                break;
                            }
                        }
                        if (countryCodeFound)
                            this.Command_Venus_SetCountry(val);
                        else
                        { //else for countryCodeFound
                            // This fallback reads the current country code and sends it through
                            // the set-country command.
                            SEParam countryCodeActual = this.Command_Params_Get(VenusParams.INV_COUNTRY_CODE);
                            uint countryCodeVal = countryCodeActual.ValueUInt32;
                            this.Command_Venus_SetCountry(countryCodeVal);
                        }//end else for countryCodeFound

                    }

                }

                // Saved values are rebuilt with the type the database gives for each index, since
                // the saved pairs hold only strings.
                List<SEParam> paramsToSet = new List<SEParam>(0);

                foreach (UPGRADE.ParamaeterPair pair in stateData.SavedParameters)
                {
                    UPGRADE.ParamaeterPair paramPair = pair;
                    ushort index = (ushort)paramPair.Index;
                    // The type lookup uses the saved virtual index, the same index GetParamType
                    // hands to GetTypeOfParamVenus.
                    Type t = DBParameterVersion.Instance.GetTypeOfParamVenus(index);
                    ParamType pt = SEParam.GetParamTypeByType(t);

                    SEParam param = null;
                    // A type outside these four cases leaves param null. It is still added, and
                    // the multi set skips null entries.
                    switch (pt)
                    {
                        case ParamType.UINT32:
                            param = new SEParam(index, uint.Parse(paramPair.Value));
                            break;
                        case ParamType.FLOAT:
                            param = new SEParam(index, float.Parse(paramPair.Value));
                            break;
                        case ParamType.INT:
                            param = new SEParam(index, int.Parse(paramPair.Value));
                            break;
                        case ParamType.STRING:
                            param = new SEParam(index, paramPair.Value);
                            break;
                    }
                    // Saved values come first in the list and the compatibility extras after them.
                    paramsToSet.Add(param);
                }

                // The extra values from the compatibility item are typed and added the same way as
                // the saved ones.
                if ((null != stateData.VenusCompatibiltyItem) &&
                    (null != stateData.VenusCompatibiltyItem.ParamatersToSet))
                {
                    foreach (UPGRADE.ParamaeterPair pair in stateData.VenusCompatibiltyItem.ParamatersToSet)
                    {
                        UPGRADE.ParamaeterPair extraPair = pair;

                        ushort index = (ushort)extraPair.Index;
                        Type t = DBParameterVersion.Instance.GetTypeOfParamVenus(index);
                        ParamType pt = SEParam.GetParamTypeByType(t);

                        SEParam param = null;
                        switch (pt)
                        {
                            case ParamType.UINT32:
                                param = new SEParam(index, uint.Parse(extraPair.Value));
                                break;
                            case ParamType.FLOAT:
                                param = new SEParam(index, float.Parse(extraPair.Value));
                                break;
                            case ParamType.INT:
                                param = new SEParam(index, int.Parse(extraPair.Value));
                                break;
                            case ParamType.STRING:
                                param = new SEParam(index, extraPair.Value);
                                break;
                        }
                        paramsToSet.Add(param);
                    }

                }

                // One multi set writes everything. It stops the device, maps the indices to real
                // ones, writes them, then resets and waits.
                this.Command_Params_Set(paramsToSet.ToArray());

                // Finished is set only after the multi set returns without throwing.
                stateData.UpgradeState = UPGRADE.UpgradeState.Finished;
            }
        }
        #endregion

        #region Upgrade State - Finished
        /// <summary>
        /// Last upgrade state. It only checks that the device still reports the upgrade version; a
        /// match leaves the state as it is.
        /// </summary>
        public override void UpgradeState_Finished(UPGRADE.UpgradeStateData stateData, DeviceVersionInfo deviceVersion, DeviceVersionInfo upgradeVersion)
        {
            VenusVersionInfo currentVenusVersion = (VenusVersionInfo)deviceVersion;
            VenusVersionInfo upgradeVenusVersion = (VenusVersionInfo)upgradeVersion;




            // A mismatch sends the sequence back to VerifyCompliance.
            if (!currentVenusVersion.Equals(upgradeVenusVersion))
            {
                stateData.UpgradeState = UPGRADE.UpgradeState.VerifyCompliance;
            }
        }
        #endregion

        #endregion

        #endregion

    }
}
