/*
 * Exercises SEVenus, and in one test SEPortia, against a fixture holding two boards at 0x30 and
 * 0x31, reached through the CommManager the DeviceTests base provides. Most tests send a command,
 * then read the result back through the parameter API by virtual index. The Venus subclass adds a
 * read by real index for values a command leaves there. Extra SEVenus objects built with explicit
 * versions check version gates, and the upgrade tests call the UpgradeStateData steps directly and
 * check the state each one leaves.
 */
using System.Collections.Generic;
using System.Linq;
using BellaZa.Common;
using GalroMex.SDP;
using SelvaVio.Devices;
using SelvaVio.Records.Extra;
using SelvaVio.Records.Parameter;
using SelvaVio.Records.Status;
using SelvaVio.Upgrade.Data;
using SelvaVio.Upgrade.DeviceVersions.Base;
using SelvaVio.Upgrade.DeviceVersions.Compatibility;
using SelvaVio.Upgrade.DeviceVersions.Info;
using Xunit;
using PLC = SelvaVio.Records.PLC;

namespace Tests
{
    public class SEVenusTests : DeviceTests, IClassFixture<SEVenusTests.VenusDevice>
    {
        /// <summary>
        /// The two addresses are answered from different fixture files; the second gives a version
        /// reply without a checksum.
        /// </summary>
        public const uint ADDRESS = 0x30;
        public const uint ADDRESS_WITHOUT_CHECKSUM = 0x31;

        public class VenusDevice : StandIn
        {
            public VenusDevice() : base("0x30=venus.txt", "0x31=venus-nochecksum.txt") { }
        }

        /// <summary>
        /// An SEVenus that reads the parameters in which the stand-in keeps what a command sent.
        /// </summary>
        private class Venus : SEVenus
        {
            /// <summary>
            /// Both version arguments are null, so the versions come from the board, as the
            /// versions test checks.
            /// </summary>
            public Venus(CommManager commManager) : base(ADDRESS, commManager, null, null, null) { }

            /// <summary>
            /// Reads by the firmware's real index, bypassing the virtual-index mapping, so the
            /// duty-cycle test can check values a command wrote at real indices 900 to 902.
            /// </summary>
            public SEParam Kept(ushort realIndex)
            {
                return Command_Params_Get_Real(realIndex);
            }
        }

        private readonly Venus _venus;

        public SEVenusTests(VenusDevice standIn) : base(standIn)
        {
            // _commManager is inherited from DeviceTests and shared with the extra SEVenus and
            // SEPortia objects some tests build.
            _venus = new Venus(_commManager);
        }

        [Fact]
        public void SEVenusReadsItsVersions()
        {
            // The build comes from the parameter database by checksum, not from the device's 77.
            Assert.Equal("3.2.210 (0x1A2B)", _venus.DeviceSWVersion.ToString());
            Assert.Equal(1u, _venus.DeviceSWVersionPower.Major);
            Assert.Equal(4u, _venus.DeviceSWVersionPower.Minor);

            // These are the raw values the board returns, separate from the parsed DeviceSWVersion
            // and DeviceSWVersionPower above.
            SEVenusVersion versions = _venus.Command_Venus_GetVersions();
            Assert.Equal(302u, versions.SeVer);
            Assert.Equal(104u, versions.IseVer);
        }

        [Fact]
        public void AVersionWithoutChecksumTakesTheDevicesBuild()
        {
            SEVenus venus = new SEVenus(ADDRESS_WITHOUT_CHECKSUM, _commManager, null, null, null);
            Assert.Equal(8u, venus.DeviceSWVersion.Minor);
            Assert.Equal(41u, venus.DeviceSWVersion.Build);
            // With no checksum, there is nothing to look up, so minor 8 and build 41 are taken
            // from the device's own reply.
            Assert.Null(venus.DeviceSWVersion.CheckSum);
        }

        [Fact]
        public void SEVenusGetsAndSetsParametersByVirtualIndex()
        {
            _venus.Command_Params_Set(new SEParam((ushort)VenusParams.VTELEM_TIME, 600u));
            SEParam telemTime = _venus.Command_Params_Get(VenusParams.VTELEM_TIME);
            // The returned SEParam carries the virtual index used to ask, not the firmware's real
            // one.
            Assert.Equal((ushort)VenusParams.VTELEM_TIME, telemTime.Index);
            Assert.Equal(600u, telemTime.ValueUInt32);

            SEParam[] several = _venus.Command_Params_Get(new[] { VenusParams.MIN_VIN, VenusParams.VTELEM_TIME });
            Assert.Equal(150.0f, several[0].ValueFloat);
            Assert.Equal((ushort)VenusParams.VTELEM_TIME, several[1].Index);
            // This is the same value later asserted as the Id in the system-status header.
            Assert.Equal(7340033u, _venus.Command_Params_Get(VenusParams.VENUS_NULL).ValueUInt32);
            Assert.Equal("VIN_NIGHT", _venus.Command_Params_Get_Name(VenusParams.VIN_NIGHT));
            Assert.Equal(18, _venus.Command_Params_Get_Count());

            // With explicit versions 2.8 and 1.4, this object gates LOW_POWER_MODE_ENABLED away
            // while it still talks to the same board.
            SEVenus older = new SEVenus(ADDRESS, _commManager, null, new SWVersion(2, 8), new SWVersion(1, 4));
            Assert.Null(older.Command_Params_Get(VenusParams.LOW_POWER_MODE_ENABLED));
            // The gated write is not sent; the read through _venus below still sees 0.
            older.Command_Params_Set(new SEParam((ushort)VenusParams.LOW_POWER_MODE_ENABLED, 1u));
            Assert.Equal(0u, _venus.Command_Params_Get(VenusParams.LOW_POWER_MODE_ENABLED).ValueUInt32);
        }

        [Fact]
        public void SEVenusReadsItsMeasurements()
        {
            DalvoLinStatus se = _venus.Command_Venus_GetSEmeas();
            Assert.Equal(380.5f, se.Vin);
            Assert.Equal(1.25f, se.Vref2);

            DalvoLinStatusISE1 ise1 = _venus.Command_Venus_GetISEmeas1();
            Assert.Equal(12.5f, ise1.Iout);
            Assert.Equal(2875.5f, ise1.Pout);
            Assert.Equal(EInvProtInverterMode.INVPROT_OPERATION_REGULAR_MODE, ise1.InvMode);

            DalvoLinStatusISE2 ise2 = _venus.Command_Venus_GetISEmeas2();
            Assert.Equal(1500f, ise2.GndFaultResist);
            Assert.True(ise2.PhaseIout);
            Assert.False(ise2.PhaseVfilter);
            Assert.True(ise2.PhaseVout);

            // Exactly 16 channels come back, and the last holds 1600.
            ushort[] a2d = _venus.Command_Venus_ReadA2DMeas();
            Assert.Equal(16, a2d.Length);
            Assert.Equal(1600, a2d[15]);
        }

        [Fact]
        public void SEVenusReadsItsSystemStatus()
        {
            DalvoLinSystemStatus status = _venus.Command_Venus_GetSysStatus();
            Assert.Equal(ETelemCodes.VTELEM_SYS_STATUS, status.Header.Code);
            Assert.Equal(7340033u, status.Header.Id);
            Assert.Equal(50.01f, status.Freq);
            Assert.Equal(45.5f, status.Temp);
            Assert.Equal(3600u, status.Timer);
            Assert.Equal(EInvProcessState.INVPROCESS_OPERATION_STATE, status.InvState);
            Assert.Equal(EVenusEventCodes.VENUSLOG_NIGHT_MODE_INVCODE, status.LastErr);
            Assert.Equal(1, status.RelayStat);
        }

        [Fact]
        public void SEVenusFillsTheTelemetryRecordOfEachKind()
        {
            DalvoLinAllStatus all = new DalvoLinAllStatus();
            DalvoLinSystemStatus sysStatus = new DalvoLinSystemStatus();
            DalvoLinSystemError sysError = new DalvoLinSystemError();
            PLC.EVVOBEXTelemetryGeneral plc = new PLC.EVVOBEXTelemetryGeneral();

            // Each call fetches one telemetry item, returns its code and fills only the matching
            // ref record; this board yields all-status, system status, an event, PLC data, then
            // NO_TELEM.
            Assert.Equal(ETelemCodes.VTELEM_ALL_STATUS, _venus.Command_Venus_GetTelem(ref all, ref sysStatus, ref sysError, ref plc));
            Assert.Equal(124, all.Header.DataSize);
            Assert.Equal(230.25f, all.SeStat.Vout);
            Assert.Equal(1234.5f, all.SeAccStatus.AccWattHour);
            Assert.Equal(2875.5f, all.IseStat1.Pout);
            Assert.Equal(1500f, all.IseStat2.GndFaultResist);

            Assert.Equal(ETelemCodes.VTELEM_SYS_STATUS, _venus.Command_Venus_GetTelem(ref all, ref sysStatus, ref sysError, ref plc));
            // The all-status header filled by the first call now holds 0, not 124, so a reply of
            // another kind does not leave the earlier record intact.
            Assert.Equal(0, all.Header.DataSize);
            Assert.Equal(2875.5f, sysStatus.Power);
            Assert.Equal(EInvProcessState.INVPROCESS_OPERATION_STATE, sysStatus.InvState);

            Assert.Equal(ETelemCodes.VTELEM_SYS_EVENT, _venus.Command_Venus_GetTelem(ref all, ref sysStatus, ref sysError, ref plc));
            Assert.Equal(86400u, sysError.TimeStamp);
            Assert.Equal(EVenusEventCodes.VENUSLOG_NIGHT_MODE_INVCODE, sysError.Error);

            // The PLC record's Data length follows the reply, here 13 bytes.
            Assert.Equal(ETelemCodes.PLCTELEM_GENERAL, _venus.Command_Venus_GetTelem(ref all, ref sysStatus, ref sysError, ref plc));
            Assert.Equal(13, plc.Data.Length);
            Assert.Equal(13, plc.Data[12]);

            // Once the queue is empty, the call returns NO_TELEM.
            Assert.Equal(ETelemCodes.NO_TELEM, _venus.Command_Venus_GetTelem(ref all, ref sysStatus, ref sysError, ref plc));
        }

        [Fact]
        public void SEVenusSetsTheCountryAndReadsItsDefaults()
        {
            // The country is written through the parameter INV_COUNTRY_CODE, and GetCountryCode
            // reads back the same value.
            _venus.Command_Venus_SetCountry(5);
            Assert.Equal(5u, _venus.Command_Params_Get(VenusParams.INV_COUNTRY_CODE).ValueUInt32);
            Assert.Equal(5u, _venus.Command_Venus_GetCountryCode());
            Assert.Equal(new uint[] { 264, 195, 5100, 4900 }, _venus.Command_Venus_GetCountryDefaults(5));
            // The second argument limits how many defaults come back: 2 returns the first two of
            // the four.
            Assert.Equal(new uint[] { 264, 195 }, _venus.Command_Venus_GetCountryDefaults(5, 2));
        }

        [Fact]
        public void SEVenusSetsAndReadsTheInverterModel()
        {
            // The model is written through INV_PRODUCT_MODEL and read back by the model getter.
            _venus.Command_Venus_SetInverterModel((EInvModel)3);
            Assert.Equal(3u, _venus.Command_Params_Get(VenusParams.INV_PRODUCT_MODEL).ValueUInt32);
            Assert.Equal((EInvModel)3, _venus.Command_Venus_GetInverterModel());
        }

        [Fact]
        public void SEVenusStartsTheDutyCycleWithItsFieldsInOrder()
        {
            // The arguments come in the order int, float, bool, but the values are stored at real
            // indices 900, 901 and 902 in the order int, bool, float.
            _venus.Command_Venus_StartIseDutyCycle(4000, 50.0f, true);
            Assert.Equal(4000, _venus.Kept(900).ValueInt32);
            // The true flag is stored as 1.
            Assert.Equal(1u, _venus.Kept(901).ValueUInt32);
            Assert.Equal(50.0f, _venus.Kept(902).ValueFloat);
        }

        [Fact]
        public void SEVenusRunsThePowerLineTests()
        {
            _venus.Command_Venus_PlcTxEnable(true);
            _venus.Command_Venus_PlcRxTestInit();
            // Shift comes back as -2, so that field is signed.
            PLC.EVVOBEXRxTest rx = _venus.Command_Venus_PlcRxTest(95.0f, 105.0f, 2, 1, 10, 100);
            Assert.Equal(900, rx.G0ResMax);
            Assert.Equal(80, rx.EnergyOldMin);
            Assert.Equal(400, rx.EnergyOldAvg);
            // Transmission is enabled first and disabled last, around the receive and transmit
            // tests.
            Assert.Equal(-2, rx.Shift);
            _venus.Command_Venus_PlcTxTestStart(95.0f);
            _venus.Command_Venus_PlcTxTestStop();
            _venus.Command_Venus_PlcTxEnable(false);
        }

        [Fact]
        public void SEVenusWorksInPrivilegedMode()
        {
            // Privileged mode is entered before its status, parameter and event calls.
            _venus.Command_Venus_EnablePriviledgedMode();
            Assert.Equal((EPrivilegedStates)1, _venus.Command_Venus_PrivilegedGetStatus());
            _venus.Command_Venus_PriviledgedSetParam((EProtocolDisconnectTestIndx)2, 10);

            DalvoLinPrivlidgedEvent ev = _venus.Command_Venus_PrivilegedGetEvent();
            Assert.Equal(ETelemCodes.VTELEM_PRIVILEGED_EVENT, ev.Header.Code);
            // Same timestamp as the system event in the telemetry test.
            Assert.Equal(86400u, ev.TimeStamp);
            Assert.Equal(EVenusEventCodes.VENUSLOG_NIGHT_MODE_INVCODE, ev.Event);
            Assert.Equal(2, ev.NumOfEvents);
        }

        [Fact]
        public void SEVenusPairsOptimizersThroughTheCurrentModem()
        {
            ushort[] words = { 0x1234, 0x5678 };
            _venus.Command_Venus_CurrentModemStart();
            // The count, 2, matches the length of the array passed by ref.
            _venus.Command_Venus_CurrentModemSend(2, ref words);
            _venus.Command_Venus_CurrentModemSendPairing();
            _venus.Command_Venus_CurrentModemEndPairing();

            SECurrentModemStatus status = _venus.Command_Venus_CurrentModemGetStatus();
            Assert.Equal(42.5f, status.Progress);
            Assert.Equal(120u, status.RemainingTime);
            Assert.Equal(CurrentModemStatus.CRNTMDM_SENDING, status.State);
        }

        [Fact]
        public void AVersionChangeSendsTheUpgradeBackToCompliance()
        {
            // Compared with nowVersion, both the minor version and the checksum differ, while the
            // ISE version is unchanged.
            VenusVersionInfo checkedVersion = new VenusVersionInfo { MajorVersion = 3, MinorVersion = 2, Checksum = 6699 };
            VenusVersionInfo nowVersion = new VenusVersionInfo { MajorVersion = 3, MinorVersion = 3, Checksum = 7000 };
            IseVersionInfo ise = new IseVersionInfo { MajorVersion = 1, MinorVersion = 4 };
            UpgradeStateData venusState = new UpgradeStateData();
            venusState.OriginalVenusVersion = checkedVersion;
            venusState.OriginalIseVersion = ise;
            venusState.VenusCompatibiltyItem = new VenusCompatibilityItem { RestoreParams = new List<int>() };
            // Any version differing from the original sends the step back to VerifyCompliance.
            _venus.UpgradeState_SaveParameters(venusState, new List<DeviceVersionInfo> { nowVersion, ise }, null);
            Assert.Equal(UpgradeState.VerifyCompliance, venusState.UpgradeState);

            // No board answers at 0x7FFFFF on this link, and the version is passed in, so the step
            // below must decide from the version lists alone.
            SEPortia portia = new SEPortia(_commManager, 0x7FFFFF, null, new SWVersion(2, 40));
            UpgradeStateData portiaState = new UpgradeStateData();
            portiaState.OriginalPortiaVersion = new PortiaVersionInfo { MajorVersion = 2, MinorVersion = 40 };
            portiaState.PortiaCompatibiltyItem = new PortiaCompatibilityItem { RestoreParams = new List<int>() };
            // The Portia goes back in the same way when 2.40 turns into 2.41.
            portia.UpgradeState_SaveParameters(portiaState, new List<DeviceVersionInfo> { new PortiaVersionInfo { MajorVersion = 2, MinorVersion = 41 } }, null);
            Assert.Equal(UpgradeState.VerifyCompliance, portiaState.UpgradeState);
        }

        [Fact]
        public void ThePagedGetTypesAParameterWhoseRealIndexDiffers()
        {
            SEParam[] several = _venus.Command_Params_Get(new[] { VenusParams.BASE_COUNTRY_SOURCE, VenusParams.MIN_VIN });
            // Each returned entry keeps its requested virtual index even though
            // BASE_COUNTRY_SOURCE's real index differs, and MIN_VIN after it still holds 150.
            Assert.Equal(new[] { (ushort)VenusParams.BASE_COUNTRY_SOURCE, (ushort)VenusParams.MIN_VIN }, several.Select(param => param.Index));
            Assert.Equal(150.0f, several[1].ValueFloat);
        }

        [Fact]
        public void TheUpgradeSavesAndRestoresTheBaseCountry()
        {
            VenusVersionInfo version = new VenusVersionInfo { MajorVersion = 3, MinorVersion = 2, Checksum = 6699 };
            IseVersionInfo ise = new IseVersionInfo { MajorVersion = 1, MinorVersion = 4 };
            UpgradeStateData state = new UpgradeStateData();
            state.OriginalVenusVersion = version;
            state.OriginalIseVersion = ise;
            // With SetCountry on, restoring also applies the saved base country code as the
            // inverter country, which the last assertion checks.
            state.VenusCompatibiltyItem = new VenusCompatibilityItem { SetCountry = true };
            state.VenusCompatibiltyItem.RestoreParams = new List<int> { (int)VenusParams.BASE_COUNTRY_SOURCE, (int)VenusParams.BASE_COUNTRY_CODE };
            _venus.Command_Params_Set(new SEParam((ushort)VenusParams.BASE_COUNTRY_SOURCE, 1u));
            _venus.Command_Params_Set(new SEParam((ushort)VenusParams.BASE_COUNTRY_CODE, 9u));
            // The versions match the originals, so unlike the previous test the step saves the two
            // values and moves on to UpgradeSoftware.
            _venus.UpgradeState_SaveParameters(state, new List<DeviceVersionInfo> { version, ise }, 1);
            Assert.Equal(UpgradeState.UpgradeSoftware, state.UpgradeState);

            // as a new image leaves them
            _venus.Command_Params_Set(new[] { new SEParam((ushort)VenusParams.BASE_COUNTRY_SOURCE, 0u), new SEParam((ushort)VenusParams.BASE_COUNTRY_CODE, 0u) });
            // The restore reads from state.SavedParameters, since the board's values were just
            // zeroed.
            _venus.UpgradeState_ConfigureParameters(state, new List<DeviceVersionInfo> { version, version });
            Assert.Equal(UpgradeState.Finished, state.UpgradeState);
            Assert.Equal(1u, _venus.Command_Params_Get(VenusParams.BASE_COUNTRY_SOURCE).ValueUInt32);
            Assert.Equal(9u, _venus.Command_Params_Get(VenusParams.BASE_COUNTRY_CODE).ValueUInt32);
            // 9 was never written to INV_COUNTRY_CODE directly; it comes from the restored
            // BASE_COUNTRY_CODE because SetCountry is true.
            Assert.Equal(9u, _venus.Command_Params_Get(VenusParams.INV_COUNTRY_CODE).ValueUInt32);
        }
    }
}
