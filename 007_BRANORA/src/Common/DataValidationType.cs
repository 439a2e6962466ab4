/*
 * Validation kinds; NONE is -1, so IGNORE is 0 and COUNT is 3.
 */
namespace BRANORA.Common
{
    public enum DataValidationType
    {
        NONE = -1, IGNORE, DECIMAL, HEX, COUNT
    }
}
