/*
 * Plain data record pairing a header with a raw byte payload that starts null.
 */
using SelvaVio.Records.Status;

namespace SelvaVio.Records.PLC
{
    public class EVVOBEXTelemetryGeneral
    {
        public DalvoLinHeader Header = new DalvoLinHeader();
        public byte[] Data;
    }
}
