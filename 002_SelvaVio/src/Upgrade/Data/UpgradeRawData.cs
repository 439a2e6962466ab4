/*
 * XML-serializable upgrade payload. XmlSerializer writes the byte array as base64 text in the data
 * element. The checksum is nullable, and nothing here computes it or checks it against Data.
 */
using System.Xml;
using System.Xml.Serialization;

namespace SelvaVio.Upgrade.Data
{
    public class UpgradeRawData
    {
        private byte[] _data;
        [XmlElement("data")]
        public byte[] Data 
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
            }
        }

        private uint? _dataChecksum;
        [XmlElement("checksum")]
        public uint? DataChecksum
        {
            get
            {
                return _dataChecksum;
            }
            set
            {
                _dataChecksum = value;
            }
        }

        public UpgradeRawData()
        {

        }

    }
}
