namespace SelvaVio.Records.Telemetry
{
    /// <summary>
    /// /// Summary of panel telemetry
    /// </summary>
    public class DalvoLinPanel : DalvoLin
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public DalvoLinPanel() { }

        /// <summary>
        /// These Q constants are not used by ParseRecord, which reads values directly as floats.
        /// </summary>
        public const int VI_Q = 4;
        public const int VO_Q = 4;
        public const int POWER_Q = 3;
        public const int TEMP_Q = 2;
        public const int IIN_Q = 8;
        private uint _receiveId;
        private uint _dstId;
        private uint _secs;
        private float _vIn;
        private float _vOut;
        private float _iIn;
        private float _accPower;
        private float _temp;

        /// <summary>
        /// Id of the device receiving the data
        /// </summary>
        public uint ReceiverId { get { return _receiveId; } set { _receiveId = value; } }
        /// <summary>
        /// Id of the device that sent the data
        /// </summary>
        public uint DstId { get { return _dstId; } set { _dstId = value; } }
        /// <summary>
        /// Seconds of the data sent
        /// </summary>
        public uint Seconds { get { return _secs; } set { _secs = value; } }
        /// <summary>
        /// In tension
        /// </summary>
        public float Vin { get { return _vIn; } set { _vIn = value; } }
        /// <summary>
        /// Out tension
        /// </summary>
        public float Vout { get { return _vOut; } set { _vOut = value; } }
        /// <summary>
        /// In current
        /// </summary>
        public float Iin { get { return _iIn; } set { _iIn = value; } }
        /// <summary>
        /// Accumulated power
        /// </summary>
        public float AccPower { get { return _accPower; } set { _accPower = value; } }
        /// <summary>
        /// Temperature
        /// </summary>
        public float Temperature { get { return _temp; } set { _temp = value; } }
                
        
        /// <summary>
        /// Parses the contents of the panel telemetry record.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public override long ParseRecord(ref byte[] data, long position)
        {
            // The base call must run first so the Reader sits at the start of this record's
            // payload.
            base.ParseRecord(ref data, position);
            
            // The payload is three 4-byte unsigned ints followed by five 4-byte floats, 32 bytes
            // in all. Read order is the wire order.
            ReceiverId = Reader.ReadUInt32();
            DstId = Reader.ReadUInt32();
            Seconds = Reader.ReadUInt32();
            Vin = Reader.ReadSingle();
            Vout = Reader.ReadSingle();
            Iin = Reader.ReadSingle();
            AccPower = Reader.ReadSingle();
            Temperature = Reader.ReadSingle();

            // The returned position is where the next record begins.
            return this.MemStream.Position;
        }
    }
}
