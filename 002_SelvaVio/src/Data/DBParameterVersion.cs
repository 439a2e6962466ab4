using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using BellaZa.Common;
using SelvaVio.Devices;
using SelvaVio.Records.Parameter;

namespace SelvaVio.Data
{
    /// <summary>
    /// The parameter database: for each kind of device and firmware version, the real index in the
    /// firmware of each virtual parameter (a member of the device's XxxParams enum), its type and
    /// whether setting it needs a reset.
    /// <para>
    /// It is read once from DBParameterVersion.csv beside the assembly. Each line holds
    /// device, parameter name, real index, type (UINT32, FLOAT, INT or STRING), reset (yes or no),
    /// first firmware version and the version it ends before (empty for none); a real index of -1
    /// marks a parameter that those versions lack. Lines "BUILD, VENUS, checksum, build" give the
    /// build of a Venus firmware by its checksum. Lines that start with '#' are comments.
    /// </para>
    /// </summary>
    public class DBParameterVersion
    {
        private const string FILE_NAME = "DBParameterVersion.csv";
        private const string BUILD_LINE = "BUILD";
        private static readonly Type[] PARAM_TYPES = { typeof(uint), typeof(float), typeof(int), typeof(string) };

        private static readonly Dictionary<DeviceType, Type> PARAM_ENUMS = new Dictionary<DeviceType, Type>
        {
            { DeviceType.VENUS, typeof(VenusParams) },
            { DeviceType.JUPITER, typeof(JupiterParams) },
            { DeviceType.MERCURY, typeof(MercuryParams) },
            { DeviceType.PORTIA, typeof(PortiaParams) },
            { DeviceType.GEMINI, typeof(GeminiParams) }
        };

        /// <summary>
        /// One line of the database.
        /// </summary>
        private class Entry
        {
            public DeviceType Device;
            public ushort VirtualIndex;
            public int RealIndex;
            public Type Type;
            public bool IsResetRequired;
            public SWVersion From;
            public SWVersion Before;
        }

        private static readonly DBParameterVersion _instance = new DBParameterVersion();

        private readonly List<Entry> _entries = new List<Entry>();
        private readonly Dictionary<uint, string> _venusBuilds = new Dictionary<uint, string>();

        public static DBParameterVersion Instance
        {
            get { return _instance; }
        }

        private DBParameterVersion()
        {
            string path = Path.Combine(Path.GetDirectoryName(typeof(DBParameterVersion).Assembly.Location), FILE_NAME);
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                    continue;

                string[] fields = line.Split(',');
                for (int i = 0; i < fields.Length; i++)
                    fields[i] = fields[i].Trim();

                if (fields[0] == BUILD_LINE)
                {
                    _venusBuilds[uint.Parse(fields[2], CultureInfo.InvariantCulture)] = fields[3];
                    continue;
                }

                Entry entry = new Entry();
                entry.Device = (DeviceType)Enum.Parse(typeof(DeviceType), fields[0]);
                entry.VirtualIndex = Convert.ToUInt16(Enum.Parse(PARAM_ENUMS[entry.Device], fields[1]));
                entry.RealIndex = int.Parse(fields[2], CultureInfo.InvariantCulture);
                entry.Type = PARAM_TYPES[(int)Enum.Parse(typeof(ParamType), fields[3])];
                entry.IsResetRequired = (fields[4] == "yes");
                entry.From = new SWVersion(fields[5]);
                entry.Before = (fields[6].Length > 0) ? new SWVersion(fields[6]) : null;
                _entries.Add(entry);
            }
        }

        /// <summary>
        /// The entry of a virtual parameter, or of the parameter at a real index, in the firmware
        /// version given; null when the database has none.
        /// </summary>
        private Entry Find(DeviceType device, SWVersion firmware, int virtualIndex, int realIndex)
        {
            // Only the numbered fields order versions; the checksum and beta flag do not.
            SWVersion version = new SWVersion(firmware.Major, firmware.Minor, firmware.Build, firmware.Revision);
            foreach (Entry entry in _entries)
            {
                if (entry.Device == device && (entry.VirtualIndex == virtualIndex || (realIndex >= 0 && entry.RealIndex == realIndex)) &&
                    entry.From <= version && (entry.Before == null || version < entry.Before))
                    return entry;
            }
            return null;
        }

        /// <summary>
        /// Returns the firmware's index of a virtual parameter, or -1 when that firmware lacks it.
        /// </summary>
        public int GetParamRealIndex(ushort virtualIndex, DeviceType device, SWVersion firmware)
        {
            Entry entry = Find(device, firmware, virtualIndex, -1);
            return (entry != null) ? entry.RealIndex : -1;
        }

        /// <summary>
        /// Returns the virtual parameter at a firmware's index, or null when there is none.
        /// </summary>
        public ushort? GetParamVirtualIndex(int realIndex, DeviceType device, SWVersion firmware)
        {
            Entry entry = Find(device, firmware, -1, realIndex);
            return (entry != null) ? (ushort?)entry.VirtualIndex : null;
        }

        public bool IsResetRequiredForParam(ushort virtualIndex, DeviceType device, SWVersion firmware)
        {
            Entry entry = Find(device, firmware, virtualIndex, -1);
            return entry != null && entry.IsResetRequired;
        }

        /// <summary>
        /// Returns the type of a virtual parameter (uint, float, int or string), or null when the
        /// database does not know it.
        /// </summary>
        private Type GetTypeOfParam(DeviceType device, ushort virtualIndex)
        {
            foreach (Entry entry in _entries)
            {
                if (entry.Device == device && entry.VirtualIndex == virtualIndex)
                    return entry.Type;
            }
            return null;
        }

        public Type GetTypeOfParamVenus(ushort virtualIndex)
        {
            return GetTypeOfParam(DeviceType.VENUS, virtualIndex);
        }

        public Type GetTypeOfParamJupiter(ushort virtualIndex)
        {
            return GetTypeOfParam(DeviceType.JUPITER, virtualIndex);
        }

        public Type GetTypeOfParamPortia(ushort virtualIndex)
        {
            return GetTypeOfParam(DeviceType.PORTIA, virtualIndex);
        }

        public Type GetTypeOfParamGemini(ushort virtualIndex)
        {
            return GetTypeOfParam(DeviceType.GEMINI, virtualIndex);
        }

        /// <summary>
        /// Returns the build of a Venus firmware by its checksum, or null when it is not known.
        /// </summary>
        public string GetVenusBuildFromCheckSum(uint checkSum)
        {
            string build;
            return _venusBuilds.TryGetValue(checkSum, out build) ? build : null;
        }
    }
}
