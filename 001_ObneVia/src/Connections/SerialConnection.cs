using System;
using System.Diagnostics;
using System.IO.Ports;
using ObneVia.Exceptions;

namespace ObneVia.Connections
{
    /// <summary>
    /// An RS-232 link through a <see cref="SerialPort"/>, with 8 data bits, no parity and one stop
    /// bit. Create it with ConnectionParams' parameters { portName, baudRate }.
    /// </summary>
    public class SerialConnection : Connection
    {
        private SerialPort _port;

        public SerialConnection(string portName, int baudRate)
        {
            _port = new SerialPort(portName, baudRate);
        }

        public override bool IsConnected
        {
            get { return _port.IsOpen; }
        }

        public override bool RemoteConnection
        {
            get { return false; }
        }

        public override void OpenConnection()
        {
            if (_port.IsOpen)
                throw new SEExceptionConnectionAlreadyOpen(_port.PortName);

            try
            {
                _port.Open();
            }
            catch (Exception e)
            {
                Trace.WriteLine("Cannot open " + _port.PortName + ": " + e.Message);
            }
        }

        public override void CloseConnection()
        {
            if (_port.IsOpen)
                _port.Close();
        }

        /// <summary>
        /// Blocks until at least one byte arrives; SerialPort throws TimeoutException when
        /// ReadTimeout runs out first.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            _port.ReadTimeout = ReadTimeout;
            return _port.Read(buffer, offset, count);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            _port.WriteTimeout = WriteTimeout;
            _port.Write(buffer, offset, count);
        }
    }
}
