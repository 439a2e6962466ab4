/*
 * Decodes one fixed-layout telemetry record. The base class handles the buffer first, then
 * ParseRecord reads counters, an initiator id, six 16-bit codes and indexes, and eight float
 * measurements from the shared Reader. Values pass through the plain setters unchanged, so each
 * property holds exactly what was read. The constructor assigns no record type itself.
 */
using System;


namespace SelvaVio.Records.Telemetry
{
    public class DalvoLinUnifiedCombiString : DalvoLin
    {
        private uint _secs;
        private uint _secsDelta;
        private uint _initiatorID;
        private ushort _trippedCode;
        private ushort _status;
        private ushort _errorCode;
        private ushort _stringIndex;
        private ushort _geminiStringIndex;
        private ushort _switchesStatus;
        private float _errorMeasurement;
        private float _rcdI;
        private float _stringI;
        private float _stringV;
        private float _hsV;
        private float _lsV;
        private float _energyDelta;
        private float _energy;

        public UInt32 Seconds { get { return _secs; } set { _secs = value; } }

        public UInt32 SecondsDelta { get { return _secsDelta; } set { _secsDelta = value; } }

        public UInt32 InitiatorID { get { return _initiatorID; } set { _initiatorID = value; } }

        public UInt16 TrippedCode { get { return _trippedCode; } set { _trippedCode = value; } }

        public UInt16 Status { get { return _status; } set { _status = value; } }

        public UInt16 ErrorCode { get { return _errorCode; } set { _errorCode = value; } }

        public UInt16 StringIndex { get { return _stringIndex; } set { _stringIndex = value; } }

        public UInt16 StringIndexGemini { get { return _geminiStringIndex; } set { _geminiStringIndex = value; } }

        public UInt16 SwitchesStatus { get { return _switchesStatus; } set { _switchesStatus = value; } }

        public float ErrorMeasurement { get { return _errorMeasurement; } set { _errorMeasurement = value; } }

        public float RCD_I { get { return _rcdI; } set { _rcdI = value; } }

        public float String_I { get { return _stringI; } set { _stringI = value; } }

        public float String_V { get { return _stringV; } set { _stringV = value; } }

        public float HS_V { get { return _hsV; } set { _hsV = value; } }

        public float LS_V { get { return _lsV; } set { _lsV = value; } }

        public float EnergyDelta { get { return _energyDelta; } set { _energyDelta = value; } }

        public float Energy { get { return _energy; } set { _energy = value; } }

        public DalvoLinUnifiedCombiString() : base()
        {
        }
        
        /// <summary>
        /// Returns MemStream's absolute position after the final read; the value returned by the
        /// base call is not used.
        /// </summary>
        public override Int64 ParseRecord(ref byte[] data, Int64 position)
        {
            base.ParseRecord(ref data, position);


            // Field order is the wire layout: three UInt32, six UInt16 and eight floats, so 12 +
            // 12 + 32 = 56 bytes at natural sizes, and a stream at 10 before this line ends at 66.
            // Inserting or reordering a read shifts every later field. Writing through properties
            // rather than fields changes nothing, since each setter only stores.
            this.Seconds = Reader.ReadUInt32();
            this.SecondsDelta = Reader.ReadUInt32();
            this.InitiatorID = Reader.ReadUInt32();
            this.TrippedCode = Reader.ReadUInt16();
            this.Status = Reader.ReadUInt16();
            this.ErrorCode = Reader.ReadUInt16();
            this.StringIndex = Reader.ReadUInt16();
            this.StringIndexGemini = Reader.ReadUInt16();
            this.SwitchesStatus = Reader.ReadUInt16();
            this.ErrorMeasurement = Reader.ReadSingle();
            this.RCD_I = Reader.ReadSingle();
            this.String_I = Reader.ReadSingle();
            this.String_V = Reader.ReadSingle();
            this.HS_V = Reader.ReadSingle();
            this.LS_V = Reader.ReadSingle();
            this.EnergyDelta = Reader.ReadSingle();
            this.Energy = Reader.ReadSingle();

            return (MemStream.Position);
        }        
    }
}
