/*
 * Drives QuaraFen, through an ATManager, against the ModemStandIn process run by the Modem class
 * fixture, which xUnit creates once and shares across this class's tests. Each test opens its own
 * ATManager from the fixture's Params, checks that it connected, and closes it at the end. The
 * shared process therefore sees one connection at a time. Replies are checked as the typed values
 * QuaraFen parses from them: serial and part numbers, baud rate, SSID, session results and the
 * modem's error. The last test reads the host interface with no time limit to show what ends a
 * reply.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GalroMex.AT;
using GalroMex.AT.Base;
using GalroMex.AT.ConnectOne;
using GalroMex.AT.ConnectOne.Data;
using ObneVia.Connections;
using SelvaVio.Devices.AT;
using Xunit;

namespace Tests
{
    public class QuaraFenTests : IClassFixture<QuaraFenTests.Modem>
    {
        /// <summary>
        /// The modem stand-in (stubs/ModemStandIn) with the given register file.
        /// </summary>
        public class Modem : StandIn
        {
            /// <summary>
            /// The parameterless constructor is the one xUnit uses for the class fixture, with the
            /// default register file; the internal one lets a test start a separate process on a
            /// register file of its own.
            /// </summary>
            public Modem() : this("modem.txt") { }

            internal Modem(string registers) : base("ModemStandIn.exe", new string[] { registers }, "modems") { }
        }

        private readonly Modem _modem;

        public QuaraFenTests(Modem modem)
        {
            _modem = modem;
        }

        /// <summary>
        /// Takes a StandIn rather than the _modem field so the error test can connect to its own
        /// process; the connection is left open for the caller to close.
        /// </summary>
        private static ATManager Connect(StandIn modem)
        {
            ATManager manager = new ATManager(modem.Params);
            manager.StartConnection();
            Assert.True(manager.IsConnected);
            return manager;
        }

        /// <summary>
        /// Reads the host interface with no time limit, on a thread of its own; null when the
        /// reply has not ended within 10 s (a hang).
        /// </summary>
        private static string[] ReadWithoutTimeLimit(ATManager manager)
        {
            string[] reply = null;
            // -1 is SendReceive's no-time-limit case. reply is written on the worker thread and
            // read only after Join reports the thread finished, so a hang yields null instead of a
            // half-set value.
            Thread thread = new Thread(() => reply = manager.SendReceive(new ConnectOnePacket(Commands.CM_Get_HostInterface, null), -1));
            // A background thread does not keep the test process alive if the read never returns.
            thread.IsBackground = true;
            thread.Start();
            return thread.Join(10000) ? reply : null;
        }

        [Fact]
        public void QuaraFenReadsSerialNumberPartNumberAndFirmwareData()
        {
            QuaraFen modem = new QuaraFen(Connect(_modem));
            Assert.Equal("0A1B2C3D", modem.Command_LL_GetSerialNumber());

            iChipDataPartNumber partNumber = modem.Command_ST_Get_iChipPartNumber();
            Assert.Equal(63, partNumber.Version);
            Assert.Equal(InterfaceCode.CLU1, partNumber.InterfaceCode);

            iChipFirmwareData firmware = modem.Command_ST_Get_iChipFirmwareData();
            Assert.Equal(1, firmware.Version);
            Assert.Equal("S", firmware.VersionType);
            Assert.Equal(1, firmware.SubVersion);
            Assert.Equal(new DateTime(2010, 11, 9), firmware.VersionTime);
            modem.ATManager.CloseConnection();
        }

        [Fact]
        public void QuaraFenSetsAndReadsBackBaudRateAndSsid()
        {
            QuaraFen modem = new QuaraFen(Connect(_modem));
            Assert.True(modem.Command_CM_SetBaudRate(BaudRate.BaudRate_115200));
            Assert.Equal(BaudRate.BaudRate_115200, modem.Command_CM_GetBaudRate());
            // BaudRate_NotInUse is round-tripped too, so the setter and getter must handle that
            // member as well as a real rate.
            Assert.True(modem.Command_CM_SetBaudRate(BaudRate.BaudRate_NotInUse));
            Assert.Equal(BaudRate.BaudRate_NotInUse, modem.Command_CM_GetBaudRate());

            Assert.True(modem.Command_CM_Set_WirelessLANServiceSetID("office-b"));
            Assert.Equal("office-b", modem.Command_CM_Get_WirelessLANServiceSetID());
            modem.ATManager.CloseConnection();
        }

        [Fact]
        public void QuaraFenStartsTriggersAndEndsAnInternetSession()
        {
            QuaraFen modem = new QuaraFen(Connect(_modem));
            Assert.True(modem.Command_CM_StartInternetSession(InternetSessionConnectMode.Normal));
            Assert.True(modem.Command_CM_TriggerInternetSessionInitiation(InternetSessionTriggerMode.SendMessage));
            // Terminate returns the OK line itself, so a caller tells success from failure by
            // checking for null.
            Assert.Equal("I/OK", modem.Command_CM_TerminateInternetSession());
            // No session is left to end: the modem answers its error and the reply has no OK.
            Assert.Null(modem.Command_CM_TerminateInternetSession());
            modem.ATManager.CloseConnection();
        }

        [Fact]
        public void QuaraFenReportsTheModemsError()
        {
            string registers = Path.GetTempFileName();
            // The register file holds only BDStatusReport1, so the unique ID that the setter and
            // getter touch is absent from this modem.
            File.WriteAllText(registers, "# a modem without the unique ID\nBDStatusReport1=0A1B2C3D\n");
            using (Modem withoutUniqueId = new Modem(registers))
            {
                QuaraFen modem = new QuaraFen(Connect(withoutUniqueId));
                // On the setter, a modem error surfaces as ATException, with the modem's error
                // text in the message; the getter below returns null for the same missing value.
                ATException error = Assert.Throws<ATException>(() => modem.Command_LL_SetUniqueID("1f1e1d1c"));
                Assert.Contains("error 1", error.Message);
                Assert.Null(modem.Command_LL_GetUniqueID());
                // A value of the wrong length is refused before it is sent.
                Assert.Throws<ATException>(() => modem.Command_LL_SetUniqueID("1f1e"));
                modem.ATManager.CloseConnection();
            }
            // The temporary file is deleted only after the using block has disposed the process
            // that read it.
            File.Delete(registers);
        }

        [Fact]
        public void ATManagerEndsTheReplyOnItsEndLineOrWhenTheLinkCloses()
        {
            // With no time limit only the OK line ends the reply; the modem's echo is dropped.
            ATManager manager = Connect(_modem);
            Assert.Equal(new string[] { "0", "I/OK" }, ReadWithoutTimeLimit(manager));
            manager.CloseConnection();

            // A modem that closes the link ends the reply with the lines read so far.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            manager = new ATManager(new ConnectionParams("modem", true, typeof(TcpConnection), new object[] { "127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port }));
            manager.StartConnection();
            // The accepted socket is closed at once, so the modem side ends the link before any
            // reply line arrives.
            listener.AcceptTcpClient().Close();
            listener.Stop();
            // Assert.Empty also needs a non-null array, so the read must both finish within 10 s
            // and return an empty reply, not null.
            Assert.Empty(ReadWithoutTimeLimit(manager));
            manager.CloseConnection();
        }
    }
}
