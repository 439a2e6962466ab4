using SelvaVio.Records.Status;

namespace SelvaVio.Records.Telemetry
{
    /// <summary>
    /// Defines a 1 Phase inverter telemetry details.
    /// (Note that the comments are based upon the full electrical schematics
    /// for the Lunar project.
    /// </summary>
    public class DalvoLinInverter1Phase : DalvoLin
    {
        #region Fields

        private uint _secs;
        private uint _secsDelta;
        private float _temperature;
        private float _accPowerAC;
        private float _accPowerDeltaAC;
        private float _voltageAC;
        private float _currentAC;
        private float _freqAC;
        private float _accPowerDC;
        private float _accPowerDeltaDC;
        private float _voltageDC;
        private float _currentDC;

        #endregion

        #region Properties

        /// <summary>
        /// (Inverter Timer sec)
        /// The function is to display total working time in seconds. 
        /// It will be incremented by 1 when the inverter is in operation.
        /// </summary>
        public uint Seconds {
            get { return _secs; }
            set { _secs = value; }
        }

        /// <summary>
        /// Inverter delta time from previous report.
        /// </summary>
        public uint SecondsDelta
        {
            get { return _secsDelta; }
            set { _secsDelta = value; }
        }

        /// <summary>
        /// Heatsink Temperature,  Temp the temp of the CS5465 and an estimated Tj
        /// </summary>
        public float Temperature
        {
            get { return _temperature; }
            set { _temperature = value; }
        }

        /// <summary>
        /// Accumulated MWh (AC), 
        /// The function is to summarize and display the total power production in MWh 
        /// of the inverter, which will be used for accounting market.
        /// </summary>
        public float AccumulatedPowerAC
        {
            get { return _accPowerAC; }
            set { _accPowerAC = value; }
        }

        /// <summary>
        /// Accumulated delta MWh (AC) from previous report.
        /// </summary>
        public float AccumulatedDeltaPowerAC
        {
            get { return _accPowerDeltaAC; }
            set { _accPowerDeltaAC = value; }
        }

        /// <summary>
        /// Voltage (AC), (RMS)
        /// The function is to calculate AC voltage after AC booster to be supplied for users.
        /// </summary>
        public float VoltageAC
        {
            get { return _voltageAC; }
            set { _voltageAC = value; }
        }
        
        /// <summary>
        /// Current (AC), (RMS)
        /// The function is to calculate AC current of three phase to be supplied for users.
        /// </summary>
        public float CurrentAC
        {
            get { return _currentAC; }
            set { _currentAC = value; }
        }

        /// <summary>
        /// Frequency (AC), (Hz)
        /// The function is to calculate AC power frequency supplied for users.
        /// </summary>
        public float FreqAC
        {
            get { return _freqAC; }
            set { _freqAC = value; }
        }

        /// <summary>
        /// Total MWh DC.
        /// </summary>
        public float AccumulatedPowerDC
        {
            get { return _accPowerDC; }
            set { _accPowerDC = value; }
        }

        /// <summary>
        /// Accumulated delta MWh (DC) from previous report.
        /// </summary>
        public float AccumulatedDeltaPowerDC
        {
            get { return _accPowerDeltaDC; }
            set { _accPowerDeltaDC = value; }
        }

        /// <summary>
        /// The function is to calculate DC voltage from PanelÂ’s or Batteries to be used as AC power.
        /// </summary>
        public float VoltageDC
        {
            get { return _voltageDC; }
            set { _voltageDC = value; }
        }

        /// <summary>
        /// The function is to calculate DC current of from Panels or Batteries.
        /// </summary>
        public float CurrentDC
        {
            get { return _currentDC; }
            set { _currentDC = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Fields keep their default zero values until ParseRecord fills them.
        /// </summary>
        public DalvoLinInverter1Phase()
            : base()
        {
        }

        #endregion

        #region Method

        /// <summary>
        /// Reads the inverter fields that follow the common header, in a fixed wire order: two
        /// uint32 counters, then ten 32-bit floats, 48 bytes in all. Changing the order or size of
        /// any read shifts every value after it. Returns the stream position after the last field
        /// so the caller can continue parsing from there.
        /// </summary>
        public override long ParseRecord(ref byte[] data, long position)
        {
            // The base call reads the common header and leaves Reader positioned after it. Its
            // return value is ignored, and the end position is taken from MemStream instead.
            base.ParseRecord(ref data, position);

            // Fields are written straight to the backing fields, so any logic later added to the
            // setters is bypassed here.
            _secs = Reader.ReadUInt32();
            _secsDelta = Reader.ReadUInt32();
            _temperature = Reader.ReadSingle();
            _accPowerAC = Reader.ReadSingle();
            _accPowerDeltaAC = Reader.ReadSingle();
            _voltageAC = Reader.ReadSingle();
            _currentAC = Reader.ReadSingle();
            _freqAC = Reader.ReadSingle();
            _accPowerDC = Reader.ReadSingle();
            _accPowerDeltaDC = Reader.ReadSingle();
            _voltageDC = Reader.ReadSingle();
            _currentDC = Reader.ReadSingle();

            // Position after the 48 bytes read above.
            return MemStream.Position;
        }

        #endregion
    }
}
