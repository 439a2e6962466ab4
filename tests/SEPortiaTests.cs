using System;
using System.Collections.Generic;
using System.Linq;
using BellaZa.Common;
using GalroMex.SDP;
using ObneVia.Connections;
using SelvaVio.Devices;
using SelvaVio.Records.Extra;
using SelvaVio.Records.Parameter;
using SelvaVio.Records.Status;
using SelvaVio.Upgrade.Data;
using SelvaVio.Upgrade.DeviceVersions.Base;
using SelvaVio.Upgrade.DeviceVersions.Compatibility;
using SelvaVio.Upgrade.DeviceVersions.Info;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A TCP link that reports itself as local, as a serial one does; it lets the tests take the
    /// code's paths for a board wired to this machine, whose serial port cannot open here.
    /// </summary>
    public class LocalTcpConnection : TcpConnection
    {
        public LocalTcpConnection(string host, int port) : base(host, port) { }

        /// <summary>
        /// Returning false is what makes CommManager.ConnectedRemotely false for Connect(false),
        /// which that method asserts.
        /// </summary>
        public override bool RemoteConnection
        {
            get { return false; }
        }
    }

    /// <summary>
    /// xUnit makes one PortiaDevice for all tests in this class but a new SEPortiaTests for each
    /// test, so every test opens and closes its own connections.
    /// </summary>
    public class SEPortiaTests : IClassFixture<SEPortiaTests.PortiaDevice>, IDisposable
    {
        /// <summary>
        /// Matches the key the fixture is built with, so requests to this ID are answered.
        /// </summary>
        public const uint ADDRESS = 0x7F100001;
        /// <summary>
        /// Has no entry in the fixture; the remote upgrade test relies on a request to it timing
        /// out.
        /// </summary>
        public const uint OTHER_ADDRESS = 0x1234;

        public class PortiaDevice : StandIn
        {
            public PortiaDevice() : base("0x7F100001=portia.txt") { }
        }

        private readonly PortiaDevice _standIn;
        /// <summary>
        /// Every manager Connect opens is kept here so Dispose can close it, including the extra
        /// local one the upgrade test opens.
        /// </summary>
        private readonly List<CommManager> _commManagers = new List<CommManager>();
        private readonly SEPortia _portia;

        public SEPortiaTests(PortiaDevice standIn)
        {
            _standIn = standIn;
            // Later tests build more SEPortia objects on this CommManager with an explicit
            // SWVersion as the fourth argument, so no second link is needed to test older
            // firmware.
            _portia = new SEPortia(Connect(true), ADDRESS, null, null);
        }

        public void Dispose()
        {
            foreach (CommManager commManager in _commManagers)
                commManager.CloseConnection();
        }

        /// <summary>
        /// The remote flag picks the connection type and is also handed to ConnectionParams, with
        /// the host and port as the type's constructor arguments.
        /// </summary>
        private CommManager Connect(bool remote)
        {
            Type type = remote ? typeof(TcpConnection) : typeof(LocalTcpConnection);
            CommManager commManager = new CommManager(new ConnectionParams("stand-in", remote, type, new object[] { "127.0.0.1", _standIn.Port }));
            commManager.StartConnection();
            _commManagers.Add(commManager);
            // Guards the tests that depend on the kind of link: if the local type stopped
            // reporting itself local, the upgrade tests would take the remote path without saying
            // so.
            Assert.Equal(remote, commManager.ConnectedRemotely);
            return commManager;
        }

        private static PortiaVersionInfo Version(uint minor)
        {
            return new PortiaVersionInfo { MajorVersion = 2, MinorVersion = minor };
        }

        /// <summary>
        /// Only version 2.38 is listed, with remote upgrade refused, so VerifyCompliance passes or
        /// throws depending on the link alone; the empty lists keep the later steps from reading or
        /// writing parameters.
        /// </summary>
        private static UpgradeStateData StateForVersion38()
        {
            UpgradeStateData state = new UpgradeStateData();
            state.SavedParameters = new List<ParamaeterPair>();
            state.PortiaCompatibiltyItem = new PortiaCompatibilityItem
            {
                PortiaVersions = new List<CompatiblePortiaVersion> { new CompatiblePortiaVersion { PortiaVersion = Version(38), AllowRemoteUpgrade = false } },
                RestoreParams = new List<int>(),
                ParamatersToSet = new List<ParamaeterPair>()
            };
            return state;
        }

        private static void VerifyCompliance(SEPortia portia, UpgradeStateData state)
        {
            // The argument lists are fixed here so each upgrade test varies only the SEPortia, its
            // link and its version.
            portia.UpgradeState_VerifyCompliance(state, new List<DeviceVersionInfo> { Version(38) }, new List<DeviceVersionInfo> { Version(39) },
                new List<DeviceCompatbilityItem> { state.PortiaCompatibiltyItem });
        }

        [Fact]
        public void SEPortiaReadsItsIDInSinglecastWhenNoneIsGiven()
        {
            // With no ID given, the constructor must find the board on the shared link; the
            // assertions expect ADDRESS and firmware 2.39 to be read back.
            SEPortia portia = new SEPortia(_portia.CommManager, null, null, null);
            Assert.Equal(ADDRESS, portia.ID);
            Assert.Equal("7F100001 90", portia.HexID);
            Assert.Equal(2u, portia.DeviceSWVersion.Major);
            Assert.Equal(39u, portia.DeviceSWVersion.Minor);
        }

        [Fact]
        public void SEPortiaGetsAndSetsParametersByVirtualIndex()
        {
            _portia.Command_Params_Set(new SEParam((ushort)PortiaParams.TCP_SERVER_PORT, 502u));
            SEParam port = _portia.Command_Params_Get(PortiaParams.TCP_SERVER_PORT);
            // The returned SEParam carries the virtual index the caller used, even for the error
            // log, whose firmware index differs.
            Assert.Equal((ushort)PortiaParams.TCP_SERVER_PORT, port.Index);
            Assert.Equal(502u, port.ValueUInt32);

            // the error log sits at indices of its own in this firmware
            SEParam[] several = _portia.Command_Params_Get(new[] { PortiaParams.MY_IP, PortiaParams.ERROR_LOG_1_CODE });
            Assert.Equal("192.168.1.20", several[0].ValueString);
            Assert.Equal(101u, several[1].ValueUInt32);
            Assert.Equal((ushort)PortiaParams.ERROR_LOG_1_CODE, several[1].Index);
            Assert.Equal("TCP_SERVER_PORT", _portia.Command_Params_Get_Name(PortiaParams.TCP_SERVER_PORT));

            // The array overload writes a batch; reading back 22222 shows it overwrote the 502 set
            // above.
            _portia.Command_Params_Set(new[] { new SEParam((ushort)PortiaParams.TCP_SERVER_PORT, 22222u) });
            Assert.Equal(22222u, _portia.Command_Params_Get(PortiaParams.TCP_SERVER_PORT).ValueUInt32);
        }

        [Fact]
        public void AParameterTheFirmwareLacksIsRefused()
        {
            // The explicit 2.29 version gates this object's requests while it still talks to the
            // same board as _portia.
            SEPortia older = new SEPortia(_portia.CommManager, ADDRESS, null, new SWVersion(2, 29));
            // A parameter the firmware lacks yields null rather than an exception.
            Assert.Null(older.Command_Params_Get(PortiaParams.ERROR_LOG_1_CODE));
            // the APAC flag came with 2.30
            Assert.Equal(Zones.Europe, older.Command_Portia_Get_Zone());

            // a batch holding one is not sent at all
            older.Command_Params_Set(new[] { new SEParam((ushort)PortiaParams.TCP_SERVER_PORT, 1234u), new SEParam((ushort)PortiaParams.ERROR_LOG_1_CODE, 1u) });
            // The check reads through _portia, which has no 2.29 gate; had the valid half of the
            // batch been sent, it would read 1234 here.
            Assert.NotEqual(1234u, _portia.Command_Params_Get(PortiaParams.TCP_SERVER_PORT).ValueUInt32);
        }

        [Fact]
        public void SEPortiaReportsItsNetwork()
        {
            Assert.Equal(0x002702ABCDEFUL, _portia.Command_Portia_GetMacAddr());

            DalvoLinLANStatus detected = _portia.Command_Portia_GetLANStatusDetected();
            Assert.Equal("192.168.1.57", detected.IPStr);
            Assert.Equal("255.255.255.0", detected.SubnetMaskStr);
            Assert.Equal("192.168.1.1", detected.DNSIPStr);

            // The parametered IP equals the MY_IP value asserted in the parameter test, while the
            // detected one differs, so the two calls read different data.
            DalvoLinLANStatus parametered = _portia.Command_Portia_GetLANStatusParametered();
            Assert.Equal("192.168.1.20", parametered.IPStr);
            Assert.Equal("192.168.1.1", parametered.DefaultGatewayStr);
            Assert.Equal("8.8.8.8", parametered.DNSIPStr);

            Assert.Equal(1, _portia.Command_Portia_EthernetStatus());
        }

        [Fact]
        public void SEPortiaPingsAnAddress()
        {
            Assert.Equal(PING_RESULT.PR_OK, _portia.Command_Portia_PingTest("192.168.1.1", 3));
        }

        [Fact]
        public void SEPortiaReportsItsFlashFifo()
        {
            // The whole formatted text is compared, so any change to the field order or the
            // separators fails this test.
            Assert.Equal("Flash Status: 2, 7, 4096, 69632, 12, 15", _portia.Command_Portia_FlashFifoStatus());
        }

        [Fact]
        public void SEPortiaSetsItsClock()
        {
            // A GMT offset of -3600 is passed as a uint by reinterpreting its bits, giving
            // 4294963696.
            _portia.Command_Portia_SetRTC(new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Utc), unchecked((uint)-3600));
            // 1714557600 is the Unix seconds of the UTC time passed, so the offset is stored apart
            // and not added into RTC_TIME.
            Assert.Equal(1714557600u, _portia.Command_Params_Get(PortiaParams.RTC_TIME).ValueUInt32);
            // Read back as signed, the reinterpreted 4294963696 becomes -3600 again.
            Assert.Equal(-3600, _portia.Command_Params_Get(PortiaParams.RTC_GMT_OFFSET).ValueInt32);
            // No assertion follows; the call only has to complete without an exception.
            _portia.Command_Portia_TimeAdvance(1000);
        }

        [Fact]
        public void SEPortiaDrivesItsZigbee()
        {
            _portia.Command_Portia_UartZigbeeBridgeStart();
            Assert.True(_portia.Command_Portia_Get_ZB_Exists());
            // The read-backs show that the first argument lands in ZIGBEE_PAN_ID and the second in
            // ZIGBEE_SCAN_CHANNELS_MASK.
            _portia.Command_Portia_SetZB(0x1A2B, 0x800);
            Assert.Equal(0x1A2Bu, _portia.Command_Params_Get(PortiaParams.ZIGBEE_PAN_ID).ValueUInt32);
            Assert.Equal(0x800u, _portia.Command_Params_Get(PortiaParams.ZIGBEE_SCAN_CHANNELS_MASK).ValueUInt32);
        }

        [Fact]
        public void SEPortiaLocksAndEntersConfigurationToolMode()
        {
            // Configuration-tool mode is entered before locking and left only after unlocking, so
            // the lock calls run inside it.
            _portia.Command_Portia_ConfToolStart(true);
            _portia.Command_Portia_Lock(true, 5000);
            Assert.True(_portia.Command_Portia_IsLocked());
            _portia.Command_Portia_Lock(false, 0);
            Assert.False(_portia.Command_Portia_IsLocked());
            _portia.Command_Portia_ConfToolStart(false);
        }

        [Fact]
        public void SEPortiaDetectsSlaves()
        {
            // Both are passed by ref and overwritten by each status call, so every assertion sees
            // only the latest reply: progress goes 100, then 25, then 50.
            int slaves = 0;
            float progress = 0;
            _portia.Command_Portia_SlaveDetect(false);
            // With detection stopped, the status call returns false and still reports progress
            // 100.
            Assert.False(_portia.Command_Portia_SlaveDetectStatus(ref slaves, ref progress));
            Assert.Equal(100f, progress);

            _portia.Command_Portia_SlaveDetect(true);
            Assert.True(_portia.Command_Portia_SlaveDetectStatus(ref slaves, ref progress));
            Assert.Equal(3, slaves);
            Assert.Equal(25f, progress);

            // The Gemini variant has its own start and status calls and reports a different count
            // than the plain one.
            _portia.Command_Portia_SlaveDetect_Gemini(true);
            Assert.True(_portia.Command_Portia_SlaveDetectStatus_Gemini(ref slaves, ref progress));
            Assert.Equal(2, slaves);
            Assert.Equal(50f, progress);
            _portia.Command_Portia_SlaveDetect_Gemini(false);
        }

        [Fact]
        public void SEPortiaReadsItsHealth()
        {
            Assert.Equal(new[] { 1, 0 }, _portia.Command_Portia_Get_P_OK());
            Assert.Equal(S_OK_STATUS.OK, _portia.Command_Portia_Get_S_OK());
            SEEnergyStatus energy = _portia.Command_Portia_Get_EnergyStatus();
            // The four accumulated totals are compared as one array, in the order day, month,
            // year, total.
            Assert.Equal(new[] { 12.5f, 340.25f, 4100.5f, 52000f },
                new[] { energy.TotalAccumulatedEnergyDay, energy.TotalAccumulatedEnergyMonth, energy.TotalAccumulatedEnergyYear, energy.TotalAccumulatedEnergyTotal });
            Assert.True(_portia.Command_Portia_Gemini_Get_GF_Detected());
        }

        [Fact]
        public void SEPortiaReadsItsErrorLogAndZone()
        {
            _portia.Command_Portia_Gemini_Update_Error_Log();
            // The log is held newest first, so GetNextError starts from the head, 105.
            Assert.Equal(new uint[] { 105, 104, 103, 102, 101 }, _portia.LastErrorsList);
            Assert.Equal(105, _portia.GetNextError());
            // taken, it leaves 104, sent 100 s before the last error: too old to report
            _portia.LastErrorsList.RemoveAt(0);
            // GetNextError returns an int?, and null here means no error is due.
            Assert.Null(_portia.GetNextError());
            // Zones combines as flags; at 2.39 the board reports both, while at 2.29 only Europe
            // came back.
            Assert.Equal(Zones.Europe | Zones.APAC, _portia.Command_Portia_Get_Zone());
        }

        [Fact]
        public void HealthReadsFollowTheirVersionGates()
        {
            // At 2.38 the P_OK, S_OK and energy reads are withheld while the ground-fault read and
            // the error log still work, so those gates sit above 2.38 and at or below it
            // respectively.
            SEPortia at38 = new SEPortia(_portia.CommManager, ADDRESS, null, new SWVersion(2, 38));
            Assert.Null(at38.Command_Portia_Get_P_OK());
            // Gated reads answer with null, or UNKNOWN for the S_OK status, rather than throwing.
            Assert.Equal(S_OK_STATUS.UNKNOWN, at38.Command_Portia_Get_S_OK());
            Assert.Null(at38.Command_Portia_Get_EnergyStatus());
            Assert.True(at38.Command_Portia_Gemini_Get_GF_Detected());
            at38.Command_Portia_Gemini_Update_Error_Log();
            Assert.Equal(105, at38.GetNextError());

            // At 2.37 the ground-fault read gives false and the error log stays empty, so those
            // two need 2.38.
            SEPortia at37 = new SEPortia(_portia.CommManager, ADDRESS, null, new SWVersion(2, 37));
            Assert.False(at37.Command_Portia_Gemini_Get_GF_Detected());
            at37.Command_Portia_Gemini_Update_Error_Log();
            Assert.Empty(at37.LastErrorsList);
        }

        [Fact]
        public void PortiaUpgradeStepsOverALocalLink()
        {
            // The extra local manager is also recorded by Connect, so Dispose closes it together
            // with the remote one.
            CommManager local = Connect(false);
            UpgradeStateData state = StateForVersion38();

            // a version that may not be upgraded remotely passes here
            SEPortia moved = new SEPortia(local, OTHER_ADDRESS, null, new SWVersion(2, 38));
            // The same 2.38 state throws over the remote link in the next test; here it moves on
            // to SaveParamaeters.
            VerifyCompliance(moved, state);
            Assert.Equal(UpgradeState.SaveParamaeters, state.UpgradeState);

            // after the reset the board is found by singlecast, though it no longer answers at the
            // address held, and its saved ID is written back
            state.SavedParameters.Add(new ParamaeterPair(0, ADDRESS.ToString()));
            // The board answers only at ADDRESS, so finding it again needs the singlecast lookup
            // the local path allows.
            moved.UpgradeState_VerifyVersionAfterUpgrade(state, new List<DeviceVersionInfo> { Version(38), Version(39) }, null);
            Assert.Equal(UpgradeState.ConfigureParamaeters, state.UpgradeState);
            // The ID is rewritten from OTHER_ADDRESS to the board's, and the version is refreshed
            // to 2.39.
            Assert.Equal(ADDRESS, moved.ID);
            Assert.Equal(39u, moved.DeviceSWVersion.Minor);

            // configuring the parameters takes the address held before the upgrade again
            SEPortia stale = new SEPortia(local, OTHER_ADDRESS, null, new SWVersion(2, 39));
            // Clearing the list removes the saved ID pair, so the ADDRESS that stale ends with
            // cannot come from it.
            state.SavedParameters.Clear();
            stale.UpgradeState_ConfigureParameters(state, new List<DeviceVersionInfo> { Version(39), Version(39) });
            Assert.Equal(UpgradeState.Finished, state.UpgradeState);
            Assert.Equal(ADDRESS, stale.ID);
        }

        [Fact]
        public void PortiaUpgradeStepsOverARemoteLink()
        {
            UpgradeStateData state = StateForVersion38();
            SEPortia at38 = new SEPortia(_portia.CommManager, ADDRESS, null, new SWVersion(2, 38));
            // xUnit's Throws matches the exact type, so this expects a plain Exception, raised
            // because 2.38 refuses remote upgrade.
            Assert.Throws<Exception>(() => VerifyCompliance(at38, state));

            // the board is asked only at the address held
            SEPortia moved = new SEPortia(_portia.CommManager, OTHER_ADDRESS, null, new SWVersion(2, 38));
            // Lowered so the expected TimeoutException arrives quickly instead of after the
            // default wait.
            moved.DeviceDefaultTimeout = 20;
            Assert.Throws<TimeoutException>(() => moved.UpgradeState_VerifyVersionAfterUpgrade(state, new List<DeviceVersionInfo> { Version(38), Version(39) }, null));

            // and keeps its address after the parameters are configured
            state.PreviousPortiaAddress = OTHER_ADDRESS;
            // Even with OTHER_ADDRESS as the previous address, _portia keeps its own ID on the
            // remote link.
            _portia.UpgradeState_ConfigureParameters(state, new List<DeviceVersionInfo> { Version(39), Version(39) });
            Assert.Equal(UpgradeState.Finished, state.UpgradeState);
            Assert.Equal(ADDRESS, _portia.ID);
        }

        [Fact]
        public void SavingParametersGoesBackWhenTheVersionChanged()
        {
            UpgradeStateData state = StateForVersion38();
            // SaveParameters has to create the list itself; the second call's Single relies on
            // that.
            state.SavedParameters = null;
            state.OriginalPortiaVersion = Version(39);
            state.PortiaCompatibiltyItem.RestoreParams.Add((int)PortiaParams.SETUP_COUNTRY_EUROPE_ZONE);

            // The 2.38 now reported differs from the original 2.39, so the step goes back to
            // VerifyCompliance without saving anything.
            _portia.UpgradeState_SaveParameters(state, new List<DeviceVersionInfo> { Version(38) }, null);
            Assert.Equal(UpgradeState.VerifyCompliance, state.UpgradeState);
            Assert.Null(state.SavedParameters);

            // With the version matching again, the one restore parameter is read and saved, and
            // the step moves on to UpgradeSoftware.
            _portia.UpgradeState_SaveParameters(state, new List<DeviceVersionInfo> { Version(39) }, null);
            Assert.Equal(UpgradeState.UpgradeSoftware, state.UpgradeState);
            // The value is kept as text: the board's 1 becomes "1".
            Assert.Equal("1", state.SavedParameters.Single().Value);
        }

        [Fact]
        public void AFinishedWriteStartsTheNextPassFromTheStart()
        {
            // The bytes vary along the image, so a misplaced chunk changes the read-back; for
            // example i = 23 gives 256, which the cast wraps to 0.
            byte[] image = Enumerable.Range(0, 2000).Select(i => (byte)(i * 11 + 3)).ToArray();
            UpgradeXmlData package = new UpgradeXmlData { UpgradeData = new UpgradeRawData { Data = image, DataChecksum = 0x5A5A } };
            FirmwareUpgraderTests.Notifier notifier = new FirmwareUpgraderTests.Notifier();
            _portia.UpgradeNotifier = notifier;
            // The pass starts from a nonzero completed count, as if resuming partway through the
            // image.
            UpgradeStateData state = new UpgradeStateData { UpgradeBytesCompleted = 504 };
            // After this pass ends, the byte count kept in state must be reset, or the next pass
            // would resume instead of restarting.
            _portia.UpgradeState_UpgradeSoftwareStatus(state, package);

            // a later pass with the same state (the board back at its old version) writes it all
            notifier.Writing.Clear();
            _portia.UpgradeState_UpgradeSoftwareStatus(state, package);
            // Four progress reports ending at 100 show that the whole image was written this time,
            // not just the remainder past 504.
            Assert.Equal(new[] { 25, 50, 75, 100 }, notifier.Writing);
            // The first 400 bytes lie below the starting count of 504, so matching them proves
            // that the second pass wrote from offset 0.
            Assert.Equal(image.Take(400), _portia.Command_Upgrade_Read_Data(0, 400));
        }
    }
}
