namespace SelvaVio.Data
{
    /// <summary>
    /// The kinds of device whose parameters DBParameterVersion maps.
    /// </summary>
    public enum DeviceType
    {
        VENUS,
        JUPITER,
        MERCURY,
        PORTIA,
        GEMINI
    }
}
