namespace SelvaVio.Records.Status
{
    /// <summary>
    /// C#-- telemCombiStatus in telemetry.h
    /// </summary>
    public class DalvoLinStatusCombi
    {
        #region Members

        /// <summary>
        /// Plain data record; the active string count is held as given.
        /// </summary>
        private ushort _activeStrings; 
        private float _viInv;		    /* sum of all powers = sum of feed-in iins * vin - losses */
        private float _totalCurrent;	/* sum of all currents */           
        private float _temperature;	        /* internal temperature */

        private float _vSupply;		    /* supply voltage */
        private float _vCommon;		    /* DC bias for instrumentation amplifiers */
        private float _vRef1;		    /* offset voltage adjustment zero reference */
        /// <summary>
        /// A zero here means no feed-in, as noted for the ramp reference.
        /// </summary>
        private float _vRef2;		    /* offset voltage adjustment ramp reference if set to 0 -> no feed-in */

        public ushort ActiveStrings
        {
            get { return _activeStrings; }
            set { _activeStrings = value; }
        }

        public float ViInv
        {
            get { return _viInv; }
            set { _viInv = value; }
        }

        public float Total_I
        {
            get { return _totalCurrent; }
            set { _totalCurrent = value; }
        }

        public float Temperature
        {
            get { return _temperature; }
            set { _temperature = value; }
        }

        public float VSupply
        {
            get { return _vSupply; }
            set { _vSupply = value; }
        }

        public float VCommon
        {
            get { return _vCommon; }
            set { _vCommon = value; }
        }

        public float VRef1
        {
            get { return _vRef1; }
            set { _vRef1 = value; }
        }

        public float VRef2
        {
            get { return _vRef2; }
            set { _vRef2 = value; }
        }
        #endregion Members

        #region Constructor

        public DalvoLinStatusCombi()
        { }
 
        #endregion Constructor
    }
}
