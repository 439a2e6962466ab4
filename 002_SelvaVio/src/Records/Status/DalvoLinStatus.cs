namespace SelvaVio.Records.Status
{
    /// <summary>
    /// C#-- telemEnergyStatus in telemetry.h
    /// </summary>
    public class DalvoLinStatus
    {
        #region Properties

        /* all voltages are in user units -> charge disabled */
        private float _vIn;			        /* Vin - current sense resistor removed before */
        /// <summary>
        /// Plain data record of analog readings; values are held as given with no conversion.
        /// </summary>
        private float _vOut;			    /* Vout */
        private float _vAmp;			    /* Vamp */
        private float _vl1n;			    /* VL1N */
        private float _vl2n;			    /* VL2N */
        private float _ioutdc;			    /* Ioutdc */
        private float _fout;			    /* FOUT */
        private float _ircd;			    /* Ircd */
        /// <summary>
        /// Vref1 and Vref2 are the offset adjustment references and are read and written like the
        /// other fields.
        /// </summary>
        private float _vref1;			    /* offset voltage adjustment zero reference */
        private float _vref2;

        #endregion Properties

        #region Constructor

        /// <summary>
        /// All readings start at zero.
        /// </summary>
        public DalvoLinStatus()
        { }

        #endregion Constructor


        #region Properties
        /// <summary>
        /// Uin - resistor divider
        /// </summary>
        public float Vin
        {
            get { return _vIn; }
            set { _vIn = value; }
        }

        public float Vout
        {
            get { return _vOut; }
            set { _vOut = value; }
        }

        public float Vamp
        {
            get { return _vAmp; }
            set { _vAmp = value; }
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
        /// Hardware computed DC output current
        /// </summary>
        public float IoutDc
        {
            get { return _ioutdc; }
            set { _ioutdc = value; }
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
        /// RCD (Residual Current Device) Output Current, 12 bit ADC
        /// </summary>
        public float Ircd
        {
            get { return _ircd; }
            set { _ircd = value; }
        }

        public float Vref1
        {
            get { return _vref1; }
            set { _vref1 = value; }
        }

        public float Vref2
        {
            get { return _vref2; }
            set { _vref2 = value; }
        }

        #endregion Properties
    }
}
