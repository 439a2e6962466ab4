namespace SelvaVio.Records.Status
{
    /// <summary>
    /// /// Accumulated status
    /// </summary>
    public class DalvoLinAccumulatedStatus
    {
        /// <summary>
        /// Seconds
        /// </summary>
        public uint Seconds;
        /// <summary>
        /// Energy in WH
        /// </summary>
        public float AccWattHour;
    }
}
