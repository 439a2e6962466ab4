/*
 * Decodes a unified combined telemetry record in the same way as the per-string variant: the base
 * DalvoLin parse runs first, then fields are read in sequence. After the base parse the layout is
 * three UInt32 values, four UInt16 values and nine floats, 12 + 8 + 36 = 56 bytes in all. A single
 * ActiveStrings count stands where the string variant has per-string indexes and switch status,
 * and the readings are system-wide voltages, current and temperature.
 */
using System;

using BellaZa.Common;


namespace SelvaVio.Records.Telemetry
{
    public class DalvoLinUnifiedCombi : DalvoLin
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

        private UInt16 _activeStrings = 0;
        public UInt16 ActiveStrings
        {
            get { return _activeStrings; }
            set { _activeStrings = value; }
        }


        private float _inverterVoltage = 0.0f;
        public float InverterVoltage
        {
            get { return _inverterVoltage; }
            set { _inverterVoltage = value; }
        }


        private float _totalSystemCurrent = 0.0f;
        public float TotalSystemCurrent
        {
            get { return _totalSystemCurrent; }
            set { _totalSystemCurrent = value; }
        }


        private float _temperature = 0.0f;
        public float Temperature
        {
            get { return _temperature; }
            set { _temperature = value; }
        }


        private float _vSupply = 0.0f;
        public float VSupply
        {
            get { return _vSupply; }
            set { _vSupply = value; }
        }


        private float _5VCommon = 0.0f;
        public float Common_5V
        {
            get { return _5VCommon; }
            set { _5VCommon = value; }
        }


        private float _vRef1 = 0.0f;
        public float V_Ref_1
        {
            get { return _vRef1; }
            set { _vRef1 = value; }
        }


        private float _vRef2 = 0.0f;
        public float V_Ref_2
        {
            get { return _vRef2; }
            set { _vRef2 = value; }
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
        /// Only calls the base constructor; every field starts at zero.
        /// </summary>
        public DalvoLinUnifiedCombi() : base()
        {

        }

        /// <summary>
        /// Reader and MemStream are inherited from the base, so every read below depends on the
        /// base parse having run first.
        /// </summary>
        public override long ParseRecord(ref byte[] data, long position)
        {
            // make sure that record is initialized
            base.ParseRecord(ref data, position);

            // Each read takes the next bytes in order, so the sequence of these lines must match
            // the record layout exactly.
            Seconds = Reader.ReadUInt32();
            SecondsDelta = Reader.ReadUInt32();
            InitiatorID = Reader.ReadUInt32();
            TrippedCode = Reader.ReadUInt16();
            Status = Reader.ReadUInt16();
            ErrorCode = Reader.ReadUInt16();
            ActiveStrings = Reader.ReadUInt16();

            // The nine floats begin 20 bytes after Seconds: 12 bytes of UInt32 values plus 8 bytes
            // of UInt16 values. Energy is the last value read.
            InverterVoltage = Reader.ReadSingle();
            TotalSystemCurrent = Reader.ReadSingle();
            Temperature = Reader.ReadSingle();
            VSupply = Reader.ReadSingle();
            Common_5V = Reader.ReadSingle();
            V_Ref_1 = Reader.ReadSingle();
            V_Ref_2 = Reader.ReadSingle();
            EnergyDelta = Reader.ReadSingle();
            Energy = Reader.ReadSingle();

            // The returned position is 56 bytes past the point where Seconds was read.
            return MemStream.Position;
        }
    }
}
