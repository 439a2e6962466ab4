using System;
using System.Diagnostics;
using System.IO;
using GalroMex.SDP;
using ObneVia.Connections;

namespace Tests
{
    /// <summary>
    /// Starts the device stand-in (stubs/DeviceStandIn) as its own process on a free port of
    /// 127.0.0.1, with the devices given as "address=parameter file", and stops it on Dispose.
    /// </summary>
    public class StandIn : IDisposable
    {
        private readonly Process _process;

        public int Port { get; private set; }

        public StandIn(params string[] devices) : this("DeviceStandIn.exe", devices, "devices") { }

        /// <summary>
        /// Starts another stand-in program of the tests' folder, its arguments after the port
        /// given as "[prefix=]file of the folder".
        /// </summary>
        protected StandIn(string program, string[] arguments, string folderOfFiles)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, program) + "\" 0");
            foreach (string argument in arguments)
            {
                int equals = argument.IndexOf('=');
                start.Arguments += " " + argument.Substring(0, equals + 1) + "\"" + Path.Combine(folder, folderOfFiles, argument.Substring(equals + 1)) + "\"";
            }
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            _process = Process.Start(start);
            string line = _process.StandardOutput.ReadLine();
            Port = int.Parse(line.Substring(line.LastIndexOf(':') + 1));
        }

        public ConnectionParams Params
        {
            get { return new ConnectionParams("stand-in", true, typeof(TcpConnection), new object[] { "127.0.0.1", Port }); }
        }

        public void Dispose()
        {
            _process.Kill();
            _process.WaitForExit();
        }
    }

    /// <summary>
    /// A test class that talks to the stand-in through a CommManager of its own, started before
    /// each test and closed after it.
    /// </summary>
    public abstract class DeviceTests : IDisposable
    {
        protected readonly CommManager _commManager;

        protected DeviceTests(StandIn standIn)
        {
            _commManager = new CommManager(standIn.Params);
            _commManager.StartConnection();
        }

        public virtual void Dispose()
        {
            _commManager.CloseConnection();
        }
    }
}
