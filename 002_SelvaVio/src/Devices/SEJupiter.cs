/*
 * Drives one device through a packet command protocol, covering parameter access, status reads,
 * PLC transmit and firmware upgrades of its main and power firmware. Parameter calls take a
 * virtual index from the caller and map it to the device's real index through DBParameterVersion
 * for the cached main firmware version, then relabel results back to the virtual index. Sets stop
 * the device first and may reset it and block while it restarts. An upgrade runs as state methods
 * that each read UpgradeStateData and write the next UpgradeState: compliance picks compatibility
 * items, save reads listed values, upgrade flashes, verify resets and rereads versions, and
 * configure writes the saved values back. The _Power methods run a shorter flow for the power
 * firmware and skip compliance search and parameter saving. The cached _deviceSWVersion and
 * _deviceSWVersionPwr are shared by all of these, so a stale version gives wrong index mappings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Diagnostics;

using BellaZa.Common;
using GalroMex.SDP;
using GalroMex.SDP.Packets;
using GalroMex.SDP.Packets.Base;
using GalroMex.PLC;
using SelvaVio.Records.Jupiter;
using SelvaVio.Records.Status;
using SelvaVio.Records.Parameter;
using SelvaVio.Data;
using SelvaVio.Upgrade.Data;
using SelvaVio.Upgrade.DeviceVersions.Base;
using SelvaVio.Upgrade.DeviceVersions.Info;
using SelvaVio.Upgrade.DeviceVersions.Compatibility;

namespace SelvaVio.Devices
{
    /// <summary>
    /// Also serves as an ISEPLCCommandable by exposing its address and communication manager and by
    /// sending raw PLC payloads.
    /// </summary>
    public class SEJupiter : ObneViaDevice, ISEPLCCommandable
    {
        public const uint PROT_JUPITER_OFFSET = 0x00800000;

        /// <summary>
        /// Power firmware version: set from the constructor argument or read from raw parameters 5
        /// and 6, and replaced after a power upgrade.
        /// </summary>
        protected SWVersion _deviceSWVersionPwr;

        public SWVersion DeviceSWVersionPower
        {
            get { return _deviceSWVersionPwr; }
        }

        public override uint DeviceMaxDataLength
        {
            get
            {
                return 480;
            }
        }

        /// <summary>
        /// Used as the reset delay by both parameter sets, which then sleep
        /// SLEEP_TIME_AFTER_RESET_DEFAULT plus this value, 200, in milliseconds.
        /// </summary>
        public override uint DeviceResetDelay { get { return 200; } }
    
    	/// <summary>
    	/// A version passed as null is read from the device during construction. _address is
    	/// assigned before either read runs.
    	/// </summary>
    	public SEJupiter(uint address, CommManager commManager, object owner, SWVersion version, SWVersion pwrVersion) : base(commManager, owner, version)
        {
            _address = address;
            _deviceSWVersionPwr = pwrVersion;
            // The version read uses raw indices directly rather than the virtual map, because that
            // map's lookups take DeviceSWVersion as input.
            if (version == null) _deviceSWVersion = Command_Device_Version();
            if (pwrVersion == null) _deviceSWVersionPwr = Command_Device_Version_Pwr();
        }

        /// <summary>
        /// The paged get asks by real index; the database gives types by virtual index.
        /// </summary>
        protected override Type GetParamType(ushort index)
        {
            // Yields null when the database has no virtual index for this real index under the
            // current firmware.
            ushort? virtualIndex = DBParameterVersion.Instance.GetParamVirtualIndex(index, DeviceType.JUPITER, DeviceSWVersion);
            return virtualIndex.HasValue ? DBParameterVersion.Instance.GetTypeOfParamJupiter(virtualIndex.Value) : null;
        }

        /// <summary>
        /// Sends the payload under command 0x0218 as a 16-bit length followed by the bytes. A null
        /// payload sends nothing and does not throw.
        /// </summary>
        public void Command_PLC_Transmit(byte[] dataToSend, bool isTransmitOnly)
        {
            if (dataToSend == null) return;

            List<object> data = new List<object>(0);
            int len = dataToSend.Length;
            data.Add((ushort)len);
            data.Add(dataToSend);

            // Transmit-only passes 0 as the expected response to Transcieve. Otherwise an ACK is
            // awaited with the default timeout and retries.
            ushort expectedResponse = isTransmitOnly ? (ushort)0 : (ushort)ProtocolGeneralResponses.PROT_RESP_ACK;

            Packet packet = BuildCommand(0x0218, data);
            Transcieve(packet, expectedResponse, DeviceDefaultTimeout, DeviceDefaultRetries);
        }

        // ISEPLCCommandable INTERFACE IMPLEMENTATION /////////////////////////
        public uint GetAddress()
        {
            return Address;
        }

        public CommManager GetCommManager()
        {
            return CommManager;
        }
        ///////////////////////////////////////////////////////////////////////

        // *********
        // IParameterIntarface virtuals

        public override SEParam Command_Params_Get(ushort index)
        {
            // The cast makes the caller's index count as virtual, so it goes through the
            // real-index mapping below.
            return Command_Params_Get((JupiterParams)index);
        }

        public SEParam Command_Params_Get(JupiterParams param)
        {
            SEParam retval = null;
            int protocolParam = (int)param;

            // Index 0 bypasses the database and is read as real index 0, so its result keeps index
            // 0 without relabelling.
            if (protocolParam == 0)
            {
                retval = Command_Params_Get_Real((ushort)protocolParam);
            }
            else
            {
                // A parameter missing in this firmware maps to -1, which the ushort cast turns
                // into 65535 before the read.
                int realIndex = DBParameterVersion.Instance.GetParamRealIndex((ushort)protocolParam, DeviceType.JUPITER, DeviceSWVersion);
                retval = Command_Params_Get_Real((ushort)realIndex);

                // Gives the result the virtual index the caller asked for, not the device's real
                // one.
                if (retval != null) retval.Index = (ushort)param;
            }
            return retval;
        }

        public override SEParam[] Command_Params_Get(ushort[] indices)
        {
            // Null and empty lists both throw here. The list set, by contrast, returns quietly on
            // an empty list.
            if (indices == null) throw new NullReferenceException("Parameter List to set is null!");
            if (indices.Length <= 0) throw new Exception("Parameter List to set is empty!");

            List<JupiterParams> jupiterParams = new List<JupiterParams>(0);

            for (int i = 0, len = indices.Length; i < len; i++)
            {
                jupiterParams.Add((JupiterParams)indices[i]);
            }

            return Command_Params_Get(jupiterParams.ToArray());
        }

        /// <summary>
        /// Batch read: maps each asked index to a real index, fetches all of them with one paged
        /// call, then relabels each result.
        /// </summary>
        public SEParam[] Command_Params_Get(JupiterParams[] paramList)
        {
            if (paramList == null) throw new NullReferenceException("Parameter List to set is null!");
            if (paramList.Length <= 0) throw new Exception("Parameter List to set is empty!");
            
            int paramCount = paramList.Length;
            List<ushort> protocolParamList = new List<ushort>(0);
            List<JupiterParams> askedParamList = new List<JupiterParams>(0);
            for (int i = 0; i < paramCount; i++)
            {
                JupiterParams param = paramList[i];
                int realIndex = DBParameterVersion.Instance.GetParamRealIndex((ushort)param, DeviceType.JUPITER, DeviceSWVersion);
                // A parameter this firmware lacks (-1) has no type in the paged get, which leaves
                // it out.
                protocolParamList.Add((ushort)realIndex);
                askedParamList.Add(param);
            }

            // protocolParamList and askedParamList are filled in the same order, so a position in
            // one names the same parameter in the other.
            SEParam[] retVal =  Command_Params_Get_Real(protocolParamList.ToArray());

            // Each result is put back under the index it was asked by, found by its device index.
            int retValLen = retVal.Length;
            for (int i = 0; i < retValLen; i++)
            {
                SEParam param = retVal[i];
                if (param != null)
                    param.Index = (ushort)askedParamList[protocolParamList.IndexOf(param.Index)];
            }
            return retVal;
        }

        public override string Command_Params_Get_Name(ushort index)
        {
            return Command_Params_Get_Name((JupiterParams)index);
        }

        public string Command_Params_Get_Name(JupiterParams param)
        {
            int protocolParam = DBParameterVersion.Instance.GetParamRealIndex((ushort)param, DeviceType.JUPITER, DeviceSWVersion);
            // Asks the device for the name by real index. The string comes back as is, with no
            // relabelling.
            return Command_Params_Get_Name_Real((ushort)protocolParam);
        }

        public override SEParamInfo Command_Params_Get_Info(ushort index)
        {
            return Command_Params_Get_Info((JupiterParams)index);
        }

        public SEParamInfo Command_Params_Get_Info(JupiterParams param)
        {
            int protocolParam = DBParameterVersion.Instance.GetParamRealIndex((ushort)param, DeviceType.JUPITER, DeviceSWVersion);
            // Info is fetched by real index, mapped the same way as the name lookup.
            return Command_Params_Get_Info_Real((ushort)protocolParam);
        }

        public override int Command_Params_Get_Count()
        {
            // The count comes straight from the device, with no version mapping.
            return Command_Params_Get_Count_Real();
        }

        /// <summary>
        /// Single set: sends only parameters this firmware has (real index above -1). It stops the
        /// device first and resets and waits only when the database flags the parameter.
        /// </summary>
        public override void Command_Params_Set(SEParam param)
        {
            if (param == null) throw new NullReferenceException("No Parameter to send!");

            bool isReset = false;
            int realIndex = DBParameterVersion.Instance.GetParamRealIndex(param.Index, DeviceType.JUPITER, DeviceSWVersion);
            if (realIndex > -1)
            {
                Command_Device_Stop();
                // The reset flag is looked up by virtual index, so this must run before the next
                // line overwrites Index with the real one.
                isReset = DBParameterVersion.Instance.IsResetRequiredForParam(param.Index, DeviceType.JUPITER, DeviceSWVersion);

                // Changes the caller's SEParam: after the call its Index holds the real index.
                param.Index = (ushort)realIndex;
                Command_Params_Set_Real(param);

                if (isReset)
                {
                    Command_Device_Reset(DeviceResetDelay);
                    // Blocks the calling thread for SLEEP_TIME_AFTER_RESET_DEFAULT plus 200
                    // milliseconds while the device restarts.
                    Thread.Sleep(SLEEP_TIME_AFTER_RESET_DEFAULT + (int)DeviceResetDelay);
                }
            }
        }

        /// <summary>
        /// List set: an empty list returns without touching the device. Otherwise it stops, writes
        /// all mapped parameters at once, then always resets and waits, even when no entry needs a
        /// reset.
        /// </summary>
        public override void Command_Params_Set(SEParam[] paramList)
        {
            if (paramList == null) throw new NullReferenceException("Parameter List to set is null!");
            if (paramList.Length <= 0) return;

            int len = paramList.Length;
            // listedParams keeps the caller's positions. Entries that are null or missing in this
            // firmware stay null in the array passed on.
            SEParam[] listedParams = new SEParam[len];
            for (int i = 0; i < len; i++)
            {
                SEParam param = paramList[i];
                if (param == null) continue;

                int realIndex = DBParameterVersion.Instance.GetParamRealIndex(param.Index, DeviceType.JUPITER, DeviceSWVersion);
                // A parameter this firmware lacks is left out, as the single set sends nothing
                // for it.
                if (realIndex < 0) continue;
                // Overwrites the caller's object with the real index, as in the single set.
                param.Index = (ushort)realIndex;
                listedParams[i] = param;
            }

            Command_Device_Stop();
            Command_Params_Set_Real(listedParams);
            Command_Device_Reset(DeviceResetDelay);
            Thread.Sleep(SLEEP_TIME_AFTER_RESET_DEFAULT + (int)DeviceResetDelay);
        }

        // END parameter interface virtuals
        // *********

        public DalvoLinSystemStatusJupiter Command_Jupiter_GetSysStatus()
        {
            DalvoLinSystemStatusJupiter retVal = null;

            Packet request = BuildCommand((ushort)ProtocolJupiterCommands.PROT_CMD_JUPMNGR_GET_SYS_STATUS, null);
            // Uses a fixed timeout of 8000 in place of DeviceDefaultTimeout for the status reply.
            Packet reply = Transcieve(request, (ushort)ProtocolJupiterResponses.PROT_RESP_JUPMNGR_GET_SYS_STATUS, 8000, DeviceDefaultRetries);
            // With no reply the method returns null, never a partly filled record.
            if (reply != null)
            {
                retVal = new DalvoLinSystemStatusJupiter();

                // Fields must be read in exactly this order and width. The layout is a header of
                // two 16-bit values and a 32-bit id, eleven floats, a 32-bit timer and five 16-bit
                // values, 66 bytes in all; reordering would misread every later field.
                retVal.Header.Code = (ETelemCodes)reply.RetrieveUInt16();
                retVal.Header.DataSize = reply.RetrieveUInt16();
                retVal.Header.Id = reply.RetrieveUInt32();
                retVal.Vin = reply.RetrieveSingle();
                retVal.Vout = new SEPhaseData();
                retVal.Vout.Phase_1 = reply.RetrieveSingle();
                retVal.Vout.Phase_2 = reply.RetrieveSingle();
                retVal.Vout.Phase_3 = reply.RetrieveSingle();
                retVal.Power = new SEPhaseData();
                retVal.Power.Phase_1 = reply.RetrieveSingle();
                retVal.Power.Phase_2 = reply.RetrieveSingle();
                retVal.Power.Phase_3 = reply.RetrieveSingle();
                retVal.Freq = new SEPhaseData();
                retVal.Freq.Phase_1 = reply.RetrieveSingle();
                retVal.Freq.Phase_2 = reply.RetrieveSingle();
                retVal.Freq.Phase_3 = reply.RetrieveSingle();
                retVal.Temp = reply.RetrieveSingle();
                retVal.Timer = reply.RetrieveUInt32();
                retVal.InvState = (EInvProcessState)reply.RetrieveInt16();
                retVal.OnOffSwitch = reply.RetrieveUInt16();
                retVal.LastErr = (EVenusEventCodes)reply.RetrieveInt16();
                retVal.ISEMode = (EInvProtInverterMode)reply.RetrieveInt16();
                retVal.RelayStat = reply.RetrieveInt16();
            }
            return retVal;
        }

        /// <summary>
        /// Sends the country index as one 32-bit value and waits for an ACK.
        /// </summary>
        public void Command_Jupiter_SetCountry(uint countryIndex)
        {
            List<object> setCountryObj = new List<object>(0);
            setCountryObj.Add(countryIndex);

            Packet setRequest = BuildCommand((ushort)ProtocolJupiterCommands.PROT_CMD_JUPMNGR_SET_COUNTRY, setCountryObj);
            Transcieve(setRequest, (ushort)ProtocolGeneralResponses.PROT_RESP_ACK, DeviceDefaultTimeout, DeviceDefaultRetries);
        }

        public override SWVersion Command_Device_Version()
        {
            SWVersion retVal = new SWVersion();

            // Reads raw indices 1, 2 and 3 for major, minor and build, and 4 for the checksum.
            SEParam major = Command_Params_Get_Real((ushort)1);
            SEParam minor = Command_Params_Get_Real((ushort)2);
            SEParam build = Command_Params_Get_Real((ushort)3);
            SEParam checkSum = Command_Params_Get_Real((ushort)4);

            string majorVal = (major != null) ? major.GetParamAsString() : null;
            string minorVal = (minor != null) ? minor.GetParamAsString() : null;
            string buildVal = (build != null) ? build.GetParamAsString() : null;
            string checksumVal = (checkSum != null) ? checkSum.GetParamAsString() : null;

            // Each value goes through its string form. A missing parameter leaves that field
            // unset, and UInt32.Parse throws on a string that is not an unsigned number.
            if (majorVal != null) retVal.Major = UInt32.Parse(majorVal);
            if (minorVal != null) retVal.Minor = UInt32.Parse(minorVal);
            if (buildVal != null) retVal.Build = UInt32.Parse(buildVal);
            if (checksumVal != null) retVal.CheckSum = UInt32.Parse(checksumVal);

            return retVal;
        }

        /// <summary>
        /// The power version uses raw indices 5 and 6 for major and minor only, so build and
        /// checksum stay unset.
        /// </summary>
        public SWVersion Command_Device_Version_Pwr()
        {
            SWVersion retVal = new SWVersion();

            SEParam major = Command_Params_Get_Real((ushort)5);
            SEParam minor = Command_Params_Get_Real((ushort)6);

            string majorVal = (major != null) ? major.GetParamAsString() : null;
            string minorVal = (minor != null) ? minor.GetParamAsString() : null;

            if (majorVal != null) retVal.Major = UInt32.Parse(majorVal);
            if (minorVal != null) retVal.Minor = UInt32.Parse(minorVal);

            return retVal;
        }

        /// <summary>
        /// Expects deviceVersionList to hold the main version at [0] and the power version at [1],
        /// and the upgrade list to hold the target at [0]. The casts throw if other types are
        /// present.
        /// </summary>
        public override void UpgradeState_VerifyCompliance(UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList, List<DeviceVersionInfo> deviceUpgradeVersionList, List<DeviceCompatbilityItem> deviceCompatabilityList)
        {
            if (stateData == null || deviceVersionList == null || deviceUpgradeVersionList == null || deviceCompatabilityList == null) return;

            JupiterVersionInfo deviceVersion = (JupiterVersionInfo)deviceVersionList[0];
            JupiterPowerVersionInfo powerVersion = (JupiterPowerVersionInfo)deviceVersionList[1];
            JupiterVersionInfo upgradeVersion = (JupiterVersionInfo)deviceUpgradeVersionList[0];
            List<JupiterPowerCompatibilityItem> compatibilityList = new List<JupiterPowerCompatibilityItem>(0);
            int count = deviceCompatabilityList.Count;
            for (int i = 0; i < count; i++)
            {
                compatibilityList.Add((JupiterPowerCompatibilityItem)deviceCompatabilityList[i]);
            }

            // Already at the target version: skips straight to Finished and stores nothing else.
            if (deviceVersion.Equals(upgradeVersion))
            {
                stateData.UpgradeState = UpgradeState.Finished;
            }
            else
            {
                JupiterPowerCompatibilityItem powerItem = null;
                JupiterCompatibilityItem mainItem = null;

                // Takes the first item whose power list contains the device's power version, where
                // a null list matches any version. For example, with items A {1.2} and B null and
                // a power version of 1.3, A fails and B is chosen.
                foreach (JupiterPowerCompatibilityItem item in compatibilityList)
                {
                    if (item.JupiterPowerVersions == null)
                    {
                        powerItem = item;
                    }
                    else
                    {
                        foreach (JupiterPowerVersionInfo info in item.JupiterPowerVersions)
                        {
                            if (info.Equals(powerVersion))
                            {
                                powerItem = item;
                                break;
                            }
                        }
                    }
                    if (powerItem != null)
                    {
                        break;
                    }
                }
                // With no matching item the upgrade stops with an exception naming the power
                // version.
                if (powerItem == null) throw new Exception(String.Format("Upgrade file is not compatible to DSP2 version - ({0})", powerVersion.ToString()));

                // Runs the same first-match search inside the chosen item, this time against the
                // main version. A null list again matches anything.
                foreach (JupiterCompatibilityItem subItem in powerItem.JupiterCompatability)
                {
                    if (subItem.JupiterVersions == null)
                    {
                        mainItem = subItem;
                    }
                    else
                    {
                        foreach (JupiterVersionInfo info in subItem.JupiterVersions)
                        {
                            if (info.Equals(deviceVersion))
                            {
                                mainItem = subItem;
                                break;
                            }
                        }
                    }
                    if (mainItem != null)
                    {
                        break;
                    }
                }
                if (mainItem == null) throw new Exception("Upgrade file is not compatible to DSP1 version - (" + deviceVersion.ToString() + ")");

                // Later states compare against these stored versions and read RestoreParams,
                // SetCountry and ParamatersToSet from the chosen item.
                stateData.JupiterCompatibiltyItem = mainItem;
                stateData.OriginalJupiterVersion = deviceVersion;
                stateData.OriginalJupiterPowerVersion = powerVersion;
                stateData.UpgradeState = UpgradeState.SaveParamaeters;
            }
        }

        public override void UpgradeState_SaveParameters(UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList, uint? sufVersion)
        {
            if (stateData == null || deviceVersionList == null) return;

            JupiterVersionInfo deviceVersion = (JupiterVersionInfo)deviceVersionList[0];
            JupiterPowerVersionInfo powerVersion = (JupiterPowerVersionInfo)deviceVersionList[1];

            // If the firmware changed since compliance, the flow returns to VerifyCompliance
            // rather than saving values read under different index tables.
            if (!deviceVersion.Equals(stateData.OriginalJupiterVersion) || !powerVersion.Equals(stateData.OriginalJupiterPowerVersion))
            {
                stateData.UpgradeState = UpgradeState.VerifyCompliance;
                return;
            }

            stateData.SavedParameters = new List<ParamaeterPair>();
            string paramStr;
            int paramIndex;
            ushort? virtIndex;
            SEParam param;
            ParamaeterPair pair;

            foreach (int item in stateData.JupiterCompatibiltyItem.RestoreParams)
            {
                paramIndex = item;

                // With no sufVersion, each listed index is taken as real and swapped for its
                // virtual index when one exists. With sufVersion set, the listed index is used
                // unchanged.
                if (!sufVersion.HasValue)
                {
                    virtIndex = DBParameterVersion.Instance.GetParamVirtualIndex(paramIndex, DeviceType.JUPITER, DeviceSWVersion);
                    if (virtIndex != null) paramIndex = (int)virtIndex;
                }

                // The read maps back to a real index, so the pair stores the virtual index that
                // ConfigureParameters later writes to.
                param = Command_Params_Get((JupiterParams)paramIndex);
                paramStr = param.GetParamAsString();

                pair = new ParamaeterPair();
                pair.Index = paramIndex;
                pair.Value = paramStr;
                stateData.SavedParameters.Add(pair);
            }

            // Every listed parameter was saved as a string, so the flow moves on to flashing.
            stateData.UpgradeState = UpgradeState.UpgradeSoftware;
        }

        public override void UpgradeState_UpgradeSoftwareStatus(UpgradeStateData stateData, UpgradeXmlData upgradeXmlData)
        {
            if (stateData == null || upgradeXmlData == null) return;

            // A missing checksum in the upgrade data is passed as 0.
            uint checksum = 0;
            if (upgradeXmlData.UpgradeData.DataChecksum != null)
            {
                checksum = (uint)upgradeXmlData.UpgradeData.DataChecksum;
            }

            // Flashes the main image, passing 0 for the two arguments that the power upgrade sets
            // to 0x80000000 and 0x8000.
            DoUpgrade(upgradeXmlData.UpgradeData.Data, upgradeXmlData.UpgradeData.Data.Length, 0, checksum, 0, UpgradeNotifier);

            stateData.UpgradeState = UpgradeState.VerifyVersionAfterUpgrade;
        }

        public override void UpgradeState_VerifyVersionAfterUpgrade(UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList, ObneViaDevice extraCommDevice)
        {
            if (stateData == null || deviceVersionList == null) return;

            // Here deviceVersionList[1] is the target version, whereas VerifyCompliance takes the
            // target from a separate list.
            JupiterVersionInfo deviceVersion = (JupiterVersionInfo)deviceVersionList[0];
            JupiterVersionInfo upgradeVersion = (JupiterVersionInfo)deviceVersionList[1];

            // Resets this device with delay 0, then resets the extra device with delay 500. The
            // extra device must be an SEPortia or the cast throws.
            Command_Device_Reset(0);
            SEPortia portia = (SEPortia)extraCommDevice;
            portia.Command_Device_Reset(500);

            // Retries are raised to 50 while the device comes back from reset, then set back to
            // their earlier value.
            uint retries = this.DeviceDefaultRetries;
            this.DeviceDefaultRetries = 50;
            // Both cached versions are refreshed, so later index mappings use the new firmware's
            // tables.
            this._deviceSWVersion = Command_Device_Version();
            this._deviceSWVersionPwr = Command_Device_Version_Pwr();
            this.DeviceDefaultRetries = retries;
            
            Trace.WriteLine("D");
            // Writes the reread version into the list's entry object, so the caller's
            // deviceVersionList[0] now holds the new values.
            SWVersion version = this.DeviceSWVersion;
            deviceVersion.MajorVersion = version.Major;
            deviceVersion.MinorVersion = version.Minor;
            deviceVersion.BuildVersion = version.Build;
            deviceVersion.Checksum = version.CheckSum.Value;

            // A mismatch returns to VerifyCompliance for another round. A match moves on to
            // restoring parameters.
            if (!deviceVersion.Equals(upgradeVersion))
            {
                stateData.UpgradeState = UpgradeState.VerifyCompliance;
            }
            else
            {
                stateData.UpgradeState = UpgradeState.ConfigureParamaeters;
            }
        }

        public override void UpgradeState_ConfigureParameters(UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList)
        {
            if (stateData == null || deviceVersionList == null) return;

            JupiterVersionInfo deviceVersion = (JupiterVersionInfo)deviceVersionList[0];
            JupiterVersionInfo upgradeVersion = (JupiterVersionInfo)deviceVersionList[1];

            // The version is checked again before anything is written, so values are never
            // restored onto an unexpected firmware.
            if (!deviceVersion.Equals(upgradeVersion))
            {
                stateData.UpgradeState = UpgradeState.VerifyCompliance;
            }
            else
            {
                Command_Device_Stop();

                //Must handle the set country code before anything!!!!
                if (stateData.JupiterCompatibiltyItem.SetCountry != null)
                {
                    // A null or false SetCountry skips the grid and country step completely.
                    if ((bool)stateData.JupiterCompatibiltyItem.SetCountry)
                    {
                        //First Grid Setup
                        foreach (ParamaeterPair pair in stateData.SavedParameters)
                        {
                            // The saved pair with index 13 is sent alone as a UInt32 through the
                            // single set, which may itself reset the device.
                            if (pair.Index == 13)
                            {
                                SEParam param = new SEParam((ushort)pair.Index, UInt32.Parse(pair.Value));
                                Command_Params_Set(param);
                                break;
                            }
                        }

                        //Then country code
                        uint countryCode = 0;
                        bool found = false;
                        foreach (ParamaeterPair pair in stateData.SavedParameters)
                        {
                            // The country comes from the saved pair with index 12. Only the first
                            // such pair is used.
                            if (pair.Index == 12)
                            {
                                countryCode = Convert.ToUInt32(pair.Value);
                                found = true;
                                break;
                            }
                        }

                        // When no country code was saved, the device's current one is set again.
                        if (found)
                        {
                            Command_Jupiter_SetCountry(countryCode);
                        }
                        else
                        {
                            // Reads the current value through the virtual index INV_COUNTRY_CODE
                            // and sends it back as the country.
                            SEParam origCountryCode = Command_Params_Get(JupiterParams.INV_COUNTRY_CODE);
                            uint origValue = origCountryCode.ValueUInt32;
                            Command_Jupiter_SetCountry(origValue);
                        }
                    }
                }

                // Rebuilds each saved pair as an SEParam of the type the database gives for its
                // virtual index. For example, a FLOAT index holding "1.5" becomes a float
                // parameter.
                List<SEParam> parms = new List<SEParam>(0);
                foreach (ParamaeterPair pair in stateData.SavedParameters)
                {
                    ushort index = (ushort)pair.Index;
                    Type type = DBParameterVersion.Instance.GetTypeOfParamJupiter(index);
                    ParamType paramType = SEParam.GetParamTypeByType(type);
                    SEParam param = null;
                    // A type outside these four cases adds a null entry, and the list set skips
                    // nulls.
                    switch (paramType)
                    {
                        case ParamType.UINT32:
                            param = new SEParam(index, UInt32.Parse(pair.Value));
                            break;
                        case ParamType.FLOAT:
                            param = new SEParam(index, float.Parse(pair.Value));
                            break;
                        case ParamType.INT:
                            param = new SEParam(index, Int32.Parse(pair.Value));
                            break;
                        case ParamType.STRING:
                            param = new SEParam(index, pair.Value);
                            break;
                    }
                    parms.Add(param);
                }

                // Extra values from the compatibility item are converted the same way and appended
                // after the saved ones. The list set then sends both groups together.
                if (stateData.JupiterCompatibiltyItem != null && stateData.JupiterCompatibiltyItem.ParamatersToSet != null)
                {
                    foreach (ParamaeterPair pair in stateData.JupiterCompatibiltyItem.ParamatersToSet)
                    {
                        ushort index = (ushort)pair.Index;
                        Type type = DBParameterVersion.Instance.GetTypeOfParamJupiter(index);
                        ParamType paramType = SEParam.GetParamTypeByType(type);
                        SEParam param = null;
                        switch (paramType)
                        {
                            case ParamType.UINT32:
                                param = new SEParam(index, UInt32.Parse(pair.Value));
                                break;
                            case ParamType.FLOAT:
                                param = new SEParam(index, float.Parse(pair.Value));
                                break;
                            case ParamType.INT:
                                param = new SEParam(index, Int32.Parse(pair.Value));
                                break;
                            case ParamType.STRING:
                                param = new SEParam(index, pair.Value);
                                break;
                        }
                        parms.Add(param);
                    }
                }

                // The list set stops the device, writes every entry, resets the device and waits
                // before the state becomes Finished.
                Command_Params_Set(parms.ToArray());
                stateData.UpgradeState = UpgradeState.Finished;
            }
        }

        public override void UpgradeState_Finished(UpgradeStateData stateData, DeviceVersionInfo deviceVersion, DeviceVersionInfo upgradeVersion)
        {
            JupiterVersionInfo devVersion = (JupiterVersionInfo)deviceVersion;
            JupiterVersionInfo updVersion = (JupiterVersionInfo)upgradeVersion;

            // Matching versions leave the state unchanged. Only a mismatch sends the flow back to
            // VerifyCompliance.
            if (!devVersion.Equals(updVersion))
            {
                stateData.UpgradeState = UpgradeState.VerifyCompliance;
            }
        }

        public void UpgradeState_VerifyCompliance_Power(UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList, List<DeviceVersionInfo> deviceUpgradeVersionList, List<DeviceCompatbilityItem> deviceCompatabilityList)
        {
            if (stateData == null || deviceVersionList == null || deviceUpgradeVersionList == null) return;

            JupiterPowerVersionInfo deviceVersion = (JupiterPowerVersionInfo)deviceVersionList[0];
            JupiterPowerVersionInfo upgradeVersion = (JupiterPowerVersionInfo)deviceUpgradeVersionList[0];

            // The power firmware has no compatibility search or parameter saving. Equal versions
            // finish, and any other version goes straight to UpgradeSoftware.
            if (deviceVersion.Equals(upgradeVersion))
            {
                stateData.UpgradeState = UpgradeState.Finished;
            }
            else
                stateData.UpgradeState = UpgradeState.UpgradeSoftware;
        }

        public void UpgradeState_UpgradeSoftwareStatus_Power(UpgradeStateData stateData, UpgradeXmlData upgradeXmlData)
        {
            if (stateData == null || upgradeXmlData == null) return;

            uint checksum = 0;
            if (upgradeXmlData.UpgradeData.DataChecksum != null)
            {
                checksum = (uint)upgradeXmlData.UpgradeData.DataChecksum;
            }

            // Same flash call as the main upgrade, but with 0x80000000 and 0x8000 in the two
            // position arguments.
            DoUpgrade(upgradeXmlData.UpgradeData.Data, upgradeXmlData.UpgradeData.Data.Length, 0x80000000, checksum, 0x8000, UpgradeNotifier);

            stateData.UpgradeState = UpgradeState.VerifyVersionAfterUpgrade;
        }

        /// <summary>
        /// Like the main check, but only the power version is reread, and a match goes straight to
        /// Finished because no parameters were saved.
        /// </summary>
        public void UpgradeState_VerifyVersionAfterUpgrade_Power(UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList, ObneViaDevice extraCommDevice)
        {
            if (stateData == null || deviceVersionList == null) return;

            JupiterPowerVersionInfo deviceVersion = (JupiterPowerVersionInfo)deviceVersionList[0];
            JupiterPowerVersionInfo upgradeVersion = (JupiterPowerVersionInfo)deviceVersionList[1];

            Command_Device_Reset(0);

            SEPortia portia = (SEPortia)extraCommDevice;
            portia.Command_Device_Reset(500);

            uint retries = this.DeviceDefaultRetries;
            this.DeviceDefaultRetries = 50;
            // Only the power version is refreshed. The main version cache keeps its earlier value.
            this._deviceSWVersionPwr = Command_Device_Version_Pwr();
            this.DeviceDefaultRetries = retries;

            SWVersion version = this.DeviceSWVersionPower;
            deviceVersion.MajorVersion = version.Major;
            deviceVersion.MinorVersion = version.Minor;

            if (!deviceVersion.Equals(upgradeVersion))
            {
                stateData.UpgradeState = UpgradeState.VerifyCompliance;
            }
            else
            {
                stateData.UpgradeState = UpgradeState.Finished;
            }
        }

        public void UpgradeState_Finished_Power(UpgradeStateData stateData, DeviceVersionInfo deviceVersion, DeviceVersionInfo upgradeVersion)
        {
            JupiterPowerVersionInfo devVersion = (JupiterPowerVersionInfo)deviceVersion;
            JupiterPowerVersionInfo updVersion = (JupiterPowerVersionInfo)upgradeVersion;

            // Same check as UpgradeState_Finished, using the power version types.
            if (!devVersion.Equals(updVersion))
            {
                stateData.UpgradeState = UpgradeState.VerifyCompliance;
            }
        }
    }
}
