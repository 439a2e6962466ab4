namespace SelvaVio.Records.Status
{
    /// <summary>
    /// Privileged mode state, as the device reports it (a 16-bit word); the values are the
    /// device's state numbers.
    /// </summary>
    public enum EPrivilegedStates
    {
    }
}
