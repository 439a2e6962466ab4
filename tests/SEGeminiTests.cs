/*
 * Checks SEGemini against a StandIn device answering at ADDRESS, through the CommManager that the
 * DeviceTests base builds from the fixture. Commands that only send a value are checked by reading
 * back the real-indexed parameter where the fixture keeps it, through the Gemini subclass's Kept.
 * Other tests cover parameter get and set by virtual index, the string and combi status records,
 * and the static bit-mask and DSP-address helpers. The last test covers the upgrade step that
 * saves parameters.
 */
using System.Collections.Generic;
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
    public class SEGeminiTests : DeviceTests, IClassFixture<SEGeminiTests.GeminiDevice>
    {
        // The DSP 1 of combi card 2.
        public const uint ADDRESS = 0x500000;

        public class GeminiDevice : StandIn
        {
            public GeminiDevice() : base("0x500000=gemini.txt") { }
        }

        /// <summary>
        /// An SEGemini that reads the parameters in which the stand-in keeps what each command sent.
        /// </summary>
        private class Gemini : SEGemini
        {
            public Gemini(CommManager commManager) : base(ADDRESS, 1, 2, commManager, null, null) { }

            /// <summary>
            /// Command_Params_Get_Real reads a raw parameter number instead of a virtual index, so
            /// each command's kept argument can be fetched directly.
            /// </summary>
            public uint Kept(ushort realIndex)
            {
                return Command_Params_Get_Real(realIndex).ValueUInt32;
            }
        }

        private readonly Gemini _gemini;

        public SEGeminiTests(GeminiDevice standIn) : base(standIn)
        {
            _gemini = new Gemini(_commManager);
        }

        [Fact]
        public void SEGeminiGetsAndSetsParametersByVirtualIndexAndSetsTheCountry()
        {
            // The hexadecimal part of the version string is the same 0x1B2C that VERSION_CHECKSUM
            // returns below.
            Assert.Equal("3.14 (0x1B2C)", _gemini.DeviceSWVersion.ToString());

            _gemini.Command_Params_Set(new SEParam((ushort)GeminiParams.CLOCK, 1800000000u));
            Assert.Equal(1800000000u, _gemini.Command_Params_Get(GeminiParams.CLOCK).ValueUInt32);
            // The array overload overwrites the 1800000000 set just before, so the next read must
            // see 1900000000.
            _gemini.Command_Params_Set(new[] { new SEParam((ushort)GeminiParams.CLOCK, 1900000000u) });
            // Results come back in the order requested, each carrying its virtual index.
            SEParam[] several = _gemini.Command_Params_Get(new[] { GeminiParams.VERSION_CHECKSUM, GeminiParams.CLOCK });
            Assert.Equal((ushort)GeminiParams.VERSION_CHECKSUM, several[0].Index);
            Assert.Equal(0x1B2Cu, several[0].ValueUInt32);
            Assert.Equal(1900000000u, several[1].ValueUInt32);
            Assert.Equal("VERSION_MINOR", _gemini.Command_Params_Get_Name(GeminiParams.VERSION_MINOR));

            _gemini.Command_Gemini_SetCountry(5);
            Assert.Equal(5u, _gemini.Kept(16));
        }

        [Fact]
        public void SEGeminiConnectsAndDisconnectsRelays()
        {
            _gemini.Command_Gemini_Relay_Connect(StringIndex.STRING_3, RelaySide.HIGH);
            // The asserted 0x10003 holds 3 in its low 16 bits and 1 in its high 16 bits. Each
            // relay command is checked on its own real parameter, 17 to 22, so one command's value
            // cannot hide another's.
            Assert.Equal(0x10003u, _gemini.Kept(17));
            _gemini.Command_Gemini_Relay_Disconnect(StringIndex.STRING_2, RelaySide.LOW);
            Assert.Equal(2u, _gemini.Kept(18));
            _gemini.Command_Gemini_Relay_Connect(new[] { StringIndex.STRING_1, StringIndex.STRING_4 });
            // For the two-string overload, the expected 0x40001 has 1 in the low half and 4 in the
            // high half, following the order of the array.
            Assert.Equal(0x40001u, _gemini.Kept(19));
            _gemini.Command_Gemini_Relay_Disconnect(new[] { StringIndex.STRING_6 });
            Assert.Equal(6u, _gemini.Kept(20));
            _gemini.Command_Gemini_Relay_Connect_All();
            // Connect-all and disconnect-all are both expected to leave 0, which is why each is
            // read from its own parameter.
            Assert.Equal(0u, _gemini.Kept(21));
            _gemini.Command_Gemini_Relay_Disconnect_All();
            Assert.Equal(0u, _gemini.Kept(22));
        }

        [Fact]
        public void SEGeminiRunsItsTestsAndCalibratesTheRcd()
        {
            // The results are compared as raw numbers cast to GeminiTestResult, the values the
            // fixture answers with.
            Assert.Equal((GeminiTestResult)1, _gemini.Command_Gemini_Execute_RCD_Test());
            Assert.Equal((GeminiTestResult)2, _gemini.Command_Gemini_Execute_Relays_Test(4, 1));
            _gemini.Command_Gemini_Execute_RCD_Calibration(7);
            Assert.Equal(7u, _gemini.Kept(25));
        }

        [Fact]
        public void SEGeminiPausesAndResumesMonitoring()
        {
            _gemini.Command_Gemini_Monitoring_Pause(300);
            // Pause and resume share real parameter 23. Pausing for 300 is expected as 300 << 16 =
            // 19660800, with the low half zero, and resuming overwrites it with 1.
            Assert.Equal(300u << 16, _gemini.Kept(23));
            _gemini.Command_Gemini_Monitoring_Resume();
            Assert.Equal(1u, _gemini.Kept(23));
        }

        [Fact]
        public void SEGeminiForcesTelemetry()
        {
            _gemini.Command_Gemini_Force_Telemetry((ForceTelemetryType)2);
            Assert.Equal(2u, _gemini.Kept(24));
        }

        [Fact]
        public void SEGeminiReadsStringAndCombiStatus()
        {
            DalvoLinStatusCombiString plain = _gemini.Command_Gemini_Get_StringStatus(3);
            Assert.Equal(7, plain.GeminiStringId);
            // SwitchesState is a raw index that GetSwitchStateByIndex maps to a SwitchStates
            // member.
            Assert.Equal(SwitchStates.CONNECTED, SEGemini.GetSwitchStateByIndex(plain.SwitchesState));
            Assert.Equal(-306.25f, plain.LS_V);

            // Entries come back in the order of the requested ids, so unified[1] is string 2.
            DalvoLinStatusCombiString[] unified = _gemini.Command_Gemini_Get_StringStatus_Unified(new ushort[] { 1, 2 });
            Assert.Equal(600.5f, unified[0].String_V);
            Assert.Equal(2, unified[1].StringID);
            Assert.True(SEGemini.IsTestActive((ActiveTests)4, unified[1].TrippedTests));

            DalvoLinStatusCombi combi = _gemini.Command_Gemini_Get_CombiStatus();
            // The fixture's ActiveStrings mask has bits 0 and 2 set.
            Assert.Equal(new[] { 0, 2 }, SEGemini.GetActiveStringIndices(combi.ActiveStrings));
            Assert.Equal(1.25f, combi.VRef2);
            DalvoLinStatusCombi combiUnified = _gemini.Command_Gemini_Get_CombiStatus_Unified();
            Assert.Equal(8200.25f, combiUnified.ViInv);
            // The unified combi record is expected to leave VRef2 at zero, while the plain read
            // fills it with 1.25.
            Assert.Equal(0f, combiUnified.VRef2);
        }

        [Fact]
        public void BitMaskHelpersFollowTheirRules()
        {
            // An empty mask gives null, not an empty array, while
            // GetNonActiveStringIndices(0xFFFF) gives an empty array, so callers must handle both.
            Assert.Null(SEGemini.GetActiveStringIndices(0));
            // 6 is binary 110, so bits 1 and 2 are the assembled strings.
            Assert.Equal(new[] { 1, 2 }, SEGemini.GetAssembledStringIndices(6));
            // 0x7FFE has bits 1 to 14 set, so of 16 bits only 0 and 15 are clear and reported as
            // non-active.
            Assert.Equal(new[] { 0, 15 }, SEGemini.GetNonActiveStringIndices(0x7FFE));
            Assert.Empty(SEGemini.GetNonActiveStringIndices(0xFFFF));

            // 4 has only bit 2 set: STRING_2 is expected to test that bit and STRING_3 not.
            Assert.True(SEGemini.IsStringActive(StringIndex.STRING_2, 4));
            Assert.False(SEGemini.IsStringActive(StringIndex.STRING_3, 4));
            // -1 sets every bit, so the false result must come from COUNT not being a string.
            Assert.False(SEGemini.IsStringAssembled(StringIndex.COUNT, -1));
            // 6 is binary 110, and the value 1 has its only bit clear in it, so that test reads as
            // inactive.
            Assert.False(SEGemini.IsTestActive((ActiveTests)1, 6));

            Assert.Equal(SwitchStates.DISCONNECTED_DONT_KNOW, SEGemini.GetSwitchStateByIndex(40));
            Assert.Equal(SwitchStates.DISCONNECTED, SEGemini.GetSwitchStateByIndex(8));
            Assert.Equal(SwitchStates.CONNECTED_DONT_KNOW, SEGemini.GetSwitchStateByIndex(21));
        }

        [Fact]
        public void DspAddressJoinsAndSplitsTheCombiAndDspIndices()
        {
            // Joining the indices this Gemini was built with must give back ADDRESS, and splitting
            // ADDRESS gives combi card 2 and DSP 1.
            Assert.Equal(ADDRESS, SEGemini.GetDSPAddressOffset((int)_gemini.CombiCardIndex, (int)_gemini.DSPIndex));
            Assert.Equal(2, SEGemini.GetCombiIndexFromDSPAddress(ADDRESS));
            Assert.Equal(1, SEGemini.GetDSPIndexFromDSPAddress(ADDRESS));
            // combi card 0, the first
            Assert.Equal(0, SEGemini.GetCombiIndexFromDSPAddress(SEGemini.GetDSPAddressOffset(0, 0)));
            // Card 0 with DSP 1 shows that the DSP part of the address does not leak into the
            // combi index.
            Assert.Equal(0, SEGemini.GetCombiIndexFromDSPAddress(SEGemini.GetDSPAddressOffset(0, 1)));
            Assert.Equal(1, SEGemini.GetDSPIndexFromDSPAddress(SEGemini.GetDSPAddressOffset(0, 1)));
        }

        [Fact]
        public void SavingParametersGoesBackToComplianceWhenTheVersionChanged()
        {
            UpgradeStateData state = new UpgradeStateData();
            state.OriginalGeminiVersion = new GeminiVersionInfo { MajorVersion = 3, MinorVersion = 13 };
            // Only CLOCK is listed as a parameter to restore.
            state.GeminiCompatibiltyItem = new GeminiCompatibilityItem { RestoreParams = new List<int> { (int)GeminiParams.CLOCK } };
            GeminiVersionInfo now = new GeminiVersionInfo { MajorVersion = 3, MinorVersion = 14 };
            // The original 3.13 and the current 3.14 differ in minor version, so the step is
            // expected to move on to VerifyCompliance.
            _gemini.UpgradeState_SaveParameters(state, new List<DeviceVersionInfo> { now }, 1);
            Assert.Equal(UpgradeState.VerifyCompliance, state.UpgradeState);
        }
    }
}
