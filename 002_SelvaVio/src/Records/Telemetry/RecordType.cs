/*
 * Numeric type codes for telemetry records, with sparse values: 0x00–0x02, 0x10–0x15, then
 * multiples of 0x100.
 */
namespace SelvaVio.Records.Telemetry
{
    public enum RecordType
    {
        PANEL = 0x00,
        STRING = 0x01,
        CLUSTER = 0x02,
        INVERTER_1PHASE = 0x10,
        INVERTER_3PHASE = 0x11,
        COMBI_STRING = 0x12,
        COMBI = 0x13,
        UNIFIED_COMBI_STRING = 0x14,
        UNIFIED_COMBI = 0x15,
        VENUS = 0x200,
        POLESTAR = 0x300,
        SUNTRACER = 0x400,
        JUPITER = 0x800,
        VEGA = 0xA00
    }
}
