using System;
using BellaZa.Common;
using GalroMex.SDP;
using ObneVia.Connections;
using SelvaVio.Devices;
using SelvaVio.Records.Parameter;

namespace Example
{
    /// <summary>
    /// Connects to a three-phase inverter over TCP and prints its software versions and a few of
    /// its parameters by name.
    /// Usage: mono Example.exe [host] [port] [device address], by default the device stand-in:
    /// 127.0.0.1 5000 0x20.
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            string host = (args.Length > 0) ? args[0] : "127.0.0.1";
            int port = (args.Length > 1) ? int.Parse(args[1]) : 5000;
            uint address = (args.Length > 2) ? Convert.ToUInt32(args[2], 16) : 0x20;

            CommManager commManager = new CommManager(new ConnectionParams("inverter", true, typeof(TcpConnection), new object[] { host, port }));
            if (!commManager.StartConnection())
            {
                Console.Error.WriteLine("Cannot connect to " + host + ":" + port);
                return 1;
            }

            try
            {
                SEJupiter jupiter = new SEJupiter(address, commManager, null, null, null);
                Console.WriteLine("Inverter 0x{0:X8}: software {1}, power processor {2}", address,
                    jupiter.DeviceSWVersion, jupiter.DeviceSWVersionPower.ToString(FieldEnums.MINOR_ENUM, null, VersionOptions.NONE));
                foreach (JupiterParams name in new[] { JupiterParams.VTELEM_TIME, JupiterParams.INV_COUNTRY_CODE, JupiterParams.MIN_VIN })
                {
                    SEParam param = jupiter.Command_Params_Get(name);
                    Console.WriteLine("{0} = {1}", name, param.GetParamAsString());
                }
            }
            finally
            {
                commManager.CloseConnection();
            }
            return 0;
        }
    }
}
