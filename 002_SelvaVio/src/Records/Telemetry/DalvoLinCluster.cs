namespace SelvaVio.Records.Telemetry
{
    /// <summary>
    /// C#-- telemACCStatus in telemetry.h
    /// </summary>
    public class DalvoLinCluster : DalvoLin
    {
        /// <summary>
        /// 4 fraction bits
        /// </summary>
        public const int VI_Q = 4;
        /// <summary>
        /// 4 fraction bits
        /// </summary>
        public const int VO_Q = 4;
        /// <summary>
        /// 3 fraction bits
        /// </summary>
        public const int POWER_Q = 3;
        /// <summary>
        /// 2 fraction bits
        /// </summary>
        public const int TEMP_Q = 2;
        /// <summary>
        /// 8 fraction bits
        /// </summary>
        public const int IIN_Q = 8;

        #region Properties

        /// <summary>
        /// Field order matches the order ParseRecord reads them in.
        /// </summary>
        private uint _receiveId;                /* last published DC power message timestamp */
        private uint _secs;                     /* last published time (in seconds) */
        private float _vIn;
        private float _vOut;
        private float _iIn;
        private float _accPower;                /* Accumulated active DC power */
        private float _accIin;                  /* Accumulated input current */
        private float _temp;
        
        /// <summary>
        /// Last published DC power message timestamp
        /// </summary>
        public uint ReceiverId
        {
            get { return _receiveId; }
            set { _receiveId = value; }
        }

        /// <summary>
        /// Last published time (in seconds)
        /// </summary>
        public uint Seconds
        {
            get { return _secs; }
            set { _secs = value; }
        }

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

        public float Iin
        {
            get { return _iIn; }
            set { _iIn = value; }
        }


        /// <summary>
        /// Accumulated active DC power
        /// </summary>
        public float AccPower
        {
            get { return _accPower; }
            set { _accPower = value; }
        }

        /// <summary>
        /// Accumulated input current
        /// </summary>
        public float AccIIn
        {
            get { return _accIin; }
            set { _accIin = value; }
        }

        public float Temperature
        {
            get { return _temp; }
            set { _temp = value; }
        }
        
        #endregion Properties

        #region Constructor

        public DalvoLinCluster()
        { }

        #endregion Constructor

        /// <summary>
        /// The base parse runs first to set up the reader at the record's start; the fields then
        /// follow as two 32 bit unsigned values and six 32 bit floats, 32 bytes in all.
        /// </summary>
        public override long ParseRecord(ref byte[] data, long position)
        {
            base.ParseRecord(ref data, position);

            // The order of these reads is the wire layout; reordering them shifts every following
            // field.
            ReceiverId = Reader.ReadUInt32();
            Seconds = Reader.ReadUInt32();
            // Values are read as ready floats; the fraction bit constants above are not applied
            // here.
            Vin = Reader.ReadSingle();
            Vout = Reader.ReadSingle();
            Iin = Reader.ReadSingle();
            AccPower = Reader.ReadSingle();
            AccIIn = Reader.ReadSingle();
            Temperature = Reader.ReadSingle();
            
            // Returns where reading stopped so the caller can go on with the next record.
            return MemStream.Position;
        }
    }
}
