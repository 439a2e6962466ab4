/*
 * Checks SEJupiter at ADDRESS, plus an SEPortia at PORTIA_ADDRESS, against a StandIn fixture with
 * one register file for each. Most tests use parameter access by virtual index, where the firmware
 * version decides which names exist. Names the database does not list are dropped from lists and
 * not sent. Other tests read the system status and the device versions. The upgrade tests drive
 * single UpgradeState steps on an UpgradeStateData and check the state each step leaves; where
 * data is written, it is read back with Command_Upgrade_Read_Size and Command_Upgrade_Read_Data.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BellaZa.Common;
using GalroMex.SDP;
using SelvaVio.Devices;
using SelvaVio.Records.Parameter;
using SelvaVio.Records.Status;
using SelvaVio.Upgrade.Data;
using SelvaVio.Upgrade.DeviceVersions.Base;
using SelvaVio.Upgrade.DeviceVersions.Compatibility;
using SelvaVio.Upgrade.DeviceVersions.Info;
using Xunit;

namespace Tests
{
    public class SEJupiterTests : DeviceTests, IClassFixture<SEJupiterTests.JupiterDevice>
    {
        public const uint ADDRESS = 0x20;
        public const uint PORTIA_ADDRESS = 0x7F100001;

        public class JupiterDevice : StandIn
        {
            public JupiterDevice() : base("0x20=jupiter.txt", "0x7F100001=portia.txt") { }
        }

        /// <summary>
        /// An SEJupiter that takes its image from a file of one hexadecimal byte a line.
        /// </summary>
        private class HexFileJupiter : SEJupiter
        {
            public HexFileJupiter(CommManager commManager, SWVersion version, SWVersion pwrVersion) : base(ADDRESS, commManager, null, version, pwrVersion) { }

            public void Upgrade(string fileName, int bank)
            {
                // FullUpgrade is given the file name and bank rather than bytes, and reports
                // through the test Notifier.
                FullUpgrade(fileName, bank, this, new FirmwareUpgraderTests.Notifier());
            }
        }

        private readonly SEJupiter _jupiter;

        public SEJupiterTests(JupiterDevice standIn) : base(standIn)
        {
            // Both versions are passed as null, and the version test expects them to be read from
            // the device.
            _jupiter = new SEJupiter(ADDRESS, _commManager, null, null, null);
        }

        [Fact]
        public void SEJupiterReadsItsVersions()
        {
            Assert.Equal("2.5.110 (0x3F2A)", _jupiter.DeviceSWVersion.ToString());
            Assert.Equal(1u, _jupiter.DeviceSWVersionPower.Major);
            Assert.Equal(9u, _jupiter.DeviceSWVersionPower.Minor);
        }

        [Fact]
        public void SEJupiterGetsAndSetsParametersByVirtualIndex()
        {
            _jupiter.Command_Params_Set(new SEParam((ushort)JupiterParams.VTELEM_TIME, 600u));
            SEParam telemTime = _jupiter.Command_Params_Get(JupiterParams.VTELEM_TIME);
            Assert.Equal((ushort)JupiterParams.VTELEM_TIME, telemTime.Index);
            Assert.Equal(600u, telemTime.ValueUInt32);

            SEParam[] several = _jupiter.Command_Params_Get(new[] { JupiterParams.MIN_VIN, JupiterParams.VTELEM_TIME });
            Assert.Equal(150.0f, several[0].ValueFloat);
            Assert.Equal(600u, several[1].ValueUInt32);
            Assert.Equal("VIN_NIGHT", _jupiter.Command_Params_Get_Name(JupiterParams.VIN_NIGHT));
            Assert.Equal(14, _jupiter.Command_Params_Get_Count());
        }

        [Fact]
        public void AParameterTheFirmwareLacksIsRefused()
        {
            // The explicit versions 1.8 and 1.9 are older than the device's 2.5.110, so
            // LOW_POWER_MODE_ENABLED does not exist for this instance.
            SEJupiter older = new SEJupiter(ADDRESS, _commManager, null, new SWVersion(1, 8), new SWVersion(1, 9));
            Assert.Null(older.Command_Params_Get(JupiterParams.LOW_POWER_MODE_ENABLED));
            // The set is expected to be dropped without an exception, so the shared instance still
            // reads 0.
            older.Command_Params_Set(new SEParam((ushort)JupiterParams.LOW_POWER_MODE_ENABLED, 1u));
            Assert.Equal(0u, _jupiter.Command_Params_Get(JupiterParams.LOW_POWER_MODE_ENABLED).ValueUInt32);
        }

        [Fact]
        public void ParameterInfoGivesMinAndMaxAndNullForARefusedParameter()
        {
            SEParamInfo info = _jupiter.Command_Params_Get_Info(JupiterParams.MIN_VIN);
            Assert.Equal((short)ParamType.FLOAT, info.ParameterType);
            // Default, Min and Max come back boxed as floats, matching ParamType.FLOAT.
            Assert.Equal(new object[] { 150.0f, 100.0f, 400.0f }, new[] { info.Default, info.Min, info.Max });
            // SUPERVISE_CONFIG is the name the database does not list, so the info is null and no
            // exception is thrown.
            Assert.Null(_jupiter.Command_Params_Get_Info(JupiterParams.SUPERVISE_CONFIG));
        }

        [Fact]
        public void ParameterListsLeaveOutNamesTheDatabaseDoesNotList()
        {
            SEParam[] several = _jupiter.Command_Params_Get(new[] { JupiterParams.SUPERVISE_CONFIG, JupiterParams.VTELEM_TIME, JupiterParams.MIN_VIN });
            // The unlisted name is dropped and the results close up, so MIN_VIN is at position 1,
            // not 2.
            Assert.Equal(new[] { (ushort)JupiterParams.VTELEM_TIME, (ushort)JupiterParams.MIN_VIN }, several.Select(param => param.Index));
            Assert.Equal(150.0f, several[1].ValueFloat);

            // In a batch set, the unlisted entry is passed over and VIN_NIGHT is still written.
            _jupiter.Command_Params_Set(new[] { new SEParam((ushort)JupiterParams.SUPERVISE_CONFIG, 1u), new SEParam((ushort)JupiterParams.VIN_NIGHT, 97.5f) });
            Assert.Equal(97.5f, _jupiter.Command_Params_Get(JupiterParams.VIN_NIGHT).ValueFloat);
        }

        [Fact]
        public void PagedGetAsksForEachIndexOnce()
        {
            List<JupiterParams> names = new List<JupiterParams> { JupiterParams.SUPERVISE_CONFIG };
            // 62 names go in: the unlisted one plus 61 copies of VTELEM_TIME. They are expected to
            // give 61 results, one for each requested copy.
            names.AddRange(Enumerable.Repeat(JupiterParams.VTELEM_TIME, 61));
            Assert.Equal(61, _jupiter.Command_Params_Get(names.ToArray()).Length);
        }

        [Fact]
        public void BatchSetPassesOverNullEntries()
        {
            // The null in the middle of the batch is skipped, and the entries on both sides of it
            // are still written.
            _jupiter.Command_Params_Set(new[] { new SEParam((ushort)JupiterParams.SUPERVISE_ENABLE, 0u), null, new SEParam((ushort)JupiterParams.VIN_NIGHT, 95.5f) });
            Assert.Equal(0u, _jupiter.Command_Params_Get(JupiterParams.SUPERVISE_ENABLE).ValueUInt32);
            Assert.Equal(95.5f, _jupiter.Command_Params_Get(JupiterParams.VIN_NIGHT).ValueFloat);

            // The reset restores defaults, so SUPERVISE_ENABLE goes back to 1 after being set to
            // 0.
            _jupiter.Command_Params_Reset();
            Assert.Equal(1u, _jupiter.Command_Params_Get(JupiterParams.SUPERVISE_ENABLE).ValueUInt32);
        }

        [Fact]
        public void SEJupiterReadsItsSystemStatus()
        {
            DalvoLinSystemStatusJupiter status = _jupiter.Command_Jupiter_GetSysStatus();
            Assert.Equal(ETelemCodes.JTELEM_SYS_STATUS, status.Header.Code);
            Assert.Equal(705.5f, status.Vin);
            Assert.Equal(new[] { 230.1f, 230.2f, 230.3f }, new[] { status.Vout.Phase_1, status.Vout.Phase_2, status.Vout.Phase_3 });
            Assert.Equal(50.03f, status.Freq.Phase_3);
            Assert.Equal(86400u, status.Timer);
            Assert.Equal(7, status.RelayStat);
        }

        [Fact]
        public void ThePowerProcessorImageReadsBackWhereItWasWritten()
        {
            // Each byte is i * 7 + 3 truncated to 8 bits; for example, i = 40 gives 283, stored as
            // 27. A read from the wrong place therefore shows as a mismatch.
            byte[] image = Enumerable.Range(0, 1000).Select(i => (byte)(i * 7 + 3)).ToArray();
            UpgradeStateData state = new UpgradeStateData();
            // UpgradeNotifier is assigned before the step runs.
            _jupiter.UpgradeNotifier = new FirmwareUpgraderTests.Notifier();
            _jupiter.UpgradeState_UpgradeSoftwareStatus_Power(state, new UpgradeXmlData { UpgradeData = new UpgradeRawData { Data = image } });
            // After writing the power image, the step hands over to VerifyVersionAfterUpgrade.
            Assert.Equal(UpgradeState.VerifyVersionAfterUpgrade, state.UpgradeState);

            // the power processor's image is written from offset 0x80000000 on
            Assert.Equal(1000u, _jupiter.Command_Upgrade_Read_Size());
            // 0x80000000 does not fit in int, so unchecked turns it into int.MinValue; adding 400
            // asks for bytes 400 to 799 of the image.
            Assert.Equal(image.Skip(400).Take(400), _jupiter.Command_Upgrade_Read_Data(unchecked((int)0x80000000) + 400, 400));
        }

        [Fact]
        public void AHexFileImageIsWrittenAtItsBankAndTheFileLeftFree()
        {
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, new[] { "3A", "0F", "C4", "7E" });
            // The four hexadecimal lines become four bytes, and bank 1 is expected to place them
            // at offset 0x10000.
            new HexFileJupiter(_commManager, _jupiter.DeviceSWVersion, _jupiter.DeviceSWVersionPower).Upgrade(file, 1);
            Assert.Equal(new byte[] { 0x3A, 0x0F, 0xC4, 0x7E }, _jupiter.Command_Upgrade_Read_Data(0x10000, 4));

            // the file can be written again, for the next image
            File.WriteAllLines(file, new[] { "00" });
            File.Delete(file);
        }

        [Fact]
        public void SEJupiterSetsTheCountryAndKeepsItWhenNoneWasSaved()
        {
            _jupiter.Command_Jupiter_SetCountry(5);
            Assert.Equal(5u, _jupiter.Command_Params_Get(JupiterParams.INV_COUNTRY_CODE).ValueUInt32);

            JupiterVersionInfo version = new JupiterVersionInfo { MajorVersion = 2, MinorVersion = 5, BuildVersion = 110, Checksum = 0x3F2A };
            UpgradeStateData state = new UpgradeStateData();
            // SetCountry is on, and no saved parameter holds the country, so the 5 set above must
            // still be there after the step.
            state.JupiterCompatibiltyItem = new JupiterCompatibilityItem { SetCountry = true };
            // The saved value is text, "120", and comes back as the number 120 once written.
            state.SavedParameters = new List<ParamaeterPair> { new ParamaeterPair((int)JupiterParams.VTELEM_TIME, "120") };
            _jupiter.UpgradeState_ConfigureParameters(state, new List<DeviceVersionInfo> { version, version });
            Assert.Equal(UpgradeState.Finished, state.UpgradeState);
            Assert.Equal(5u, _jupiter.Command_Params_Get(JupiterParams.INV_COUNTRY_CODE).ValueUInt32);
            Assert.Equal(120u, _jupiter.Command_Params_Get(JupiterParams.VTELEM_TIME).ValueUInt32);
        }

        [Fact]
        public void AFailedVersionCheckAfterTheUpgradeRestoresTheRetries()
        {
            SEPortia portia = new SEPortia(_commManager, PORTIA_ADDRESS, null, new SWVersion(2, 39));
            uint retries = _jupiter.DeviceDefaultRetries;
            UpgradeStateData state = new UpgradeStateData();

            JupiterVersionInfo expected = new JupiterVersionInfo { MajorVersion = 2, MinorVersion = 6, BuildVersion = 1, Checksum = 1 };
            // The default JupiterVersionInfo comes first in the list and the expected 2.6.1
            // second. The device reports 2.5.110, so the check fails and goes to VerifyCompliance.
            _jupiter.UpgradeState_VerifyVersionAfterUpgrade(state, new List<DeviceVersionInfo> { new JupiterVersionInfo(), expected }, portia);
            Assert.Equal(UpgradeState.VerifyCompliance, state.UpgradeState);
            // Whatever retry count the check used, DeviceDefaultRetries must be back at its
            // earlier value afterwards.
            Assert.Equal(retries, _jupiter.DeviceDefaultRetries);

            JupiterPowerVersionInfo expectedPower = new JupiterPowerVersionInfo { MajorVersion = 2, MinorVersion = 0 };
            // The power-processor check, given 2.0 against the device's 1.9, must restore the
            // retries as well.
            _jupiter.UpgradeState_VerifyVersionAfterUpgrade_Power(state, new List<DeviceVersionInfo> { new JupiterPowerVersionInfo(), expectedPower }, portia);
            Assert.Equal(retries, _jupiter.DeviceDefaultRetries);
        }
    }
}
