using System.IO;

namespace SelvaVio.Records.Telemetry
{
    /// <summary>
    /// Base of the telemetry records. ParseRecord opens the data at the record's position; each
    /// record then reads its own little-endian fields through Reader and returns
    /// MemStream.Position, where the next record starts.
    /// </summary>
    public class DalvoLin
    {
        #region Fields

        private RecordType _type;
        private MemoryStream _memStream;
        private BinaryReader _reader;

        #endregion

        #region Properties

        /// <summary>
        /// Kind of the record
        /// </summary>
        public RecordType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Stream over the data being parsed
        /// </summary>
        protected MemoryStream MemStream
        {
            get { return _memStream; }
        }

        /// <summary>
        /// Reader of the fields, on MemStream
        /// </summary>
        protected BinaryReader Reader
        {
            get { return _reader; }
        }

        #endregion

        #region Constructor

        public DalvoLin()
        {
        }

        #endregion

        /// <summary>
        /// Sets the reader at position in data and returns that position.
        /// </summary>
        public virtual long ParseRecord(ref byte[] data, long position)
        {
            _memStream = new MemoryStream(data, false);
            _memStream.Position = position;
            _reader = new BinaryReader(_memStream);

            return _memStream.Position;
        }
    }
}
