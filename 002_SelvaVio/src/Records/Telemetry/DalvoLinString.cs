/*
 * Telemetry record that reads a fixed sequence of values from a byte buffer after the base
 * DalvoLin parsing. ParseRecord lets the base class handle its part first. It then reads receiver
 * and destination ids, a seconds counter and five float measurements through Reader, and stores
 * each one through its property.
 */
using SelvaVio.Records.Status;

namespace SelvaVio.Records.Telemetry
{
    public class DalvoLinString : DalvoLin
    {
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

        public uint ReceiverId
        {
            get { return _receiveId; }
            set { _receiveId = value; }
        }

        public uint DstId
        {
            get { return _dstId; }
            set { _dstId = value; }
        }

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

        public float AccPower
        {
            get { return _accPower; }
            set { _accPower = value; }
        }

        public float Temperature
        {
            get { return _temp; }
            set { _temp = value; }
        }

        public DalvoLinString() : base() { }

        /// <summary>
        /// The reads must stay in this order: three unsigned 32-bit integers, then five
        /// single-precision floats. Swapping or dropping one shifts every later value. The base
        /// call's return value is ignored, and the result is MemStream.Position after these reads.
        /// </summary>
        public override long ParseRecord(ref byte[] data, long position)
        {
            base.ParseRecord(ref data, position);
            
            ReceiverId = Reader.ReadUInt32();
            DstId = Reader.ReadUInt32();
            Seconds = Reader.ReadUInt32();
            Vin = Reader.ReadSingle();
            Vout = Reader.ReadSingle();
            Iin = Reader.ReadSingle();
            AccPower = Reader.ReadSingle();
            Temperature = Reader.ReadSingle();

            return MemStream.Position;
        }

    }
}
