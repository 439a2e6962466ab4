namespace SelvaVio.Records.Status
{
    /// <summary>
    /// Header of a telemetry package: 16-bit code, 16-bit data size and 32-bit id.
    /// </summary>
    public class DalvoLinHeader
    {
        private ETelemCodes _code;
        private ushort _dataSize;
        private uint _id;

        public ETelemCodes Code
        {
            get { return _code; }
            set { _code = value; }
        }

        public ushort DataSize
        {
            get { return _dataSize; }
            set { _dataSize = value; }
        }

        public uint Id
        {
            get { return _id; }
            set { _id = value; }
        }
    }
}
