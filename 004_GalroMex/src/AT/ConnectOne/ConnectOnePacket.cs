using System.Collections.Generic;
using GalroMex.AT.Base;

namespace GalroMex.AT.ConnectOne
{
    /// <summary>
    /// One command of the ConnectOne set with its arguments; the reply ends on the OK line.
    /// </summary>
    public class ConnectOnePacket : ATPacket
    {
        /// <summary>
        /// The text of each command, its arguments put in by String.Format: the command's name
        /// without its underscores and Set/Get, with "=" and the arguments to set and "?" to read;
        /// S363 is the WLAN security. Status report n reads register BDStatusReport n, which the
        /// serial number's set writes.
        /// </summary>
        private static readonly Dictionary<Commands, string> TEXTS = new Dictionary<Commands, string>
        {
            { Commands.BD_GetModemStatusReport, "BDStatusReport{0}?" },
            { Commands.BD_RestoreFactoryDefaults, "BDRestoreFactoryDefaults" },
            { Commands.LL_SetSerialNumber, "BDStatusReport" + (int)StatusReport.BD_ModemSerialNumber + "={0}" },
            { Commands.LL_SetUniqueID, "LLUniqueID={0}" },
            { Commands.LL_GetUniqueID, "LLUniqueID?" },
            { Commands.CM_SetBaud, "CMBaud={0}" },
            { Commands.CM_SetBaud_AutoBaud, "CMBaud=" + (int)BaudRate.BaudRate_NotInUse },
            { Commands.CM_GetBaud, "CMBaud?" },
            { Commands.CM_StartInternetSession, "CMStartInternetSession={0}" },
            { Commands.CM_TriggerInternetSessionInitiation, "CMTriggerInternetSessionInitiation={0}" },
            { Commands.CM_TerminateInternetSession, "CMStopInternetSession" },
            { Commands.CM_Set_HostInterface, "CMHostInterface={0}" },
            { Commands.CM_Get_HostInterface, "CMHostInterface?" },
            { Commands.CM_Set_WirelessLANServiceSetID, "CMWirelessLANServiceSetID={0}" },
            { Commands.CM_Get_WirelessLANServiceSetID, "CMWirelessLANServiceSetID?" },
            { Commands.CM_Set_WirelessLANSecurity, "S363={0},{1}" },
            { Commands.CM_Get_WirelessLANSecurity, "S363?" },
            { Commands.CM_Set_WirelessPassword, "CMWirelessPassword={0},{1}" },
            { Commands.CM_Get_WirelessPassword, "CMWirelessPassword?" },
            { Commands.CM_Set_HostServerEndPoint, "CMHostServerEndPoint={0}:{1}" },
            { Commands.CM_Get_HostServerEndPoint, "CMHostServerEndPoint?" },
            { Commands.CM_Set_SerialNetDeviceSerialInterface, "CMSerialNetDeviceSerialInterface={0}" },
            { Commands.CM_Set_SocketFlushMaxTimeout, "CMSocketFlushMaxTimeout={0}" },
            { Commands.CM_Get_SocketFlushMaxTimeout, "CMSocketFlushMaxTimeout?" }
        };

        private string _body;

        /// <summary>
        /// args may be null; a null argument is sent as empty text.
        /// </summary>
        public ConnectOnePacket(Commands cmd, string[] args)
        {
            _body = string.Format(TEXTS[cmd], args ?? new string[0]);
        }

        public override string Body
        {
            get { return _body; }
        }

        public override string ExpectedEndResponse
        {
            get { return ConnectOneProtocol.RESPONSES[(int)eUfiResponse.UFI_OK]; }
        }
    }
}
