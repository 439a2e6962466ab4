namespace SelvaVio.Devices
{
    /// <summary>
    /// The combiner box's parameters by virtual index; DBParameterVersion gives each one's real
    /// index in a firmware version.
    /// </summary>
    public enum GeminiParams
    {
        /// <summary>
        /// The clock keeps index 0 in every firmware and is read without mapping.
        /// </summary>
        CLOCK = 0,
        VERSION_MAJOR = 1,
        VERSION_MINOR = 2,
        VERSION_CHECKSUM = 3,
    }
}
