namespace SelvaVio.Records.Status
{
    /// <summary>
    /// Index of a disconnection-test parameter set in privileged mode, sent as a 16-bit word; the
    /// values are the device's indices.
    /// </summary>
    public enum EProtocolDisconnectTestIndx
    {
    }
}
