/*
 * Holds thirteen public byte fields as plain data, with no methods or checks.
 */
namespace SelvaVio.Records.PLC
{
    public class DalvoLinMercuryPacked
    {
        public byte Id3_Conf, Id2, Id1, Id0;
        public byte Power1, Power0, Vi, Vo, Iin;
        public byte Sec1,Sec0;
        public byte Crc1,Crc0;
    }
}
