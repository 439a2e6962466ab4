namespace SelvaVio.Devices
{
    /// <summary>
    /// The result of an RCD or relays test: the code the combiner box replies with. NOT_PERFORMED
    /// is -1, apart from every code the device can send, and means no result came back.
    /// </summary>
    public enum GeminiTestResult
    {
        NOT_PERFORMED = -1,
    }
}
