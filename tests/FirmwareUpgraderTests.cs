using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using BellaZa.Common;
using GalroMex.SDP;
using SelvaVio.Devices;
using SelvaVio.Upgrade;
using SelvaVio.Upgrade.Base;
using SelvaVio.Upgrade.Data;
using SelvaVio.Upgrade.DeviceVersions.Compatibility;
using SelvaVio.Upgrade.DeviceVersions.Info;
using Xunit;

namespace Tests
{
    public class FirmwareUpgraderTests : DeviceTests, IClassFixture<FirmwareUpgraderTests.Devices>
    {
        public const uint PORTIA = 0x7F100001;
        public const uint VENUS = 0x30;
        public const uint JUPITER = 0x20;

        /// <summary>
        /// A communication board and inverters behind it; the upgrade files name the versions that
        /// a finished upgrade brings (Portia 2.40, Venus 3.3 with checksum 4660); the three-phase
        /// inverter runs 2.5, its power processor 1.9.
        /// </summary>
        public class Devices : StandIn
        {
            public Devices() : base("0x7F100001=upgrade-portia.txt", "0x30=upgrade-venus.txt", "0x20=jupiter.txt") { }
        }

        /// <summary>
        /// The caller's side of an upgrade: records what it is told and, while Stop is set,
        /// interrupts the writing of the image at its first report.
        /// </summary>
        internal class Notifier : ISEUpgradeNotifiable
        {
            /// <summary>
            /// Read by `UpdateWritingData` on every progress report; the throw there makes the
            /// first write report end the upgrade, which the resume test relies on.
            /// </summary>
            public bool Stop;
            public string Message;
            public readonly List<string> States = new List<string>();
            /// <summary>
            /// Each write-progress percentage in the order reported; tests compare the whole list,
            /// so one report too many or too few fails them.
            /// </summary>
            public readonly List<int> Writing = new List<int>();
            /// <summary>
            /// Starts unset and is set only by `NotifyFinished`; `Run` waits on it, so a run that
            /// never finishes fails after the 90-second wait instead of hanging.
            /// </summary>
            public readonly ManualResetEvent Finished = new ManualResetEvent(false);

            public void NotifyStart(int startState, int endState, int startProgressData, int endProgressData) { }

            public void UpdateState(string text, int progress)
            {
                States.Add(text);
            }

            public void UpdateWritingData(int progress)
            {
                Writing.Add(progress);
                if (Stop)
                    throw new InvalidOperationException("link lost");
            }

            public void NotifyFinished(string message)
            {
                Message = message;
                Finished.Set();
            }
        }

        private readonly SEPortia _portia;
        private readonly SEVenus _venus;
        /// <summary>
        /// A new folder name per test instance, because xUnit builds a new test-class object for
        /// each test; `Dispose` deletes it with its contents, so packages and saved files never
        /// leak between tests.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "upgrade-" + Guid.NewGuid().ToString("N"));

        public FirmwareUpgraderTests(Devices standIn) : base(standIn)
        {
            _portia = new SEPortia(_commManager, PORTIA, null, null);
            _venus = new SEVenus(VENUS, _commManager, null, null, null);
            Directory.CreateDirectory(_folder);
        }

        public override void Dispose()
        {
            base.Dispose();
            // Runs after the base disposal and removes the folder recursively, including state
            // files the upgrader may have written there.
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Bytes follow i*13+5 truncated to a byte (i=0 gives 5, i=20 gives 265, stored as 9), so
        /// data read back from a wrong offset does not match.
        /// </summary>
        private static byte[] Image(int length)
        {
            return Enumerable.Range(0, length).Select(i => (byte)(i * 13 + 5)).ToArray();
        }

        /// <summary>
        /// Adds the image as little-endian 16-bit words: bytes {1,2,3,4} give 0x0201 + 0x0403 =
        /// 0x0604, the value the binary-file test expects; it reads pairs, and every image used
        /// here has even length.
        /// </summary>
        private static uint Checksum(byte[] data)
        {
            uint sum = 0;
            for (int i = 0; i < data.Length; i += 2)
                sum += (uint)(data[i] | (data[i + 1] << 8));
            return sum;
        }

        /// <summary>
        /// Every test upgrader shares the same wiring: notifier, package folder and the devices it
        /// may address (none in the waiting test).
        /// </summary>
        private FirmwareUpgrader Upgrader(Notifier notifier, params ObneViaDevice[] devices)
        {
            FirmwareUpgrader upgrader = new FirmwareUpgrader();
            upgrader.UpgradeNotifier = notifier;
            upgrader.UpgradeFilesDirectory = _folder;
            upgrader.CommDevices = devices;
            return upgrader;
        }

        /// <summary>
        /// Starts the upgrade and returns what the notifier is told when it ends.
        /// </summary>
        private static string Run(FirmwareUpgrader upgrader, Notifier notifier)
        {
            // Setting the status to true is what starts the upgrade; until then nothing is
            // reported, as the last test checks.
            upgrader.Action_SetUpgradeStatus(true);
            Assert.True(notifier.Finished.WaitOne(90000));
            return notifier.Message;
        }

        /// <summary>
        /// `targetMinor` is the 3.x version the package installs; `compatibleMinor` is the 3.x
        /// version it accepts. The package also requires power stage 1.4 and sets `MIN_VIN` to 160
        /// after writing.
        /// </summary>
        private static UpgradeXmlData VenusPackage(byte[] image, uint targetMinor, uint compatibleMinor)
        {
            VenusCompatibilityItem venusItem = new VenusCompatibilityItem
            {
                VenusVersions = new List<VenusVersionInfo> { new VenusVersionInfo { MajorVersion = 3, MinorVersion = compatibleMinor, Checksum = 6699 } },
                RestoreParams = new List<int> { 6 },
                ParamatersToSet = new List<ParamaeterPair> { new ParamaeterPair((int)VenusParams.MIN_VIN, "160") }
            };
            return new UpgradeXmlData
            {
                SoftwareType = SoftwareType.Venus,
                UpgradeData = new UpgradeRawData { Data = image, DataChecksum = Checksum(image) },
                VenusUpgradeScript = new VenusUpgradeScript
                {
                    VenusVersion = new VenusVersionInfo { MajorVersion = 3, MinorVersion = targetMinor, Checksum = 4660 },
                    IseCompatability = new List<IseCompatibilityItem>
                    {
                        new IseCompatibilityItem
                        {
                            IseVersions = new List<IseVersionInfo> { new IseVersionInfo { MajorVersion = 1, MinorVersion = 4 } },
                            VenusCompatabilityList = new List<VenusCompatibilityItem> { venusItem }
                        }
                    }
                }
            };
        }

        [Fact]
        public void AVenusUpgradeFromAPackageCompletesAndTheInverterHoldsTheImage()
        {
            byte[] image = Image(600);
            Notifier notifier = new Notifier();
            FirmwareUpgrader upgrader = Upgrader(notifier, _portia, _venus);
            string file = Path.Combine(_folder, "venus.suf");
            // The package is written to disk and then handed over as raw bytes through
            // `UpgradeFileData`, unlike the other tests, which pass a file name.
            upgrader.WriteSufFile(VenusPackage(image, 3, 2), file);
            upgrader.UpgradeFileData = File.ReadAllBytes(file);
            Assert.Equal("Upgrade Complete", Run(upgrader, notifier));
            Assert.Contains(notifier.States, text => text != null && text.EndsWith("Stage 6/6 - Finishing Upgrade"));
            // The last write report must be 100, so the whole image was sent.
            Assert.Equal(100, notifier.Writing.Last());

            Assert.Equal(3u, _venus.DeviceSWVersion.Minor);
            // Reads the 600-byte image back in two 300-byte pieces and compares them with what was
            // sent.
            Assert.Equal(image, _venus.Command_Upgrade_Read_Data(0, 300).Concat(_venus.Command_Upgrade_Read_Data(300, 300)));
            Assert.Equal(160f, _venus.Command_Params_Get(VenusParams.MIN_VIN).ValueFloat);
            Assert.Equal(UpgradeState.Finished, upgrader.ReadUpgradeStateData(VENUS).UpgradeState);
        }

        [Fact]
        public void APackageNotMadeForTheInvertersVersionIsRefused()
        {
            Notifier notifier = new Notifier();
            FirmwareUpgrader upgrader = Upgrader(notifier, _portia, _venus);
            upgrader.UpgradeFileName = Path.Combine(_folder, "venus.suf");
            // Target 9, compatible minor 1: the accepted version 3.1 is not the one the inverter
            // runs, so the check fails before any data is written.
            upgrader.WriteSufFile(VenusPackage(Image(100), 9, 1), upgrader.UpgradeFileName);

            Assert.StartsWith("Upgrade file is not compatible to Venus version - (3.", Run(upgrader, notifier));
            // A refused package must leave no write reports and no saved state behind.
            Assert.Empty(notifier.Writing);
            Assert.Null(upgrader.ReadUpgradeStateData(VENUS));
        }

        [Fact]
        public void APortiaUpgradeStoppedMidwayResumesFromItsSavedState()
        {
            byte[] image = Image(1200);
            UpgradeXmlData package = new UpgradeXmlData
            {
                SoftwareType = SoftwareType.Portia,
                UpgradeData = new UpgradeRawData { Data = image, DataChecksum = Checksum(image) },
                PortiaUpgradeScript = new PortiaUpgradeScript
                {
                    PortiaVersion = new PortiaVersionInfo { MajorVersion = 2, MinorVersion = 40 },
                    PortiaCompatabilityList = new List<PortiaCompatibilityItem>
                    {
                        new PortiaCompatibilityItem
                        {
                            PortiaVersions = new List<CompatiblePortiaVersion>
                            {
                                new CompatiblePortiaVersion { PortiaVersion = new PortiaVersionInfo { MajorVersion = 2, MinorVersion = 39 }, AllowRemoteUpgrade = true }
                            },
                            RestoreParams = new List<int> { 19 },
                            ParamatersToSet = new List<ParamaeterPair> { new ParamaeterPair((int)PortiaParams.SETUP_COUNTRY_EUROPE_ZONE, "0") }
                        }
                    }
                }
            };
            string file = Path.Combine(_folder, "portia.suf");

            // the link is lost after the first fragment (504 bytes): the state is saved
            Notifier stopped = new Notifier { Stop = true };
            FirmwareUpgrader first = Upgrader(stopped, _portia);
            first.WriteSufFile(package, file);
            first.UpgradeFileName = file;
            Assert.Equal("link lost", Run(first, stopped));
            // The upgrader saves state under the device address even though the run ended with an
            // error.
            UpgradeStateData state = first.ReadUpgradeStateData(PORTIA);
            Assert.Equal(UpgradeState.UpgradeSoftware, state.UpgradeState);
            Assert.Equal(504, state.UpgradeBytesCompleted);
            // and the doubled time-out of the upgrade packets is given back
            Assert.Equal(6000u, _portia.DeviceDefaultTimeout);

            // another upgrader resumes from the saved stage and bytes
            Notifier notifier = new Notifier();
            FirmwareUpgrader resumed = Upgrader(notifier, _portia);
            resumed.UpgradeFileName = file;
            // A separate upgrader object succeeds, so the resume point comes from the saved state,
            // not from the first upgrader's memory.
            Assert.Equal("Upgrade Complete", Run(resumed, notifier));
            Assert.DoesNotContain(notifier.States, text => text != null && text.Contains("Stage 1/6"));
            // Resuming at byte 504, the next 504-byte fragment ends at 1008 of 1200 bytes, which
            // is 84%, and the last 192 bytes reach 100; these are the only two reports expected.
            Assert.Equal(new[] { 84, 100 }, notifier.Writing);
            Assert.Equal(40u, _portia.DeviceSWVersion.Minor);
            Assert.Equal(0u, _portia.Command_Params_Get(PortiaParams.SETUP_COUNTRY_EUROPE_ZONE).ValueUInt32);

            // the program read back from the board is the image, in the binary format
            string program = Path.Combine(_folder, "program.bin");
            resumed.ReadProgram(program, _portia);
            // The read-back program is reloaded in the binary format, which carries its own
            // checksum, so both the data and the checksum are compared with the image.
            UpgradeRawData read = resumed.ReadUpgradeFile(program, UpgradeFileType.BINARY);
            Assert.Equal(image, read.Data);
            Assert.Equal(Checksum(image), read.DataChecksum);
        }

        [Fact]
        public void TheMainAndPowerUpgradesOfAnInverterKeepTheirOwnState()
        {
            // A three-phase inverter at its own address, created with no power version given.
            SEJupiter jupiter = new SEJupiter(JUPITER, _commManager, null, null, null);
            Notifier notifier = new Notifier();
            FirmwareUpgrader upgrader = Upgrader(notifier, _portia, jupiter);
            upgrader.UpgradeFileName = Path.Combine(_folder, "jupiter.suf");
            upgrader.WriteSufFile(new UpgradeXmlData
            {
                SoftwareType = SoftwareType.Jupiter,
                JupiterUpgradeScript = new JupiterUpgradeScript
                {
                    JupiterVersion = new JupiterVersionInfo { MajorVersion = 2, MinorVersion = 5 },
                    JupiterPowerCompatability = new List<JupiterPowerCompatibilityItem>()
                }
            }, upgrader.UpgradeFileName);
            // the package names the version of its format
            XDocument suf = XDocument.Load(upgrader.UpgradeFileName);
            // Any `sufVersion` element the writer produced is replaced with value 2, and the
            // read-back shows `ReadSufFile` takes the version from the file.
            suf.Root.Elements("sufVersion").Remove();
            suf.Root.Add(new XElement("sufVersion", 2));
            suf.Save(upgrader.UpgradeFileName);
            Assert.Equal(2u, upgrader.ReadSufFile(upgrader.UpgradeFileName).SufVersion);

            // the main firmware is 2.5 already: the upgrade ends at once and saves its state
            Assert.Equal("Upgrade Complete", Run(upgrader, notifier));
            Assert.Equal(UpgradeState.Finished, upgrader.ReadUpgradeStateData(JUPITER).UpgradeState);

            // a power upgrade to the same numbers has no saved state of its own yet
            upgrader.UpgradeFileName = Path.Combine(_folder, "power.suf");
            upgrader.WriteSufFile(new UpgradeXmlData
            {
                SoftwareType = SoftwareType.JupiterPower,
                JupiterPowerUpgradeScript = new JupiterPowerUpgradeScript { JupiterPowerVersion = new JupiterPowerVersionInfo { MajorVersion = 2, MinorVersion = 5 } }
            }, upgrader.UpgradeFileName);
            // The address that just read `Finished` now reads null, so the test expects saved
            // state to depend on the loaded package's type as well as on the address.
            Assert.Null(upgrader.ReadUpgradeStateData(JUPITER));
        }

        [Fact]
        public void AnUpgradeChecksThePowerVersionsTheCallerGave()
        {
            // the Venus's power stage runs 1.4, the one package's compatible version
            Notifier notifier = new Notifier();
            // A separate Venus object whose power version is 1.3, while the package accepts only
            // 1.4, so the power check refuses it.
            SEVenus venus = new SEVenus(VENUS, _commManager, null, _venus.DeviceSWVersion, new SWVersion(1, 3));
            FirmwareUpgrader upgrader = Upgrader(notifier, _portia, venus);
            upgrader.UpgradeFileName = Path.Combine(_folder, "venus.suf");
            upgrader.WriteSufFile(VenusPackage(Image(100), 3, 2), upgrader.UpgradeFileName);
            Assert.Equal("Upgrade file is not compatible to ISE version - (1.3)", Run(upgrader, notifier));

            // the three-phase inverter's power processor runs 1.9
            notifier = new Notifier();
            // The caller gives power version 1.8, while the package accepts only 1.9.
            SEJupiter jupiter = new SEJupiter(JUPITER, _commManager, null, null, new SWVersion(1, 8));
            upgrader = Upgrader(notifier, _portia, jupiter);
            upgrader.UpgradeFileName = Path.Combine(_folder, "jupiter.suf");
            upgrader.WriteSufFile(new UpgradeXmlData
            {
                SoftwareType = SoftwareType.Jupiter,
                UpgradeData = new UpgradeRawData { Data = new byte[100] },
                JupiterUpgradeScript = new JupiterUpgradeScript
                {
                    JupiterVersion = new JupiterVersionInfo { MajorVersion = 2, MinorVersion = 6 },
                    JupiterPowerCompatability = new List<JupiterPowerCompatibilityItem>
                    {
                        new JupiterPowerCompatibilityItem { JupiterPowerVersions = new List<JupiterPowerVersionInfo> { new JupiterPowerVersionInfo { MajorVersion = 1, MinorVersion = 9 } } }
                    }
                }
            }, upgrader.UpgradeFileName);
            Assert.Equal("Upgrade file is not compatible to DSP2 version - (1.8)", Run(upgrader, notifier));
        }

        [Fact]
        public void ImageFilesLoadWithAGoodChecksumOrAsText()
        {
            FirmwareUpgrader upgrader = new FirmwareUpgrader();
            string file = Path.Combine(_folder, "image");

            // The last four bytes hold the checksum as a little-endian uint and are stripped from
            // the data: 0x0604 matches the sum of words from {1,2,3,4}.
            File.WriteAllBytes(file, new byte[] { 1, 2, 3, 4, 0x04, 0x06, 0, 0 });
            UpgradeRawData binary = upgrader.ReadUpgradeFile(file, UpgradeFileType.BINARY);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, binary.Data);
            Assert.Equal(0x0604u, binary.DataChecksum);

            // One checksum bit changed (0x0605) makes the load throw instead of returning data.
            File.WriteAllBytes(file, new byte[] { 1, 2, 3, 4, 0x05, 0x06, 0, 0 });
            Assert.Equal("Upgrade file checksum is incorrect", Assert.Throws<Exception>(() => upgrader.ReadUpgradeFile(file, UpgradeFileType.BINARY)).Message);

            // The textual format is one hex byte per line, in either case; it carries no checksum,
            // so `DataChecksum` stays null.
            File.WriteAllText(file, "1F\na0\n07\n");
            UpgradeRawData text = upgrader.ReadUpgradeFile(file, UpgradeFileType.TEXTUAL);
            Assert.Equal(new byte[] { 0x1F, 0xA0, 0x07 }, text.Data);
            Assert.Null(text.DataChecksum);

            // A line that is not hex makes the whole load fail.
            File.WriteAllText(file, "1F\nzz\n");
            Assert.Throws<Exception>(() => upgrader.ReadUpgradeFile(file, UpgradeFileType.TEXTUAL));
        }

        [Fact]
        public void TheUpgradeWaitsUntilItIsStarted()
        {
            Notifier notifier = new Notifier();
            FirmwareUpgrader upgrader = Upgrader(notifier);
            // Without a start call nothing is reported within 1.5 seconds.
            Assert.False(notifier.Finished.WaitOne(1500));

            // Once started with no devices and no package, the run ends at once with an error
            // message instead of waiting.
            Assert.Equal("ERROR: No Upgrade File to upgrade!", Run(upgrader, notifier));
        }
    }
}
