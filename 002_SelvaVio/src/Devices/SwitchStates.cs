/*
 * Connected or disconnected switch states, each with a don't-know variant.
 */
namespace SelvaVio.Devices
{
    public enum SwitchStates
    {
        DISCONNECTED,
        DISCONNECTED_DONT_KNOW,
        CONNECTED,
        CONNECTED_DONT_KNOW,
    }
}
