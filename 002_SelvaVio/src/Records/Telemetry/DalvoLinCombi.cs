/*
 * Reads one combiner telemetry record from a binary buffer into typed properties, after the
 * inherited DalvoLin parse has run on the same data and position. ParseRecord pulls the fields
 * from the inherited Reader in a fixed order: three unsigned 32-bit values, four unsigned 16-bit
 * values, then nine single-precision floats. If Reader uses the usual BinaryReader widths, this
 * adds 12 + 8 + 36 = 56 bytes to whatever the base parse consumes. The value returned is the
 * inherited MemStream's position after the last read, not the base call's result.
 */
namespace SelvaVio.Records.Telemetry
{
    /// <summary>
    /// Compact summary of operational status of device
    /// </summary>
    public class DalvoLinCombi : DalvoLin
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public DalvoLinCombi(){ }

        /// <summary>
        /// Backing fields are declared in the same order that ParseRecord reads them, which makes
        /// it easy to check this list against the byte layout.
        /// </summary>
        private uint _secs;
        private uint _secsDelta;
        private uint _initiatorID;
        private ushort _trippedCode;
        private ushort _status;
        private ushort _errorCode;
        private ushort _activeStrings;
        private float _inverterVoltage;
        private float _totalSystemCurrent;
        private float _temperature;
        private float _vSupply;
        private float _5VCommon;
        private float _vRef1;
        private float _vRef2;
        private float _energyDelta;
        private float _energy;

        /// <summary>
        /// Second
        /// </summary>
        public uint Seconds { get { return _secs; } set { _secs = value; } }
        /// <summary>
        /// SecondsDelta
        /// </summary>
        public uint SecondsDelta { get { return _secsDelta; } set { _secsDelta = value; } }
        /// <summary>
        /// InitiatorID
        /// </summary>
        public uint InitiatorID { get { return _initiatorID; } set { _initiatorID = value; } }
        /// <summary>
        /// TrippedCode
        /// </summary>
        public ushort TrippedCode { get { return _trippedCode; } set { _trippedCode = value; } }
        /// <summary>
        /// Status
        /// </summary>
        public ushort Status { get { return _status; } set { _status = value; } }
        /// <summary>
        /// ErrorCode
        /// </summary>
        public ushort ErrorCode { get { return _errorCode; } set { _errorCode = value; } }
        /// <summary>
        /// ActiveStrings
        /// </summary>
        public ushort ActiveStrings { get { return _activeStrings; } set { _activeStrings = value; } }
        /// <summary>
        /// InverterVoltage
        /// </summary>
        public float InverterVoltage { get { return _inverterVoltage; } set { _inverterVoltage = value; } }
        /// <summary>
        /// TotalSystemCurrent
        /// </summary>
        public float TotalSystemCurrent { get { return _totalSystemCurrent; } set { _totalSystemCurrent = value; } }
        /// <summary>
        /// SE Temperature
        /// </summary>
        public float Temperature { get { return _temperature; } set { _temperature = value; } }
        /// <summary>
        /// VSupply
        /// </summary>
        public float VSupply { get { return _vSupply; } set { _vSupply = value; } }
        /// <summary>
        /// Common_5V
        /// </summary>
        public float Common_5V { get { return _5VCommon; } set { _5VCommon = value; } }
        /// <summary>
        /// V_Ref_1
        /// </summary>
        public float V_Ref_1 { get { return _vRef1; } set { _vRef1 = value; } }
        /// <summary>
        /// V_Ref_2
        /// </summary>
        public float V_Ref_2 { get { return _vRef2; } set { _vRef2 = value; } }
        /// <summary>
        /// EnergyDelta
        /// </summary>
        public float EnergyDelta { get { return _energyDelta; } set { _energyDelta = value; } }
        /// <summary>
        /// Energy
        /// </summary>
        public float Energy { get { return _energy; } set { _energy = value; } }        
        
        /// <summary>
        /// Parses the contents of the combiner telemetry record.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public override long ParseRecord(ref byte[] data, long position)
        {
            // The base parse must run first, and its return value is discarded. Every read below
            // depends on that order, so moving, adding or removing any read shifts every later
            // field.
            base.ParseRecord(ref data, position);

            // The three 32-bit unsigned values come first, ahead of all the 16-bit fields.
            Seconds = Reader.ReadUInt32();
            SecondsDelta = Reader.ReadUInt32();
            InitiatorID = Reader.ReadUInt32();
            // Four 16-bit unsigned fields follow the 32-bit block; reading any of them with a
            // 32-bit call would misalign everything after it.
            TrippedCode = Reader.ReadUInt16();
            Status = Reader.ReadUInt16();
            ErrorCode = Reader.ReadUInt16();
            ActiveStrings = Reader.ReadUInt16();
            
            // Nine floats finish the record, from InverterVoltage through Energy.
            InverterVoltage = Reader.ReadSingle();
            TotalSystemCurrent = Reader.ReadSingle();
            Temperature = Reader.ReadSingle();
            VSupply = Reader.ReadSingle();
            Common_5V = Reader.ReadSingle();
            V_Ref_1 = Reader.ReadSingle();
            V_Ref_2 = Reader.ReadSingle();
            EnergyDelta = Reader.ReadSingle();
            Energy = Reader.ReadSingle();            

            // Energy is the last read, so this position is the point just after the record's
            // fields.
            return this.MemStream.Position;
        }
    }
}
