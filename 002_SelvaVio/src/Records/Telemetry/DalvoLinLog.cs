namespace SelvaVio.Records.Telemetry
{
    /// <summary>
    /// Compact summary of operational status of device
    /// </summary>
    public class DalvoLinLog : DalvoLin
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public DalvoLinLog(){ }

        private uint _errCode;
        private float _param0;
        private float _param1;
        private float _param2;
        private float _param3;
        private float _param4;

        /// <summary>
        /// ErrorCode
        /// </summary>
        public uint ErrorCode { get { return _errCode; } set { _errCode = value; } }
        /// <summary>
        /// Param0
        /// </summary>
        public float Param0 { get { return _param0; } set { _param0 = value; } }
        /// <summary>
        /// Param1
        /// </summary>
        public float Param1 { get { return _param1; } set { _param1 = value; } }
        /// <summary>
        /// Param2
        /// </summary>
        public float Param2 { get { return _param2; } set { _param2 = value; } }
        /// <summary>
        /// Param3
        /// </summary>
        public float Param3 { get { return _param3; } set { _param3 = value; } }
        /// <summary>
        /// Param4
        /// </summary>
        public float Param4 { get { return _param4; } set { _param4 = value; } }        
        
        /// <summary>
        /// Parses the contents of the log record.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public override long ParseRecord(ref byte[] data, long position)
        {
            // The base call must run first; it positions the shared Reader at the start of this
            // record's payload, and the fields below are read relative to that.
            base.ParseRecord(ref data, position);

            // Field order is the binary layout: a 4-byte error code, then five 4-byte floats, so
            // the payload is 24 bytes. Reordering or changing a read type shifts every later
            // field.
            _errCode = Reader.ReadUInt32();

            _param0 = Reader.ReadSingle();            
            _param1 = Reader.ReadSingle();
            _param2 = Reader.ReadSingle();
            _param3 = Reader.ReadSingle();
            _param4 = Reader.ReadSingle();

            // The returned position is where the next record starts, so a caller walking a buffer
            // depends on every read above having consumed its bytes.
            return this.MemStream.Position;
        }
    }
}
