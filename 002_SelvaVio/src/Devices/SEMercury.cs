/*
 * Drives a power-line connected device by building PLC packets and exchanging them through a
 * PLCManager wrapped around an ISEPLCCommandable owner. The constructor builds and starts that
 * manager only when an owner is given, then reads the device version over it when none was passed
 * in. Parameter reads and writes resolve each requested ID to a device index, send one packet and
 * decode the binary reply with ParseGetParameterResponse. Index resolution depends on
 * DeviceSWVersion, so the version read must come before any mapped parameter access. Static
 * helpers send broadcast telemetry-rate packets on their own PLCManager, and the upgrade-state
 * overrides have empty bodies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using BellaZa.Common;
using SelvaVio.Data;
using SelvaVio.Records;
using SelvaVio.Upgrade;
using SelvaVio.Upgrade.Data;
using SelvaVio.Upgrade.DeviceVersions.Base;

using GalroMex.SDP;
using GalroMex.SDP.Packets;
using GalroMex.SDP.Packets.Base;
using GalroMex.PLC;
using GalroMex.PLC.Packets;
using GalroMex.PLC.Packets.Base;

using SelvaVio.Records.Parameter;

namespace SelvaVio.Devices
{
    /// <summary>
    /// Four IDs (MODEL_TYPE, VERSION_MINOR, VERSION_SUF, TELEM_AVG_TIME_SEC) are sent with their
    /// raw enum value in the single get and set paths. Every other ID is first translated through
    /// DBParameterVersion using DeviceSWVersion.
    /// </summary>
    public class SEMercury : ObneViaDevice
    {
        #region Fields & Properties ...............................................


        /// <summary>
        /// Passed as the first argument of each PLC packet the instance methods build, except the
        /// pairing packets. The static helpers hard-code the same value, 20.
        /// </summary>
        public override uint DeviceMaxDataLength
        {
            get { return 20; }
        }


        /// <summary>
        /// Used twice by the batch set: as the argument to Command_Device_Reset and as extra sleep
        /// time, so the wait is SLEEP_TIME_AFTER_RESET_DEFAULT + 100 ms.
        /// </summary>
        public override uint DeviceResetDelay
        {
            get { return 100; }
        }

        
        /// <summary>
        /// Command_Device_Reset transmits through this property directly. Assigning it after
        /// construction does not rebuild _plcManager, which stays bound to the owner given to the
        /// constructor.
        /// </summary>
        public ISEPLCCommandable PLCCommandableOwner
        {
            get { return _plcCommandableOwner; }
            set { _plcCommandableOwner = value; }
        }
        private ISEPLCCommandable _plcCommandableOwner = null;
        /// <summary>
        /// Stays null when the constructor gets no owner. Every parameter get/set, pairing and
        /// force-telemetry call sends through it.
        /// </summary>
        private PLCManager _plcManager = null;

        #endregion ................................................


        #region Constructor .......................................................

        /// <summary>
        /// The order matters: the address and owner are stored before the manager is built with
        /// that address, and the connection is started before Command_Device_Version sends its
        /// first request.
        /// </summary>
        public SEMercury(
            uint address,
            CommManager commManager,
            ISEPLCCommandable plcCommandableOwner,
            Object owner,
            SWVersion version)
            : base(commManager, owner, version)
        {
            _address = address;
            _plcCommandableOwner = plcCommandableOwner;

            // This value is the timeout handed to every SendReceive call made by the instance
            // methods.
            DeviceDefaultTimeout = 10000; //10 sec timeout

            // if the portia device transmits a plc command we need this
            if(_plcCommandableOwner != null)
                _plcManager = new PLCManager(_plcCommandableOwner, address);


            if (_plcManager != null)
                _plcManager.StartConnection();

            // Get the SW version of the mercury; without a power-line owner there is no link to
            // read it over.
            if (version == null && _plcManager != null)
                _deviceSWVersion = Command_Device_Version();

        }
        #endregion ................................................


        #region Helper Functions ...................................................

        /// <summary>
        /// The reply layout is one byte giving the total byte count, one byte giving the parameter
        /// count, a 32-bit CTR and a 32-bit timestamp, which makes a 10-byte header. After that
        /// come 6-byte records, each a UInt32 value followed by an Int16 type code. BinaryReader
        /// reads these values little-endian. For example, a count of 22 yields records at positions
        /// 10 and 16, and reading stops at 22. The method returns null for null data, and also when
        /// the header already reaches the count.
        /// </summary>
        private SEParam[] ParseGetParameterResponse(List<ushort> indices, byte[] data)
        {
            if (data == null)
                return null;

            
            List<SEParam> paramList = null;
            
            MemoryStream memoryStream = new MemoryStream(data);
            BinaryReader br = new BinaryReader(memoryStream);
            
            // This count is measured from the start of the buffer, header included, because it is
            // compared against the stream position.
            byte bytesReceived = br.ReadByte();
            byte numberOfParams = br.ReadByte();
            UInt32 CTR = br.ReadUInt32();
            UInt32 timestamp = br.ReadUInt32();
            int paramIndex = -1;
            // The loop is bounded by the reply's byte count only. numberOfParams and the real
            // buffer length play no part, and the k-th record is matched to indices[k].
            while (memoryStream.Position < bytesReceived)
            {
                uint value = br.ReadUInt32();
                Int16 paramType = br.ReadInt16();

                // paramIndex starts at -1 so that the first record maps to indices[0].
                paramIndex++;
                
                SEParam param = null;

                // Each record carries the index requested at its position in the reply.
                ushort index = indices[paramIndex];

                // A type code outside the three handled cases leaves param null. That null is
                // still added, which keeps each array position aligned with its requested index.
                switch ((ParamType)paramType)
                {
                    case ParamType.UINT32:
                        param = new SEParam(index, value);
                        break;
                    case ParamType.FLOAT:
                        // The same raw 32 bits read above are handed to Utils helpers to produce
                        // the float or signed value.
                        param = new SEParam(index, Utils.UInt32AsFloat(value));
                        break;
                    case ParamType.INT:
                        param = new SEParam(index, Utils.UInt32AsInt32(value));
                        break;
                }

                
                // The list is created on the first record, so a reply with no records gives null
                // instead of an empty array.
                if (paramList == null)
                    paramList = new List<SEParam>(0);
                paramList.Add(param);
            }  

            return (paramList != null ? paramList.ToArray() : null);
        }

        /// <summary>
        /// Fields are pulled by successive Retrieve calls in the order reserved byte, command byte,
        /// CTR, then timestamp. No branch assigns responsePLC, so each path returns null.
        /// </summary>
        private PLCPacket parseResponse(Packet response)
        {
            PLCPacket responsePLC = null;

            if (response == null)
                return responsePLC;

            byte[] buffer = response.Data;
            if (buffer == null)
                return responsePLC;

            // Getting the length
            int len = response.Length;

            // Getting the reserved byte 0x00
            // Which no one seems to know
            byte reserved = response.RetrieveBytes(sizeof(byte))[0];

            // Getting the command
            byte commandByte = response.RetrieveBytes(sizeof(byte))[0];

            switch ((ProtocolPLCResponses)commandByte)
            {
                case ProtocolPLCResponses.RESPONSE_CONTINUOUS_SAMPLE:
                    break;
                
                case ProtocolPLCResponses.RESPONSE_ACK:
                    break;

                case ProtocolPLCResponses.RESPONSE_ERROR:
                    break;

                case ProtocolPLCResponses.RESPONSE_FREQ_ID:
                    break;

                case ProtocolPLCResponses.RESPONSE_PAIRING_STATUS:
                    break;

                case ProtocolPLCResponses.RESPONSE_TELEM_METADATA:
                    break;

                case ProtocolPLCResponses.RESPONSE_REBOOT:
                    break;
            }


            // Copy the CTR
            uint CTR = response.RetrieveUInt32();
            uint timestamp = response.RetrieveUInt32();

            return responsePLC;
        }
        #endregion ................................................


        #region Params ............................................................

        #region Base Params .......................................................

        /// <summary>
        /// Casts the raw ushort to MercuryParams and uses the typed overload, so the fixed-ID check
        /// applies to it as well.
        /// </summary>
        public override SEParam Command_Params_Get(ushort index)
        {
            return Command_Params_Get((MercuryParams)index);
        }

        /// <summary>
        /// The fixed IDs skip version mapping. For any other ID, a negative mapped index means no
        /// packet is sent and null is returned. Only one index is requested, so element 0 of the
        /// parsed reply is the answer, and it can itself be null when the reply carries an
        /// unhandled type code.
        /// </summary>
        public SEParam Command_Params_Get(MercuryParams param)
        {
            SEParam paramToReturn = null;
            
            if (param == MercuryParams.MODEL_TYPE ||
                param == MercuryParams.VERSION_MINOR ||
                param == MercuryParams.VERSION_SUF ||
                param == MercuryParams.TELEM_AVG_TIME_SEC)
            {// just use the param in PL
                List<ushort> indices = new List<ushort>(0);
                indices.Add((ushort)param);

                PLCPacketParamGet paramGetPLC = new PLCPacketParamGet(
                    DeviceMaxDataLength,
                    indices,
                    0xFFFFFFFD,
                    Address);

                byte[] dataReceived = _plcManager.SendReceive(paramGetPLC, DeviceDefaultTimeout, false);
                SEParam[] paramList = ParseGetParameterResponse(indices, dataReceived);
                paramToReturn = (paramList != null ? paramList[0] : null);
            }
            else
            {
                // Change the index (get the ACTUAL index for the device from the Different Index DB)
                int realIndex = DBParameterVersion.Instance.GetParamRealIndex((ushort)param, SelvaVio.Data.DeviceType.MERCURY, DeviceSWVersion);
                // GetParamRealIndex returns a negative value for an ID this device version lacks,
                // and that case falls through to return null.
                if (realIndex >= 0)
                {
                    List<ushort> indices = new List<ushort>(0);
                    indices.Add((ushort)realIndex);

                    PLCPacketParamGet paramGetPLC = new PLCPacketParamGet(
                        DeviceMaxDataLength,
                        indices,
                        0xFFFFFFFD,
                        Address);

                    byte[] dataReceived = _plcManager.SendReceive(paramGetPLC, DeviceDefaultTimeout, false);
                    SEParam[] paramList = ParseGetParameterResponse(indices, dataReceived);
                    paramToReturn = (paramList != null ? paramList[0] : null);
                }
            }
            return paramToReturn;
        }

        /// <summary>
        /// A null array throws NullReferenceException and an empty one throws Exception. Otherwise
        /// each ushort is cast to MercuryParams and the whole list goes to the array overload.
        /// </summary>
        public override SEParam[] Command_Params_Get(ushort[] indices)
        {
            if (indices == null)
                throw new NullReferenceException("Parameter List to set is null!");
            if (indices.Length <= 0)
                throw new Exception("Parameter List to set is empty!");

            // Move to list because we don't need to care about size
            List<MercuryParams> paramList = new List<MercuryParams>(0);
            for (int i = indices.Length, n = 0; n < i; n++)
            {
                // Cast
                paramList.Add((MercuryParams)indices[n]);
            }

            return Command_Params_Get(paramList.ToArray());
        }

        /// <summary>
        /// Unlike the single-ID overload, every ID here, the four fixed ones included, is
        /// translated through DBParameterVersion. IDs that map to a negative index are dropped
        /// silently, so results line up with the surviving indices and not with paramList. For
        /// example, [A,B,C] with B unmapped gives results for A and C at positions 0 and 1. If
        /// every ID is dropped, a packet with an empty index list is still sent.
        /// </summary>
        public SEParam[] Command_Params_Get(MercuryParams[] paramList)
        {
            // included here because the documentation says so!
            if (paramList == null)
                throw new NullReferenceException("Parameter List to set is null!");
            if (paramList.Length <= 0)
                throw new Exception("Parameter List to set is empty!");


            int length = paramList.Length;
            List<ushort> indices = new List<ushort>(0);


            for (int i = 0; i < length; i++)
            {
                MercuryParams mercuryParam = paramList[i];
                int realIndex = DBParameterVersion.Instance.GetParamRealIndex((ushort)mercuryParam, DeviceType.MERCURY, DeviceSWVersion);
                if (realIndex >= 0)
                {
                    indices.Add((ushort)realIndex);
                }
            }
            

            // 0xFFFFFFFD and Address are passed in the same positions as in the single-parameter
            // get.
            PLCPacketParamGet paramGetPLC = new PLCPacketParamGet(
                        DeviceMaxDataLength,
                        indices,
                        0xFFFFFFFD,
                        Address);

            byte[] data = _plcManager.SendReceive(paramGetPLC, DeviceDefaultTimeout, false);
            SEParam[] paramsReceived = ParseGetParameterResponse(indices, data);

            return paramsReceived;
        }


        /// <summary>
        /// The name overloads, the info overloads and the count give no device data: they return
        /// null, null and 0.
        /// </summary>
        public override string Command_Params_Get_Name(ushort index)
        {
            return null;
        }

        public string Command_Params_Get_Name(MercuryParams param)
        {
            return null;
        }


        public override SEParamInfo Command_Params_Get_Info(ushort index)
        {
            return null;
        }

        public SEParamInfo Command_Params_Get_Info(MercuryParams param)
        {
            return null;
        }


        public override int Command_Params_Get_Count()
        {
            return 0;
        }

        #endregion ................................................

        #region Set Params ........................................................
        
        /// <summary>
        /// Uses the same fixed-ID rule as the single get. A negative mapped index means nothing is
        /// sent and no error is raised. Only ValueUInt32 goes on the wire, so float and int
        /// parameters travel as their raw 32-bit value.
        /// </summary>
        public override void Command_Params_Set(SEParam param)
        {
            if (param == null)
                throw new NullReferenceException("No Parameter to send!");

            int realIndex = -1;

            if (param.Index == (ushort)MercuryParams.MODEL_TYPE    ||
                param.Index == (ushort)MercuryParams.VERSION_MINOR ||
                param.Index == (ushort)MercuryParams.VERSION_SUF ||
                param.Index == (ushort)MercuryParams.TELEM_AVG_TIME_SEC)
            {// no dif index needed
                realIndex = param.Index;
            }
            else
            {
                // Change the index (get the ACTUAL index for the device from the Different Index DB)
                realIndex = DBParameterVersion.Instance.GetParamRealIndex(param.Index, SelvaVio.Data.DeviceType.MERCURY, DeviceSWVersion);
            }
            if (realIndex > -1)
            {
                // change the index for the device to its real index
                param.Index = (ushort)realIndex;
                List<ushort> indices = new List<ushort>(0);
                List<uint> values = new List<uint>(0);

                indices.Add((ushort)realIndex);
                values.Add(param.ValueUInt32);//throwing away the fact the control could be float or int


                // Create the packet
                PLCPacketParamSet paramSetPLC = new PLCPacketParamSet(
                    DeviceMaxDataLength,
                    0xFFFFFFFD,
                    Address, indices, values);

                byte[] dataReceived = _plcManager.SendReceive(paramSetPLC, DeviceDefaultTimeout, false);


                // The set reply is decoded with the same parser as a get reply, matched against
                // the single index sent.
                SEParam[] paramsSet = ParseGetParameterResponse(indices, dataReceived);
            }
        }

        /// <summary>
        /// Same index resolution and in-place rewrite of param.Index as Command_Params_Set, but the
        /// packet type is PLCPacketParamSetVolatile.
        /// </summary>
        public void Command_Mercury_Params_Set_Volatile(SEParam param)
        {
            if (param == null)
                throw new NullReferenceException("No Parameter to send!");

            int realIndex = -1;

            if (param.Index == (ushort)MercuryParams.MODEL_TYPE ||
                param.Index == (ushort)MercuryParams.VERSION_MINOR ||
                param.Index == (ushort)MercuryParams.VERSION_SUF ||
                param.Index == (ushort)MercuryParams.TELEM_AVG_TIME_SEC)
            {// no dif index needed
                realIndex = param.Index;
            }
            else
            {
                // Change the index (get the ACTUAL index for the device from the Different Index DB)
                realIndex = DBParameterVersion.Instance.GetParamRealIndex(param.Index, SelvaVio.Data.DeviceType.MERCURY, DeviceSWVersion);
            }
            if (realIndex > -1)
            {
                // change the index for the device to its real index
                param.Index = (ushort)realIndex;
                List<ushort> indices = new List<ushort>(0);
                List<uint> values = new List<uint>(0);

                indices.Add((ushort)realIndex);
                values.Add(param.ValueUInt32);//throwing away the fact the control could be float or int


                // Create the packet
                PLCPacketParamSetVolatile paramSetPLC = new PLCPacketParamSetVolatile(
                    DeviceMaxDataLength,
                    0xFFFFFFFD,
                    Address, indices, values);

                byte[] dataReceived = _plcManager.SendReceive(paramSetPLC, DeviceDefaultTimeout, false);


                SEParam[] paramsSet = ParseGetParameterResponse(indices, dataReceived);
            }
        }
        
        /// <summary>
        /// Rewrites each non-null parameter's Index in place and skips null entries. It then hands
        /// the whole array, nulls included, to Command_Params_Set_Real, resets the device and
        /// sleeps so the reset can finish before returning.
        /// </summary>
        public override void Command_Params_Set(SEParam[] paramList)
        {
            if (paramList == null)
                throw new NullReferenceException("Parameter List to set is null!");
            if (paramList.Length <= 0)
                throw new Exception("Parameter List to set is empty!");

            int length = paramList.Length;


            for (int i = 0; i < length; i++)
            {
                SEParam param = paramList[i];

                if (param == null)
                    continue;
                else
                {
                    // Change the index (get the ACTUAL index for the device from the Different Index DB)
                    int realIndex = DBParameterVersion.Instance.GetParamRealIndex(param.Index, DeviceType.MERCURY, DeviceSWVersion);
                    // The first unmapped parameter ends the method before anything is sent, but
                    // the parameters before it already hold rewritten indices.
                    if (realIndex < 0)
                        return;//The param doesnt exists, no need to continue

                    // Here the fixed IDs are translated as well, unlike in the single-parameter
                    // set.
                    param.Index = (ushort)realIndex;
                }
            }

            // After we went through each param and modified it for the device, 
            // lets send it without index modification
            Command_Params_Set_Real(paramList);


            // The reset and the sleep run only when every parameter mapped. The sleep is in
            // milliseconds, for example SLEEP_TIME_AFTER_RESET_DEFAULT + 100.
            Command_Device_Reset(DeviceResetDelay);
            Thread.Sleep(SLEEP_TIME_AFTER_RESET_DEFAULT + (int)DeviceResetDelay);
        }
        #endregion ................................................

        #endregion ................................................


        #region Mercury Commands ..................................................

        #region General Commands ..................................................



        /// <summary>
        /// This path goes through PLCCommandableOwner directly instead of _plcManager, passing
        /// false as the second argument.
        /// </summary>
        public override void Command_Device_Reset()
        {
            PLCPacket plcPacketReset = new PLCPacketReset(DeviceMaxDataLength, Address);
            
            // Transmit and don't wait for ack
            // Mercury will reset without it
            PLCCommandableOwner.Command_PLC_Transmit(plcPacketReset.GetTransmition(), false);
        }



        /// <summary>
        /// Always sends a fresh version read. Only when shouldOverride is true is the result stored
        /// in _deviceSWVersion, the field the constructor also fills.
        /// </summary>
        public SWVersion Command_Device_Version(bool shouldOverride)
        {
            // Get the device SW
            SWVersion sw = Command_Device_Version();

            if (shouldOverride)
            {
                _deviceSWVersion = sw;
            }
            return sw;
        }
        /// <summary>
        /// A failed or null reply yields new SWVersion(0) rather than an exception.
        /// </summary>
        public override SWVersion Command_Device_Version()
        {
            // Get the device SW
            uint DBMinorSW =0;
            // VERSION_MINOR is one of the fixed IDs, so this read does not depend on
            // DeviceSWVersion, which may still be unknown while the constructor runs.
            SEParam param = Command_Params_Get(MercuryParams.VERSION_MINOR);
            DBMinorSW = param != null ? param.ValueUInt32 : 0;

            SWVersion sw = new SWVersion(DBMinorSW);

            return sw;
        }
        #endregion ................................................

        #region PLC Commands ......................................................

        /// <summary>
        /// The pairing packet takes DeviceDefaultRetries where other packets take
        /// DeviceMaxDataLength. The last SendReceive argument is true exactly when the packet has
        /// no ExpectedResponse.
        /// </summary>
        public void Command_Mercury_PLC_Pairing_Start(uint src, byte freqs)
        {

            PLCPacketPairingStart plcPacket = new PLCPacketPairingStart(DeviceDefaultRetries, src, Address, freqs);
            byte[] data = _plcManager.SendReceive(
                plcPacket, DeviceDefaultTimeout, 
                (null == plcPacket.ExpectedResponse ? true : false));
        }
        /// <summary>
        /// Unlike the other packets, this one is built from the source value alone, without
        /// Address.
        /// </summary>
        public void Command_Mercury_PLC_Pairing_Data(uint src)
        {
            PLCPacketPairingData plcPacket = new PLCPacketPairingData(DeviceDefaultRetries, src);
            byte[] data = _plcManager.SendReceive(
                plcPacket, DeviceDefaultTimeout,
                (null == plcPacket.ExpectedResponse ? true : false));
        }


        /// <summary>
        /// Uses the same ExpectedResponse-based third argument as the pairing commands.
        /// </summary>
        public void Command_Mercury_PLC_Force_Telemetry()
        {
            PLCPacketForceTelem plcPacket = new PLCPacketForceTelem(DeviceMaxDataLength, Address);
            byte[] data = _plcManager.SendReceive(
                plcPacket, DeviceDefaultTimeout,
                (null == plcPacket.ExpectedResponse ? true : false));
        }

        /// <summary>
        /// Builds its own PLCManager with destination uint.MaxValue and sends a volatile set of
        /// TELEM_AVG_TIME_SEC numOfTimesToSend times, so 0 sends nothing. The literals 20 and 10000
        /// match DeviceMaxDataLength and DeviceDefaultTimeout, and the raw enum value is used
        /// without version mapping.
        /// </summary>
        public static void Command_Mercury_PLC_Set_Telem_Speed(int seconds, ISEPLCCommandable plcCommandableDevice, uint numOfTimesToSend)
        {
            PLCManager plc = new PLCManager(plcCommandableDevice, uint.MaxValue);

            List<ushort> mercIndices = new List<ushort>(0);
            List<uint> mercValues = new List<uint>(0);

            // Set broadcast Mercury time to xxx
            mercIndices.Add((ushort)MercuryParams.TELEM_AVG_TIME_SEC);
            // A negative seconds value wraps in this cast, for example -1 becomes 4294967295.
            mercValues.Add((uint)seconds);
            PLCPacketParamSetVolatile mercPacket = new PLCPacketParamSetVolatile(
                20, plcCommandableDevice.GetAddress(), uint.MaxValue, mercIndices, mercValues);

            plc.StartConnection();
            for (int j = 0; j < numOfTimesToSend; ++j)
                plc.SendReceive(mercPacket, 10000, true);
        }
       
        #endregion ................................................

        #region Test Functions ....................................................

        /// <summary>
        /// Reads TELEM_AVG_TIME_SEC through the given instance, broadcasts a non-volatile set on a
        /// separate manager, closes that manager and reads the value again. Both readings stay in
        /// locals and the method returns null.
        /// </summary>
        private static int[] Command_Test_PLC_Broadcast(SEMercury mercuryToTestOn, ISEPLCCommandable plcCommandableDevice)
        {
            // Get the current time:
            SEParam paramRec = mercuryToTestOn.Command_Params_Get(MercuryParams.TELEM_AVG_TIME_SEC);


            uint dest = uint.MaxValue;
            PLCManager plc = new PLCManager(plcCommandableDevice, dest);

            List<ushort> indices = new List<ushort>(0);
            List<uint> values = new List<uint>(0);


            // Set a different rest time
            indices.Add((ushort)MercuryParams.TELEM_AVG_TIME_SEC);
            // 300 seconds is 5 minutes, sent under the raw enum index.
            uint curRateS = 300;//5Minutes
            values.Add(curRateS);
            PLCPacketParamSet paramSetPLC = new PLCPacketParamSet(
                20, plcCommandableDevice.GetAddress(), dest, indices, values);


            plc.StartConnection();
            //Send the set to broadcast
            plc.SendReceive(paramSetPLC, 10000, true);
            plc.CloseConnection();

            // Get the current time:
            SEParam paramRec1 = mercuryToTestOn.Command_Params_Get(MercuryParams.TELEM_AVG_TIME_SEC);

            return null;
        }

        #endregion ................................................

        #endregion ................................................


        #region Upgrade .............................................................
        
        /// <summary>
        /// All six upgrade-state overrides have empty bodies, so each upgrade stage returns
        /// immediately for this device without touching stateData.
        /// </summary>
        public override void UpgradeState_VerifyCompliance(
            UpgradeStateData stateData, 
            List<DeviceVersionInfo> deviceVersionList,
            List<DeviceVersionInfo> deviceUpgradeVersionList,
            List<DeviceCompatbilityItem> deviceCompatabilityList)
        {
            
        }
        public override void UpgradeState_SaveParameters(UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList, uint? sufVersion)
        {
            
        }

        public override void UpgradeState_UpgradeSoftwareStatus(UpgradeStateData stateData, UpgradeXmlData upgradeXmlData)
        {
        }


        public override void UpgradeState_VerifyVersionAfterUpgrade(UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList, ObneViaDevice extraCommDevice)
        {
        }

        public override void UpgradeState_ConfigureParameters(UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList)
        {
            
        }

        public override void UpgradeState_Finished(UpgradeStateData stateData, DeviceVersionInfo deviceVersion, DeviceVersionInfo upgradeVersion)
        {
            
        }

        #endregion ..............................................

    }
}
