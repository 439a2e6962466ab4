/*
 * An empty class with only a no-argument constructor and no state.
 */
namespace SelvaVio.Devices
{
    public class Params
    {
        public Params()
        {
        }
    }
}
