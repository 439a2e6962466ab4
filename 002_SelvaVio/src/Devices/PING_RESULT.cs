/*
 * Ping outcomes, with zero for success and negative codes for failures.
 */
namespace SelvaVio.Devices
{
    public enum PING_RESULT
    {        
        PR_CONNECTION_FAILED = -3,
        PR_UNKNOWN_ERROR = -2,
        PR_NO_REPLY = -1,
        PR_OK = 0,
    }
}
