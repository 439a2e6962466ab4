// A stand-in for the serial/Wi-Fi modem that 002 QuaraFen drives with AT text commands, which
// this machine lacks. It is not the modem's firmware: it keeps the modem's registers in memory,
// seeded from a register file, behind a TCP port of 127.0.0.1, so that the project's code can run.
//
// Usage: mono ModemStandIn.exe <port> <register file>
// Port 0 takes a free port. The first line it prints is "listening on 127.0.0.1:<port>".
//
// Each command line "AT<body>" (ended by CR) is echoed, then answered:
// - "<register>=<value>" sets the register: "I/OK";
// - "<register>?" reads it: the value, then "I/OK";
// - "BDRestoreFactoryDefaults" sets every register back to the file's value: "I/OK";
// - "CMStopInternetSession" ends the session that "CMStartInternetSession=<mode>" started:
//   "SESSION CLOSED", then "I/OK"; with no session "I/ERROR (2)";
// - anything else, and a register the file does not name: "I/ERROR (1)".
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ModemStandIn
{
    public class Program
    {
        private const string OK = "I/OK";
        private const string ERROR_UNKNOWN = "I/ERROR (1)";
        private const string ERROR_NO_SESSION = "I/ERROR (2)";
        private const string SESSION = "CMStartInternetSession";

        private static Dictionary<string, string> _factory = new Dictionary<string, string>();
        private static Dictionary<string, string> _registers;

        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: ModemStandIn.exe <port> <register file>");
                return 1;
            }

            foreach (string line in File.ReadAllLines(args[1]))
            {
                int equals = line.IndexOf('=');
                if (!line.StartsWith("#") && equals > 0)
                    _factory[line.Substring(0, equals)] = line.Substring(equals + 1);
            }
            _registers = new Dictionary<string, string>(_factory);

            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Thread thread = new Thread(() => Serve(client));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>
        /// Reads the command lines of one client and writes the echo and the reply of each.
        /// </summary>
        private static void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                StringBuilder line = new StringBuilder();
                int b;
                try
                {
                    while ((b = stream.ReadByte()) >= 0)
                    {
                        if (b != '\r' && b != '\n')
                        {
                            line.Append((char)b);
                            continue;
                        }
                        if (line.Length == 0)
                            continue;

                        List<string> reply = new List<string>();
                        reply.Add(line.ToString());
                        lock (_registers)
                            Answer(line.ToString(), reply);
                        line.Length = 0;
                        byte[] text = Encoding.ASCII.GetBytes(string.Join("\r\n", reply) + "\r\n");
                        stream.Write(text, 0, text.Length);
                    }
                }
                catch (IOException)
                {
                    // the client went away
                }
            }
        }

        /// <summary>
        /// Carries out one command line and adds its reply lines.
        /// </summary>
        private static void Answer(string command, List<string> reply)
        {
            string body = command.StartsWith("AT") ? command.Substring(2) : null;
            int equals = (body == null) ? -1 : body.IndexOf('=');
            if (body == null)
            {
                reply.Add(ERROR_UNKNOWN);
            }
            else if (equals > 0 && _registers.ContainsKey(body.Substring(0, equals)))
            {
                _registers[body.Substring(0, equals)] = body.Substring(equals + 1);
                reply.Add(OK);
            }
            else if (body.EndsWith("?") && _registers.ContainsKey(body.TrimEnd('?')))
            {
                reply.Add(_registers[body.TrimEnd('?')]);
                reply.Add(OK);
            }
            else if (body == "BDRestoreFactoryDefaults")
            {
                foreach (KeyValuePair<string, string> register in _factory)
                    _registers[register.Key] = register.Value;
                reply.Add(OK);
            }
            else if (body == "CMStopInternetSession")
            {
                string mode;
                bool open = _registers.TryGetValue(SESSION, out mode) && mode.Length > 0;
                if (open)
                    _registers[SESSION] = "";
                reply.AddRange(open ? new string[] { "SESSION CLOSED", OK } : new string[] { ERROR_NO_SESSION });
            }
            else
            {
                reply.Add(ERROR_UNKNOWN);
            }
        }
    }
}
