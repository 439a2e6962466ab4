namespace SelvaVio.Records.Status
{
    /// <summary>
    /// Inverter model, as the device reads and writes it (a 16-bit word); the other values are the
    /// device's model codes.
    /// </summary>
    public enum EInvModel
    {
        INV_MODEL_NONE = 0
    }
}
