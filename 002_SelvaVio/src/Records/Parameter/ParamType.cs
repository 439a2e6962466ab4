namespace SelvaVio.Records.Parameter
{
    /// <summary>
    /// Available types for parameters
    /// </summary>
    public enum ParamType
    {
        UINT32,
        FLOAT,
        INT,
        STRING,
        /// <summary>
        /// COUNT marks the number of parameter types. It is not a type that a parameter can have.
        /// </summary>
        COUNT
    }
}
