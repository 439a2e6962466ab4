/*
 * Opens a TCP link to a host and port and serves it as a Connection stream. OpenConnection keeps
 * the client and its stream only after Connect succeeds, so IsConnected stays false after a
 * failure. CloseConnection closes both and clears them. Reads poll the socket first so that
 * ReadTimeout can raise TimeoutException, and writes pass WriteTimeout to the socket's send
 * timeout.
 */
using System;
using System.Diagnostics;
using System.Net.Sockets;
using ObneVia.Exceptions;

namespace ObneVia.Connections
{
    /// <summary>
    /// A link to a remote device over TCP. Create it with ConnectionParams' parameters
    /// { host, port }.
    /// </summary>
    public class TcpConnection : Connection
    {
        private string _host;
        private int _port;
        private TcpClient _client = null;
        private NetworkStream _stream = null;

        public TcpConnection(string host, int port)
        {
            _host = host;
            _port = port;
        }

        public override bool IsConnected
        {
            get { return _client != null && _client.Connected; }
        }

        public override bool RemoteConnection
        {
            get { return true; }
        }

        public override void OpenConnection()
        {
            if (IsConnected)
                throw new SEExceptionConnectionAlreadyOpen(_host + ":" + _port);

            TcpClient client = new TcpClient();
            try
            {
                client.Connect(_host, _port);
                _stream = client.GetStream();
                // The client is stored last. If Connect or GetStream throws, _client stays null
                // and the catch closes the unused client.
                _client = client;
            }
            catch (Exception e)
            {
                client.Close();
                Trace.WriteLine("Cannot connect to " + _host + ":" + _port + ": " + e.Message);
            }
        }

        public override void CloseConnection()
        {
            if (_client != null)
            {
                _stream.Close();
                _client.Close();
                _client = null;
                _stream = null;
            }
        }

        /// <summary>
        /// Blocks until at least one byte arrives, and throws TimeoutException when ReadTimeout
        /// runs out first. Returns 0 once the remote end has closed the link.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            // Poll takes microseconds, so 500 ms becomes 500000. A ReadTimeout of -1 stays -1,
            // which waits without limit.
            int waitMicroSec = (ReadTimeout < 0) ? -1 : ReadTimeout * 1000;
            // Poll also reports readable once the remote end closes, so the Read below then
            // returns 0 instead of timing out.
            if (!_client.Client.Poll(waitMicroSec, SelectMode.SelectRead))
                throw new TimeoutException("No data from " + _host + ":" + _port + " within " + ReadTimeout + " ms");

            return _stream.Read(buffer, offset, count);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // For SendTimeout, 0 means no limit, so a WriteTimeout of -1 is mapped to 0.
            _client.SendTimeout = (WriteTimeout < 0) ? 0 : WriteTimeout;
            _stream.Write(buffer, offset, count);
        }
    }
}
