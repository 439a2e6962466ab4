/*
 * Plain data record holding a header, a timestamp, an event count and an event code that starts as
 * VENUSLOG_NO_ERROR.
 */
using SelvaVio.Records.Status;

namespace SelvaVio.Records.Extra
{
    public class DalvoLinPrivlidgedEvent
    {
        public DalvoLinHeader Header = new DalvoLinHeader();
        public uint TimeStamp;
        public ushort NumOfEvents;
        public EVenusEventCodes Event = EVenusEventCodes.VENUSLOG_NO_ERROR;
    }
}
