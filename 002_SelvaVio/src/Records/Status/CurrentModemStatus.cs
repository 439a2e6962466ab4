/*
 * Six current modem states numbered 0 to 5 in the order listed.
 */
namespace SelvaVio.Records.Status
{
    /// <summary>
    /// Current Modem States
    /// </summary>
    public enum CurrentModemStatus
    {
	    CRNTMDM_INIT,
	    CRNTMDM_WAIT_VIN_DECREASE,
	    CRNTMDM_IDLE,
	    CRNTMDM_SENDING,
	    CRNTMDM_ERROR,
	    CRNTMDM_NOT_IN_PAIRING_STATE,
    }
}
