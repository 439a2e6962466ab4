/*
 * Names the two relay sides, LOW (0) and HIGH (1).
 */
namespace SelvaVio.Devices
{
   public enum RelaySide
    {
        LOW, HIGH,

    }
}
