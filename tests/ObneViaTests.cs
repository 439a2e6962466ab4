/*
 * Exercises the ObneVia connection layer against real endpoints. A TcpConnection is opened to a
 * loopback TcpListener and wrapped in a ConnectionAccess, and the accepted socket's stream is
 * wrapped in a second ConnectionAccess, so both ends encode and decode typed values with the same
 * reader and writer. Each test binds port 0 so the system picks a free port, then reads that port
 * back from LocalEndpoint. A serial port that does not exist is opened through ATManager and must
 * simply stay closed.
 */
using System;
using System.Net;
using System.Net.Sockets;
using GalroMex.AT;
using ObneVia;
using ObneVia.Connections;
using Xunit;

namespace Tests
{
    public class ObneViaTests
    {
        [Fact]
        public void TcpConnectionExchangesTypedValuesWithARemoteEnd()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Connection connection = new TcpConnection("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            connection.OpenConnection();
            Assert.True(connection.IsConnected);

            using (TcpClient remote = listener.AcceptTcpClient())
            {
                // The listener is stopped once its single client is accepted; the socket already
                // accepted stays open without it.
                listener.Stop();
                ConnectionAccess local = new ConnectionAccess(connection);
                ConnectionAccess device = new ConnectionAccess(remote.GetStream());
                // Six writes are queued before any read, so the reads below must recover each
                // value's boundary from the stream alone, in the same order.
                local.Write(true, 1000);
                local.Write((ushort)0x1234, 1000);
                local.Write(-12345678, 1000);
                local.Write(1.5f, 1000);
                local.Write("ping", 1000);
                local.Write(new byte[] { 1, 2, 3 }, 1000);
                Assert.True(device.ReadBoolean(5000));
                Assert.Equal((ushort)0x1234, device.ReadUInt16(5000));
                Assert.Equal(-12345678, device.ReadInt32(5000));
                Assert.Equal(1.5f, device.ReadSingle(5000));
                Assert.Equal("ping", device.ReadString(5000));
                Assert.Equal(new byte[] { 1, 2, 3 }, device.ReadBytes(3, 5000));

                device.Write(-7, 1000);
                device.Write(2.25, 1000);
                // A time limit of -1 is passed here, and the value is still expected to arrive.
                Assert.Equal(-7, local.ReadInt32(-1));
                Assert.Equal(2.25, local.ReadDouble(5000));

                connection.Close();
                Assert.False(connection.IsConnected);
                // Read returning 0 is the stream's end-of-stream signal, so Close must have shut
                // the socket down and not only cleared IsConnected.
                Assert.Equal(0, remote.GetStream().Read(new byte[1], 0, 1));
            }
        }

        [Fact]
        public void TcpConnectionReadTimesOutAndStaysUsable()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Connection connection = new TcpConnection("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            connection.OpenConnection();
            using (TcpClient remote = listener.AcceptTcpClient())
            {
                listener.Stop();
                ConnectionAccess local = new ConnectionAccess(connection);
                // Nothing has been sent, so a 50 ms read must end in TimeoutException; the read
                // that follows shows the timeout left the connection readable.
                Assert.Throws<TimeoutException>(() => local.ReadByte(50));

                remote.GetStream().WriteByte(0x5A);
                Assert.Equal(0x5A, local.ReadByte(5000));
                connection.Close();
            }
        }

        [Fact]
        public void OpeningASerialPortThatIsNotThereLeavesItClosed()
        {
            // made from its ConnectionParams by the modem's manager; a TCP link that is not there
            // is CommManager's test (GalroMexTests)
            ATManager serial = new ATManager(new ConnectionParams("rs232", false, typeof(SerialConnection), new object[] { "/dev/no-such-port", 115200 }));
            // StartConnection is expected not to throw for the missing device; the failure shows
            // only as IsConnected staying false.
            serial.StartConnection();
            Assert.False(serial.IsConnected);
        }
    }
}
