/*
 * Holds the communication board's command opcodes and the reply opcodes that a received packet's
 * opcode is compared against. The commands are plain constants; each reply is derived from its
 * command by adding the response bit, so it follows the command if that value changes. Only twelve
 * commands have such a reply constant; the others have none in this class.
 */
namespace GalroMex.SDP.Packets
{
    /// <summary>
    /// The opcodes of the communication board's own commands and of their replies.
    /// <para>
    /// The commands count up from 0x300, a block that no Protocol* enum uses, and each reply sits
    /// 0x80 above its command, as in the other blocks. CommandSucceded is the general
    /// acknowledgement (ACK).
    /// </para>
    /// </summary>
    public static class PacketCode
    {
        /// <summary>
        /// Has the same numeric value as the general ACK, so a board command's success and any
        /// other general acknowledgement carry one code and cannot be told apart by opcode alone.
        /// </summary>
        public const ushort CommandSucceded = (ushort)ProtocolGeneralResponses.PROT_RESP_ACK;

        /// <summary>
        /// The values run without gaps from 0x300 to 0x31B. A new command that needs a reply must
        /// keep bit 0x80 clear, because the reply is formed by adding that bit, and a set bit would
        /// carry into the next block.
        /// </summary>
        public const ushort CommandPortiaUartZigbeeBridgeStart = 0x300;
        public const ushort CommandPortiaConfToolStart = 0x301;
        public const ushort CommandPortiaFlashFifoReset = 0x302;
        public const ushort CommandPortiaFlashReset = 0x303;
        public const ushort CommandPortiaFlashFifoEraseFast = 0x304;
        public const ushort CommandPortiaTimeAdvance = 0x305;
        public const ushort CommandPortiaRAMTest = 0x306;
        public const ushort CommandPortiaFlashTest = 0x307;
        public const ushort CommandPortiaPingTest = 0x308;
        public const ushort CommandPortiaLcdTest = 0x309;
        public const ushort CommandPortiaTcpTest = 0x30A;
        public const ushort CommandPortiaGetMacAddr = 0x30B;
        public const ushort CommandPortiaGetLANStatus = 0x30C;
        public const ushort CommandPortiaEthernetStatus = 0x30D;
        public const ushort CommandPortiaFlashFifoStatus = 0x30E;
        public const ushort CommandPortiaSlaveDetect = 0x30F;
        public const ushort CommandPortiaSlaveDetectStatus = 0x310;
        public const ushort CommandPortiaSlaveDetectGemini = 0x311;
        public const ushort CommandPortiaSlaveDetectStatusGemini = 0x312;
        public const ushort CommandPortiaGet_P_OK = 0x313;
        public const ushort CommandPortiaGet_S_OK = 0x314;
        public const ushort CommandPortiaGet_EnergyStatus = 0x315;
        public const ushort CommandPortiaGemini_Get_GF_Detected = 0x316;
        public const ushort CommandPortiaGet_ZB_Exists = 0x317;
        /// <summary>
        /// CommandPortiaLock has no reply constant below, while CommandPortiaIsLocked does: 0x319 +
        /// 0x80 = 0x399.
        /// </summary>
        public const ushort CommandPortiaLock = 0x318;
        public const ushort CommandPortiaIsLocked = 0x319;
        public const ushort CommandPortiaSetRTC = 0x31A;
        public const ushort CommandPortiaSetZB = 0x31B;

        /// <summary>
        /// Worked example: CommandPortiaPingTest 0x308 plus the 0x80 response bit gives 0x388, and
        /// the other eleven replies follow the same sum. These are constant expressions, so a sum
        /// past 0xFFFF would fail to compile rather than wrap.
        /// </summary>
        public const ushort GeneralResponePortiaPingTest = CommandPortiaPingTest + (ushort)ProtocolResponseBit.PROT_RESP_BIT;
        public const ushort GeneralResponsePortiaGetMacAddr = CommandPortiaGetMacAddr + (ushort)ProtocolResponseBit.PROT_RESP_BIT;
        public const ushort GeneralResponsePortiaGetLANStatus = CommandPortiaGetLANStatus + (ushort)ProtocolResponseBit.PROT_RESP_BIT;
        public const ushort GeneralResponeCommandPortiaEthernetStatus = CommandPortiaEthernetStatus + (ushort)ProtocolResponseBit.PROT_RESP_BIT;
        public const ushort GeneralResponeCommandPortiaFlashFifoStatus = CommandPortiaFlashFifoStatus + (ushort)ProtocolResponseBit.PROT_RESP_BIT;
        public const ushort GeneralResponeCommandPortiaSlaveDetectStatus = CommandPortiaSlaveDetectStatus + (ushort)ProtocolResponseBit.PROT_RESP_BIT;
        public const ushort GeneralResponeCommandPortiaSlaveDetectStatusGemini = CommandPortiaSlaveDetectStatusGemini + (ushort)ProtocolResponseBit.PROT_RESP_BIT;
        public const ushort GeneralResponeCommandPortiaGet_P_OK = CommandPortiaGet_P_OK + (ushort)ProtocolResponseBit.PROT_RESP_BIT;
        public const ushort GeneralResponeCommandPortiaGet_S_OK = CommandPortiaGet_S_OK + (ushort)ProtocolResponseBit.PROT_RESP_BIT;
        public const ushort GeneralResponeCommandPortiaGet_EnergyStatus = CommandPortiaGet_EnergyStatus + (ushort)ProtocolResponseBit.PROT_RESP_BIT;
        public const ushort GeneralResponeCommandPortiaGemini_Get_GF_Detected = CommandPortiaGemini_Get_GF_Detected + (ushort)ProtocolResponseBit.PROT_RESP_BIT;
        public const ushort GeneralResponeCommandPortiaIsLocked = CommandPortiaIsLocked + (ushort)ProtocolResponseBit.PROT_RESP_BIT;
    }
}
