/*
 * Decodes one fixed-layout three-phase inverter telemetry record into counters and floats exposed
 * by plain properties. The constructor tags the instance with the INVERTER_3PHASE record type.
 * ParseRecord lets the base class handle the buffer first, then pulls fields in a fixed order from
 * the shared Reader and reports where the stream ended up. The properties do no conversion, so
 * each value is whatever the reader returned.
 */
using System;


namespace SelvaVio.Records.Telemetry
{
    /// <summary>
    /// Class to hold a 3 phase inverter record collected from Venus
    /// </summary>
    public class DalvoLinInverter3Phase : DalvoLin
    {
        private UInt32 _secs, _secsDelta;
        private float _temperature;
        private float _accPowerAC, _accPowerDeltaAC;
        private float _voltageAC1, _voltageAC2, _voltageAC3, _currentAC1, _currentAC2, _currentAC3, _freqAC1, _freqAC2, _freqAC3;
        private float _accPowerDC, _accPowerDeltaDC;
        private float _voltageDC, _currentDC;

        public UInt32 Seconds { get { return _secs; } set { _secs = value; } }

        public UInt32 SecondsDelta { get { return _secsDelta; } set { _secsDelta = value; } }

        public float Temperature { get { return _temperature; } set { _temperature = value; } }

        public float AccumulatedPowerAC { get { return _accPowerAC; } set { _accPowerAC = value; } }

        public float AccumulatedDeltaPowerAC { get { return _accPowerDeltaAC; } set { _accPowerDeltaAC = value; } }

        public float VoltageAC1 { get { return _voltageAC1; } set { _voltageAC1 = value; } }

        public float VoltageAC2 { get { return _voltageAC2; } set { _voltageAC2 = value; } }

        public float VoltageAC3 { get { return _voltageAC3; } set { _voltageAC3 = value; } }

        public float CurrentAC1 { get { return _currentAC1; } set { _currentAC1 = value; } }

        public float CurrentAC2 { get { return _currentAC2; } set { _currentAC2 = value; } }

        public float CurrentAC3 { get { return _currentAC3; } set { _currentAC3 = value; } }

        public float FreqAC1 { get { return _freqAC1; } set { _freqAC1 = value; } }

        public float FreqAC2 { get { return _freqAC2; } set { _freqAC2 = value; } }

        public float FreqAC3 { get { return _freqAC3; } set { _freqAC3 = value; } }

        public float AccumulatedPowerDC { get { return _accPowerDC; } set { _accPowerDC = value; } }

        public float AccumulatedDeltaPowerDC { get { return _accPowerDeltaDC; } set { _accPowerDeltaDC = value; } }

        public float VoltageDC { get { return _voltageDC; } set { _voltageDC = value; } }

        public float CurrentDC { get { return _currentDC; } set { _currentDC = value; } }
        
        public DalvoLinInverter3Phase()
            : base()
        {
            Type = RecordType.INVERTER_3PHASE;
        }

        /// <summary>
        /// Returns MemStream's absolute position after the last read, not a byte count. The base
        /// call's own return value is discarded.
        /// </summary>
        public override Int64 ParseRecord(ref byte[] data, Int64 position)
        {
            base.ParseRecord(ref data, position);

            // The read order is the record layout: two UInt32 counters, then sixteen floats
            // (temperature, AC energy pair, three voltages, three currents, three frequencies, DC
            // energy pair, DC voltage and current). With four-byte values that is 8 + 64 = 72
            // bytes, so a stream standing at 20 when this read starts ends at 92. Swapping any two
            // lines silently moves values into the wrong fields.
            _secs = Reader.ReadUInt32();
            _secsDelta = Reader.ReadUInt32();
            _temperature = Reader.ReadSingle();
            _accPowerAC = Reader.ReadSingle();
            _accPowerDeltaAC = Reader.ReadSingle();
            _voltageAC1 = Reader.ReadSingle();
            _voltageAC2 = Reader.ReadSingle();
            _voltageAC3 = Reader.ReadSingle();
            _currentAC1 = Reader.ReadSingle();
            _currentAC2 = Reader.ReadSingle();
            _currentAC3 = Reader.ReadSingle();
            _freqAC1 = Reader.ReadSingle();
            _freqAC2 = Reader.ReadSingle();
            _freqAC3 = Reader.ReadSingle();
            _accPowerDC = Reader.ReadSingle();
            _accPowerDeltaDC = Reader.ReadSingle();
            _voltageDC = Reader.ReadSingle();
            _currentDC = Reader.ReadSingle();
            

            return (MemStream.Position);
        }
    }
}
