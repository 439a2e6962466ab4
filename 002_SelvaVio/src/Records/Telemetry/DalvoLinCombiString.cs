/*
 * Decodes a fixed-layout binary telemetry record. The base DalvoLin parse runs first, and then
 * fields are read in order from the inherited Reader. After the base parse the layout is three
 * UInt32 values, six UInt16 values and eight floats, 12 + 12 + 32 = 56 bytes in all. ParseRecord
 * returns the stream position after the last field, so the caller can continue from there. Every
 * property is also settable, so a record can be built by hand without parsing.
 */
using System;

using BellaZa.Common;


namespace SelvaVio.Records.Telemetry
{
    public class DalvoLinCombiString : DalvoLin
    { 
        private UInt32 _secs = 0;
        public UInt32 Seconds
        {
            get { return _secs; }
            set { _secs = value; }
        }

        private UInt32 _secsDelta = 0;
        public UInt32 SecondsDelta
        {
            get { return _secsDelta; }
            set { _secsDelta = value; }
        }

        private UInt32 _initiatorID = 0;
        public UInt32 InitiatorID
        {
            get { return _initiatorID; }
            set { _initiatorID = value; }
        }

        private UInt16 _trippedCode = 0;
        public UInt16 TrippedCode
        {
            get { return _trippedCode; }
            set { _trippedCode = value; }
        }

        private UInt16 _status = 0;
        public UInt16 Status
        {
            get { return _status; }
            set { _status = value; }
        }

        private UInt16 _errorCode = 0;
        public UInt16 ErrorCode
        {
            get { return _errorCode; }
            set { _errorCode = value; }
        }

        private UInt16 _stringIndex = 0;
        public UInt16 StringIndex
        {
            get { return _stringIndex; }
            set { _stringIndex = value; }
        }

        private UInt16 _geminiStringIndex = 0;
        public UInt16 StringIndexGemini
        {
            get { return _geminiStringIndex; }
            set { _geminiStringIndex = value; }
        }

        private UInt16 _switchesStatus = 0;
        public UInt16 SwitchesStatus
        {
            get { return _switchesStatus; }
            set { _switchesStatus = value; }
        }


        private float _errorMeasurement = 0.0f;
        public float ErrorMeasurement
        {
            get { return _errorMeasurement; }
            set { _errorMeasurement = value; }
        }


        private float _rcdI = 0.0f;
        public float RCD_I
        {
            get { return _rcdI; }
            set { _rcdI = value; }
        }


        private float _stringI = 0.0f;
        public float String_I
        {
            get { return _stringI; }
            set { _stringI = value; }
        }


        private float _stringV = 0.0f;
        public float String_V
        {
            get { return _stringV; }
            set { _stringV = value; }
        }


        private float _hsV = 0.0f;
        public float HS_V
        {
            get { return _hsV; }
            set { _hsV = value; }
        }


        private float _lsV = 0.0f;
        public float LS_V
        {
            get { return _lsV; }
            set { _lsV = value; }
        }


        private float _energyDelta = 0.0f;
        public float EnergyDelta
        {
            get { return _energyDelta; }
            set { _energyDelta = value; }
        }

        private float _energy = 0.0f;
        public float Energy
        {
            get { return _energy; }
            set { _energy = value; }
        }

        /// <summary>
        /// All set-up is left to the base constructor; every field starts at zero.
        /// </summary>
        public DalvoLinCombiString() : base()
        {

        }

        /// <summary>
        /// The reads below use Reader and MemStream from the base, so the base parse has to run
        /// before them.
        /// </summary>
        public override long ParseRecord(ref byte[] data, long position)
        {
            // make sure that record is initialized
            base.ParseRecord(ref data, position);

            // The order of these assignments is the byte layout. Each read takes the next bytes,
            // so moving or dropping one line shifts every field after it.
            Seconds = Reader.ReadUInt32();
            SecondsDelta = Reader.ReadUInt32();
            InitiatorID = Reader.ReadUInt32();
            TrippedCode = Reader.ReadUInt16();
            Status = Reader.ReadUInt16();
            ErrorCode = Reader.ReadUInt16();
            StringIndex = Reader.ReadUInt16();
            StringIndexGemini = Reader.ReadUInt16();
            SwitchesStatus = Reader.ReadUInt16();

            // The floats begin 24 bytes after Seconds: 3 * 4 bytes of UInt32 values plus 6 * 2
            // bytes of UInt16 values.
            ErrorMeasurement = Reader.ReadSingle();
            RCD_I = Reader.ReadSingle();
            String_I = Reader.ReadSingle();
            String_V = Reader.ReadSingle();
            HS_V = Reader.ReadSingle();
            LS_V = Reader.ReadSingle();
            EnergyDelta = Reader.ReadSingle();
            Energy = Reader.ReadSingle();

            // This position is 56 bytes past the point where Seconds was read.
            return MemStream.Position;
        }
    }
}
