namespace SelvaVio.Records.Status
{
    /// <summary>
    /// System event record whose Header is created with the object.
    /// </summary>
    public class DalvoLinSystemError
    {
        public DalvoLinHeader Header = new DalvoLinHeader();
        public uint TimeStamp;
        public EVenusEventCodes Error = EVenusEventCodes.VENUSLOG_NO_ERROR;
    }
}
