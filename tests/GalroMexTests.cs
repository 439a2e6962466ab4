using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GalroMex.AT;
using GalroMex.PLC.Packets;
using GalroMex.SDP;
using GalroMex.SDP.Packets;
using GalroMex.SDP.Packets.Base;
using ObneVia.Connections;
using Xunit;

namespace Tests
{
    public class GalroMexTests : IClassFixture<GalroMexTests.GeneralDevice>
    {
        public const uint DEVICE = 0x10;

        public class GeneralDevice : StandIn
        {
            public GeneralDevice() : base("0x10=general.txt") { }
        }

        private class Listener : ISECommNotifiable
        {
            public readonly List<Packet> Packets = new List<Packet>();
            /// <summary>
            /// Listener callbacks can come from the manager's receive thread, so the list is locked
            /// while adding.
            /// </summary>
            public void CommNotify(Packet response) { lock (Packets) Packets.Add(response); }
        }

        /// <summary>
        /// A TCP link that keeps the thread that last read from it.
        /// </summary>
        private class ReadRecordingConnection : TcpConnection
        {
            /// <summary>
            /// Static, so tests can reach it without the connection object the manager creates by
            /// reflection from the connection parameters.
            /// </summary>
            internal static Thread Reader;

            public ReadRecordingConnection(string host, int port) : base(host, port) { }

            public override int Read(byte[] buffer, int offset, int count)
            {
                Reader = Thread.CurrentThread;
                return base.Read(buffer, offset, count);
            }
        }

        private readonly StandIn _standIn;

        public GalroMexTests(GeneralDevice standIn)
        {
            _standIn = standIn;
        }

        /// <summary>
        /// Static and shared by every test in the class, so each built packet gets a distinct ID
        /// within a run.
        /// </summary>
        private static ushort _nextId = 100;

        internal static Packet Command(ushort opCode, uint destination, ushort expected, params object[] data)
        {
            Packet packet = Packet.GetNewPacket(PacketVersion.V1, 512);
            packet.OpCode = opCode;
            packet.Source = 0xFFFFFFFD;
            packet.Destination = destination;
            packet.ID = _nextId++;
            // The reply opcode `SendReceive` waits for; a reply with any other code does not end
            // the wait, as the closing-connection test shows.
            packet.ExpectedOpCode = expected;
            foreach (object item in data)
                packet.Append(item);
            // Called after all data is appended and before the packet is sent.
            packet.FlushData();
            return packet;
        }

        [Fact]
        public void CommManagerSetsAndGetsAParameterOnTheDevice()
        {
            CommManager manager = new CommManager(_standIn.Params);
            Assert.True(manager.StartConnection());
            Assert.True(manager.IsConnected);
            Assert.True(manager.ConnectedRemotely);

            // Sets parameter 2 to 33 and expects the 0x80 acknowledgement; the following get then
            // sees that value.
            Packet ack = manager.SendReceive(Command(0x11, DEVICE, 0x80, (ushort)2, 33u), 10000, false);
            Assert.Equal(0x80, ack.OpCode);
            Packet reply = manager.SendReceive(Command(0x12, DEVICE, 0x90, (ushort)2), 10000, false);
            Assert.Equal(0x90, reply.OpCode);
            Assert.Equal(DEVICE, reply.Source);
            // The reply carries the value before the index: the uint 33 first, then the int16 2.
            Assert.Equal(33u, reply.RetrieveUInt32());
            Assert.Equal(2, reply.RetrieveInt16());

            manager.CloseConnection();
            Assert.False(manager.IsConnected);
        }

        [Fact]
        public void CommManagerAnswersNackTimeOutAndUnsolicitedPackets()
        {
            CommManager manager = new CommManager(_standIn.Params);
            manager.StartConnection();
            Listener listener = new Listener();
            manager.RegisterForCommListening(listener);

            // An unknown parameter index (999) returns the 0x81 refusal in place of the awaited
            // 0x90 reply.
            Packet nack = manager.SendReceive(Command(0x12, DEVICE, 0x90, (ushort)999), 10000, false);
            Assert.Equal(0x81, nack.OpCode);
            // No device answers at address 0x99, so the call returns null after its 200 ms
            // time-out.
            Assert.Null(manager.SendReceive(Command(0x12, 0x99, 0x90, (ushort)0), 200, false));

            // With the last argument true the call returns null at once, and the 0x93 reply
            // reaches the registered listener instead.
            Assert.Null(manager.SendReceive(Command(0x15, DEVICE, 0x93), 10000, true));
            Assert.True(BellaZaTests.WaitFor(() => listener.Packets.Count == 1));
            Assert.Equal(0x93, listener.Packets[0].OpCode);
            Assert.Equal(4, listener.Packets[0].RetrieveUInt16());
            manager.CloseConnection();
        }

        [Fact]
        public void TwoCommManagersEachNotifyTheirOwnListeners()
        {
            CommManager first = new CommManager(_standIn.Params);
            CommManager second = new CommManager(_standIn.Params);
            first.StartConnection();
            second.StartConnection();
            Listener firstListener = new Listener();
            Listener secondListener = new Listener();
            first.RegisterForCommListening(firstListener);
            second.RegisterForCommListening(secondListener);

            for (int i = 0; i < 4; i++)
            {
                first.SendReceive(Command(0x15, DEVICE, 0x93), 10000, true);
                second.SendReceive(Command(0x15, DEVICE, 0x93), 10000, true);
            }
            // Each manager sends four requests; each listener must reach exactly four packets, so
            // neither receives the other manager's replies.
            Assert.True(BellaZaTests.WaitFor(() => firstListener.Packets.Count == 4 && secondListener.Packets.Count == 4));
            first.CloseConnection();
            second.CloseConnection();
        }

        [Fact]
        public void CommManagerThatCouldNotConnectCloses()
        {
            CommManager manager = new CommManager(new ObneVia.Connections.ConnectionParams("nobody", true,
                typeof(ObneVia.Connections.TcpConnection), new object[] { "127.0.0.1", 1 }));
            Assert.False(manager.StartConnection());
            // Closing after a failed start must neither throw nor leave the manager connected.
            manager.CloseConnection();
            Assert.False(manager.IsConnected);
        }

        [Fact]
        public void PacketFramesParseBackInBothVersions()
        {
            foreach (PacketVersion version in new[] { PacketVersion.A, PacketVersion.B })
            {
                Packet sent = Packet.GetNewPacket(version, 64);
                sent.ID = 7;
                sent.Source = 0x01020304;
                sent.Destination = 0xA0B0C0D0;
                sent.OpCode = 0x212;
                sent.Append((ushort)513);
                sent.Append("hi");
                sent.Append('k');
                sent.FlushData();
                byte[] frame = sent.GetTransmition();
                // Frame size is the barker, 16 header bytes, 6 payload bytes (the ushort, the
                // string and the char), then 2 more.
                Assert.Equal(sent.BarkerLength + 16 + 6 + 2, frame.Length);

                Packet received = Packet.GetNewPacket(version, 64);
                // Stray bytes, including a copy of the frame's first byte, come before the frame;
                // `Parse` must return true exactly once, at the frame's last byte.
                byte[] noise = { 0x00, frame[0], 0x55 };
                Assert.Equal(1, noise.Concat(frame).Count(b => received.Parse(b)));
                Packet copy = Packet.GetNewPacket(received);
                Assert.Equal(new object[] { (ushort)7, 0x01020304u, 0xA0B0C0D0u, (ushort)0x212, 6 },
                    new object[] { copy.ID, copy.Source, copy.Destination, copy.OpCode, copy.Length });
                Assert.Equal(513, copy.RetrieveUInt16());
                Assert.Equal("hi", copy.RetrieveString());
                Assert.Equal(new byte[] { (byte)'k' }, copy.RetrieveBytes(1));

                Packet other = Packet.GetNewPacket(version == PacketVersion.A ? PacketVersion.B : PacketVersion.A, 64);
                // A packet of the other version accepts none of these bytes as a complete frame.
                Assert.DoesNotContain(frame, b => other.Parse(b));
            }
        }

        [Fact]
        public void PacketWithAWrongLengthCheckOrCrcIsDropped()
        {
            Packet sent = Packet.GetNewPacket(PacketVersion.V1, 64);
            sent.OpCode = 0x90;
            sent.Append(12345u);
            sent.FlushData();
            byte[] frame = sent.GetTransmition();
            int barker = sent.BarkerLength;

            byte[] badNotLength = (byte[])frame.Clone();
            // The frame holds the length and its bitwise complement; flipping one bit of the
            // complement makes the pair disagree.
            badNotLength[barker + 2] ^= 0x01;
            byte[] badCrc = (byte[])frame.Clone();
            badCrc[frame.Length - 1] ^= 0x80;
            byte[] tooLong = Packet.GetNewPacket(PacketVersion.V1, 64).GetTransmition();
            // Length 65 (0x41) with its complement 0xBE is self-consistent but larger than the
            // 64-byte packet, so it is dropped too.
            tooLong[barker] = 65; tooLong[barker + 2] = 0xBE;

            Packet received = Packet.GetNewPacket(PacketVersion.B, 64);
            // A version B packet parses this V1 frame, and the bad frames come first to check they
            // leave no half-parsed state that would swallow the good one.
            Assert.DoesNotContain(badNotLength.Concat(badCrc).Concat(tooLong), b => received.Parse(b));
            Assert.Equal(1, frame.Count(b => received.Parse(b)));
        }

        [Fact]
        public void ProtocolConverterMapsCodesBothWays()
        {
            Assert.Equal(0x0114, ProtocolConverter.Ver1ToVer2Conv(1));
            Assert.Equal(0x0400, ProtocolConverter.Ver1ToVer2Conv(8));
            Assert.Equal(1, ProtocolConverter.Ver2ToVer1Conv(0x0114));
            Assert.Equal(8, ProtocolConverter.Ver2ToVer1Conv(0x0400));
            Assert.Equal(0x0094, ProtocolConverter.Ver1ToVer2Conv(0x83));
            Assert.Equal(0x83, ProtocolConverter.Ver2ToVer1Conv(0x0094));
            // A code with no mapping converts to 0.
            Assert.Equal(0, ProtocolConverter.Ver2ToVer1Conv(0x7777));
        }

        [Fact]
        public void ACallerWaitingWhenTheConnectionClosesGetsNull()
        {
            CommManager manager = new CommManager(_standIn.Params);
            manager.StartConnection();
            Listener listener = new Listener();
            manager.RegisterForCommListening(listener);

            // the device's answer (0x93) is not the one awaited, so the caller goes on waiting
            Packet reply = null;
            System.Exception error = null;
            System.Threading.Thread caller = new System.Threading.Thread(() =>
            {
                try { reply = manager.SendReceive(Command(0x15, DEVICE, 0x94), 60000, false); }
                catch (System.Exception e) { error = e; }
            });
            caller.Start();
            Assert.True(BellaZaTests.WaitFor(() => listener.Packets.Count == 1));

            // Closing the connection must release the waiting caller with null and no exception,
            // well before its 60-second time-out.
            manager.CloseConnection();
            Assert.True(caller.Join(30000));
            Assert.Null(error);
            Assert.Null(reply);
        }

        [Fact]
        public void CommManagerStopsReadingWhenTheLinkDrops()
        {
            TcpListener device = new TcpListener(IPAddress.Loopback, 0);
            device.Start();
            CommManager manager = new CommManager(new ConnectionParams("device", true, typeof(ReadRecordingConnection),
                new object[] { "127.0.0.1", ((IPEndPoint)device.LocalEndpoint).Port }));
            Assert.True(manager.StartConnection());
            device.AcceptTcpClient().Close();
            device.Stop();

            // the receive listener ends instead of reading the dropped link again and again
            Assert.True(BellaZaTests.WaitFor(() => ReadRecordingConnection.Reader != null));
            // The thread that last read the link must end within 30 seconds, so the receive loop
            // stops instead of retrying the closed link.
            Assert.True(ReadRecordingConnection.Reader.Join(30000));
            manager.CloseConnection();
        }

        [Fact]
        public void ATManagerStartReportsTheOpenedLink()
        {
            using (QuaraFenTests.Modem modem = new QuaraFenTests.Modem())
            {
                ATManager manager = new ATManager(modem.Params);
                Assert.True(manager.StartConnection());
                manager.CloseConnection();
            }
        }

        [Fact]
        public void PowerLineGetAndSetSendOnlyTheIndicesThatFitTheMaximum()
        {
            List<ushort> indices = Enumerable.Range(1, 40).Select(i => (ushort)i).ToList();
            List<uint> values = indices.Select(i => (uint)i).ToList();
            byte[] get = new PLCPacketParamGet(64, indices, 0xFFFFFFFD, 0x1001).GetTransmition();
            // Forty indices and values, with 64 as the packet's maximum size.
            byte[] set = new PLCPacketParamSet(64, 0xFFFFFFFD, 0x1001, indices, values).GetTransmition();

            // the length byte counts the opcode, the two addresses, the indices (and values) and the checksum
            Assert.Equal(new byte[] { 1 + 8 + 26 * 2 + 2, 1 + 8 + 8 * 6 + 2 }, new byte[] { get[0], set[0] });
        }
    }
}
