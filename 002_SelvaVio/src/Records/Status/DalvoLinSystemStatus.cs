namespace SelvaVio.Records.Status
{
    /// <summary>
    /// inverter status taken from isEInvProc3Phdata.h
    /// </summary>
    public class DalvoLinSystemStatus
    {
        private DalvoLinHeader _header;

        private float _vin; // Input voltage
        private float _vout; // output voltage
        private float _power; // computed power
        private float _freq; // computed frequency
        private float _temp; // internal temperature
        private uint _timer; // used by the tick timer on last status data

        private EInvProcessState _invState; // state
        private ushort _onOffSwitch; // ON/OFF switch state (manually changed?)

        private EVenusEventCodes _lastErr; // informational only !!

        private EInvProtInverterMode _isEmode;      // global inverter mode 
        /// <summary>
        /// With these bits, string 3 relay enabled and its diag set gives 0x4 | 0x100 = 0x104.
        /// </summary>
        private short _relayStat;           // Bit mapped is relay enabled diag result
                                           // bit0 = string 1 relay, bit1 = string 2 relay ... bit 5 = string 6 relay
                                           // bit6 = string 1 relay diag, bit7 = string 2 relay diag ... bit 11 = string 6 relay diag

        public DalvoLinHeader Header
        {
            get { return _header; }
            set { _header = value; }
        }

        public float Vin
        {
            get { return _vin; }
            set { _vin = value; }
        }

        public float Vout
        {
            get { return _vout; }
            set { _vout = value; }
        }

        public float Power
        {
            get { return _power; }
            set { _power = value; }
        }

        public float Freq
        {
            get { return _freq; }
            set { _freq = value; }
        }

        public float Temp
        {
            get { return _temp; }
            set { _temp = value; }
        }
	
	    public uint Timer
	    {
		    get { return _timer; }
		    set { _timer = value; }
	    }
	
	    public EInvProcessState InvState
	    {
		    get { return _invState; }
		    set { _invState = value; }
	    }
	
        public ushort OnOffSwitch
	    {
		    get { return _onOffSwitch; }
		    set { _onOffSwitch = value; }
	    }
	
	    public EVenusEventCodes LastErr
	    {
		    get { return _lastErr; }
		    set { _lastErr = value; }
	    }

        public EInvProtInverterMode ISEMode
        {
            get { return _isEmode; }
            set { _isEmode = value; }
        }

        public short RelayStat
        {
            get { return _relayStat; }
            set { _relayStat = value; }
        }

        public DalvoLinSystemStatus()
        {
            // The header is created here so it is never null on a new record.
            _header = new DalvoLinHeader();
        }

        /// <summary>
        /// A null argument counts as different. Header, timer, last error, mode and relay bits are
        /// left out of the comparison, and floats are compared exactly.
        /// </summary>
        public bool Equals(DalvoLinSystemStatus objToCompare)
        {
            return (objToCompare == null) ? false : ((_vin == objToCompare.Vin) &&
                (_vout == objToCompare.Vout) && 
                (_power == objToCompare.Power) &&
                (_freq == objToCompare.Freq) && 
                (_temp == objToCompare.Temp) &&
                (_invState == objToCompare.InvState) &&
                (_onOffSwitch == objToCompare.OnOffSwitch));
        }
    }
}
