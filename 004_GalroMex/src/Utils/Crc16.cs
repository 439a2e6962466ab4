namespace GalroMex.Utils
{
    /// <summary>
    /// CRC-16 with the reflected polynomial 0xA001 (0x8005), the one of CRC-16/ARC and
    /// CRC-16/MODBUS; the seed is the caller's (PLC frames use 0x5A5A, SDP frames 0xFFFF).
    /// </summary>
    public static class Crc16
    {
        private const ushort POLYNOMIAL_REFLECTED = 0xA001;

        /// <summary>
        /// Returns the CRC updated by one byte.
        /// </summary>
        public static ushort CalcByte(ushort crc, byte b)
        {
            crc ^= b;
            for (int bit = 0; bit < 8; bit++)
            {
                crc = ((crc & 1) != 0) ? (ushort)((crc >> 1) ^ POLYNOMIAL_REFLECTED) : (ushort)(crc >> 1);
            }
            return crc;
        }
    }
}
