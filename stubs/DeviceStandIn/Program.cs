// A stand-in for the devices this code talks to (inverters, communication boards, combiner
// boxes), which this machine lacks. It is not a device's firmware: it plays one or more devices,
// each at its own SDP address, behind a TCP port of 127.0.0.1, so that the project's code can run.
//
// Usage: mono DeviceStandIn.exe <port> <address>=<device file> [<address>=<device file> ...]
// Port 0 takes a free port. The first line it prints is "listening on 127.0.0.1:<port>".
// "<address>@<inverter address>=<device file>" plays an optimizer behind that inverter, reached
// over the power line through the inverter's tunnel command.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GalroMex.SDP.Packets.Base;

namespace DeviceStandIn
{
    public class Program
    {
        private const uint DESTINATION_LOCAL_BROADCAST = 0xFFFFFFFC;
        private const uint DESTINATION_BROADCAST = 0xFFFFFFFF;
        private const uint MAX_DATA_LENGTH = 4096;

        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: DeviceStandIn.exe <port> <address>=<parameter file> [...]");
                return 1;
            }

            List<StandInDevice> devices = new List<StandInDevice>();
            for (int i = 1; i < args.Length; i++)
            {
                string[] parts = args[i].Split(new char[] { '=' }, 2);
                devices.Add(new StandInDevice(ParseUInt(parts[0].Split('@')[0]), parts[1]));
            }
            for (int i = 1; i < args.Length; i++)
            {
                string[] addresses = args[i].Split('=')[0].Split('@');
                if (addresses.Length > 1)
                    devices.Find(d => d.Address == ParseUInt(addresses[1])).Optimizers.Add(devices[i - 1]);
            }

            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Thread thread = new Thread(() => Serve(client, devices));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>
        /// Reads a number written in decimal or as 0x hex.
        /// </summary>
        public static uint ParseUInt(string text)
        {
            text = text.Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return uint.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return uint.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parses the requests of one client and writes each addressed device's reply back.
        /// </summary>
        private static void Serve(TcpClient client, List<StandInDevice> devices)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                Packet receiving = Packet.GetNewPacket(PacketVersion.V1, MAX_DATA_LENGTH);
                int b;
                try
                {
                    while ((b = stream.ReadByte()) >= 0)
                    {
                        if (!receiving.Parse((byte)b))
                            continue;

                        Packet request = Packet.GetNewPacket(receiving);
                        receiving.Reset();
                        foreach (StandInDevice device in devices)
                        {
                            if (request.Destination != device.Address && request.Destination != DESTINATION_BROADCAST &&
                                request.Destination != DESTINATION_LOCAL_BROADCAST)
                                continue;

                            Packet reply = Packet.GetNewPacket(PacketVersion.V1, MAX_DATA_LENGTH);
                            reply.ID = request.ID;
                            reply.Source = device.Address;
                            reply.Destination = request.Source;
                            List<Packet> pushed = new List<Packet>();
                            reply.OpCode = device.Answer(Packet.GetNewPacket(request), reply, pushed);
                            reply.FlushData();
                            pushed.Insert(0, reply);
                            foreach (Packet packet in pushed)
                            {
                                byte[] frame = packet.GetTransmition();
                                stream.Write(frame, 0, frame.Length);
                            }
                        }
                    }
                }
                catch (System.IO.IOException)
                {
                    // the client went away
                }
            }
        }
    }
}
