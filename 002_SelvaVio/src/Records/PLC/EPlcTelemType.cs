/*
 * Three PLC telemetry kinds numbered 0 to 2, with COUNT closing at 3.
 */
namespace SelvaVio.Records.PLC
{
    public enum EPlcTelemType
    {
        TELEM_PANEL,
        TELEM_STRING,
        TELEM_CLUSTER,
        COUNT
    }
}
