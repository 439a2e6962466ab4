/*
 * Groups a header, a status, an accumulated status and two ISE status records, each created empty
 * when the group is constructed.
 */
using SelvaVio.Records.Status;


namespace SelvaVio.Records.Status
{
    public class DalvoLinAllStatus
    {
        public DalvoLinHeader Header = new DalvoLinHeader();
        public DalvoLinStatus SeStat = new DalvoLinStatus();
        public DalvoLinAccumulatedStatus SeAccStatus = new DalvoLinAccumulatedStatus();
        public DalvoLinStatusISE1 IseStat1 = new DalvoLinStatusISE1();
        public DalvoLinStatusISE2 IseStat2 = new DalvoLinStatusISE2();
    }
}
