/*
 * Zero-based column positions of a parameter table.
 */
namespace SelvaVio.Devices
{
    public enum ParameterColumns
    {
        COL_PARAM_INDEX = 0,
        COL_PARAM_NAME = 1,
        COL_PARAM_TYPE = 2,
        COL_PARAM_VALUE = 3,
        COL_PARAM_DEFAULT = 4,
        COL_PARAM_MIN_VAL = 5,
        COL_PARAM_MAX_VAL = 6,
        COL_PARAM_ACCESS_LEVEL = 7,
        /// <summary>
        /// Equals the column count, one past the last index.
        /// </summary>
        COUNT = 8
    }
    
}
