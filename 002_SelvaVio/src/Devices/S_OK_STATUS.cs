/*
 * Tri-state status; UNKNOWN (-1) stays apart from NOT_OK and OK.
 */
namespace SelvaVio.Devices
{
    public enum S_OK_STATUS
    {
        UNKNOWN = -1,
        NOT_OK = 0,
        OK = 1,
    }
}
