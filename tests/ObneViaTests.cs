using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ObneVia;
using ObneVia.Connections;
using Xunit;

namespace Tests
{
    public class ObneViaTests
    {
        [Fact]
        public void TypedValuesWrittenThroughConnectionAccessReadBackInOrder()
        {
            MemoryStream stream = new MemoryStream();
            ConnectionAccess access = new ConnectionAccess(stream);
            access.Write(true, 100);
            access.Write((ushort)0xBEEF, 100);
            access.Write(-12345678, 100);
            access.Write(1.5f, 100);
            access.Write("hello", 100);
            access.Write(new byte[] { 1, 2, 3 }, 100);

            stream.Position = 0;
            Assert.True(access.ReadBoolean(100));
            Assert.Equal((ushort)0xBEEF, access.ReadUInt16(100));
            Assert.Equal(-12345678, access.ReadInt32(100));
            Assert.Equal(1.5f, access.ReadSingle(100));
            Assert.Equal("hello", access.ReadString(100));
            Assert.Equal(new byte[] { 1, 2, 3 }, access.ReadBytes(3, 100));
        }

        /// <summary>
        /// Creates the connection the way CommManager and ATManager do: by the constructor that
        /// matches the parameters' types.
        /// </summary>
        internal static Connection CreateConnection(ConnectionParams cp)
        {
            return (Connection)cp.ConnectionType.GetConstructor(cp.ParameterTypes).Invoke(cp.Parameters);
        }

        [Fact]
        public void TcpConnectionExchangesTypedValuesWithARemoteEnd()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Connection connection = CreateConnection(new ConnectionParams("device", true, typeof(TcpConnection), new object[] { "127.0.0.1", port }));
            connection.OpenConnection();
            Assert.True(connection.IsConnected);
            Assert.True(connection.RemoteConnection);

            using (TcpClient remote = listener.AcceptTcpClient())
            {
                listener.Stop();
                ConnectionAccess local = new ConnectionAccess(connection);
                ConnectionAccess device = new ConnectionAccess(remote.GetStream());
                local.Write((ushort)0x1234, 1000);
                local.Write("ping", 1000);
                Assert.Equal((ushort)0x1234, device.ReadUInt16(5000));
                Assert.Equal("ping", device.ReadString(5000));

                device.Write(-7, 1000);
                device.Write(2.25, 1000);
                Assert.Equal(-7, local.ReadInt32(-1));
                Assert.Equal(2.25, local.ReadDouble(5000));

                connection.Close();
                Assert.False(connection.IsConnected);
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
                Assert.Throws<TimeoutException>(() => local.ReadByte(50));

                remote.GetStream().WriteByte(0x5A);
                Assert.Equal(0x5A, local.ReadByte(5000));
                connection.Close();
            }
        }

        [Fact]
        public void OpeningALinkThatIsNotThereLeavesItClosed()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Connection tcp = CreateConnection(new ConnectionParams("nobody", true, typeof(TcpConnection), new object[] { "127.0.0.1", port }));
            tcp.OpenConnection();
            Assert.False(tcp.IsConnected);
            Assert.False(tcp.CanRead);

            Connection serial = CreateConnection(new ConnectionParams("rs232", false, typeof(SerialConnection), new object[] { "/dev/no-such-port", 115200 }));
            Assert.False(serial.RemoteConnection);
            serial.OpenConnection();
            Assert.False(serial.IsConnected);
        }
    }
}
