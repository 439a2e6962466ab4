namespace SelvaVio.Records.Status
{
    /// <summary>
        /// C#-- telemEnergyStatus in telemetry.h
        /// </summary>
        public class DalvoLinStatusISE1
        {
            #region Properties

            /// <summary>
            /// Plain data record; nothing here checks units or ranges of the values.
            /// </summary>
            private float _vin;       // VIN - resistor averaged
            private float _vout;       // VOUT
            private float _vl1n;      // VL1N
            private float _vl2n;      // VL2N
            private float _fout;      // FOUT
            private float _iout;       // IOUT
            private float _bridgeTemp; // BridgeT
            private float _ircd;        // Ircd
            private float _ioutdc;      // Ioutdc
            private float _pout;        // PowerOut 
            /// <summary>
            /// Inverter mode stored as the shared mode enum, in the same record as the analog
            /// readings.
            /// </summary>
            private EInvProtInverterMode _invMode;
            /// <summary>
            /// Kept so the record lines up field for field with its source layout; it carries no
            /// reading.
            /// </summary>
            private ushort _reserved;  // off spare

            /// <summary>
            /// Uin - resistor divider
            /// </summary>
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

            /// <summary>
            /// VL1N - out voltage line 1 to neutral
            /// </summary>
            public float VL1N
            {
                get { return _vl1n; }
                set { _vl1n = value; }
            }

            /// <summary>
            /// VL2N - out voltage line 2 to neutral
            /// </summary>
            public float VL2N
            {
                get { return _vl2n; }
                set { _vl2n = value; }
            }

            /// <summary>
            /// FREQOUT - out frequency measured in hardware
            /// </summary>
            public float Fout
            {
                get { return _fout; }
                set { _fout = value; }
            }

            /// <summary>
            /// Iout - RMS output current measured
            /// </summary>
            public float Iout
            {
                get { return _iout; }
                set { _iout = value; }
            }

            /// <summary>
            /// Bridge temperature, 12 bit ADC
            /// </summary>
            public float BridgeTemp
            {
                get { return _bridgeTemp; }
                set { _bridgeTemp = value; }
            }

            /// <summary>
            /// RCD (Residual Current Device) Output Current, 12 bit ADC
            /// </summary>
            public float Ircd
            {
                get { return _ircd; }
                set { _ircd = value; }
            }

            /// <summary>
            /// Hardware computed DC output current
            /// </summary>
            public float IoutDc
            {
                get { return _ioutdc; }
                set { _ioutdc = value; }
            }

            /// <summary>
            /// Hardware computed active power output
            /// </summary>
            public float Pout
            {
                get { return _pout; }
                set { _pout = value; }
            }

            public EInvProtInverterMode InvMode
	        {
		        get { return _invMode; }
		        set { _invMode = value; }
	        }
	
            public ushort Reserved
            {
                get { return _reserved; }
                set { _reserved = value; }
            }

            #endregion Properties

            #region Constructor

            public DalvoLinStatusISE1()
            { }

            #endregion Constructor
        
    }
}
