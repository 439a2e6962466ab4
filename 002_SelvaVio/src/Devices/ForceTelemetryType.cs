namespace SelvaVio.Devices
{
    /// <summary>
    /// The kind of telemetry the combiner box is asked to send at once; its code goes to the
    /// device as a ushort.
    /// </summary>
    public enum ForceTelemetryType
    {
    }
}
