using GalroMex.AT.ConnectOne;
using GalroMex.AT.ConnectOne.Data;
using GalroMex.AT.Base;
using System;
using System.Linq;

namespace SelvaVio.Devices.AT
{
    /// <summary>
    /// Wraps an AT command channel and turns each modem command into a packet, sends it and checks
    /// the reply lines against the protocol's fixed response strings.
    /// </summary>
    public class QuaraFen
    {
        #region members and properties

        GalroMex.AT.ATManager _atManager;

        public GalroMex.AT.ATManager ATManager
        {
            get { return _atManager; }
        }

        #endregion members and properties

        #region constructor and initialization

        /// <summary>
        /// The manager is kept as given; every command call goes through it, so a null manager only
        /// fails when a command is sent.
        /// </summary>
        public QuaraFen(GalroMex.AT.ATManager atManager)
        {
            this._atManager = atManager;
        }

        /// <summary>
        /// Only drops the reference; after this any command call fails on the null manager.
        /// </summary>
        public void Dispose()
        {
            this._atManager = null;
        }

        #endregion constructor and initialization

        #region sub

        /// <summary>
        /// Returns -1 when the reply is empty or does not start with "I/ERROR", otherwise the
        /// number between the first '(' and the first ')'. For "I/ERROR (56)" this gives 56.
        /// </summary>
        private int GetError(string result)
        {
            int error = -1;
            if (!string.IsNullOrEmpty(result) && result.StartsWith("I/ERROR"))
            {
                try
                {
                    int openB = result.IndexOf('(');
                    int closeB = result.IndexOf(')');
                    // A missing bracket or a non-numeric code makes Substring or int.Parse throw,
                    // which is turned into an ATException here.
                    string sub = result.Substring(openB + 1, closeB - openB - 1);
                    error = int.Parse(sub);
                }
                catch (Exception ex)
                {
                    throw new GalroMex.AT.Base.ATException("Could not parse error");
                }
            }
            return error;
        }

        /// <summary>
        /// Sends one packet and returns the reply lines, or null when the manager gives none;
        /// callers check both null and line count.
        /// </summary>
        protected string[] Transcieve(ATPacket command)
        {
            return _atManager.SendReceive(command);
        }

        /// <summary>
        /// Same as above with a timeout in milliseconds; null leaves the choice of timeout to the
        /// manager.
        /// </summary>
        protected string[] Transcieve(ATPacket command, int? timeOutInMiliSec)
        {
            return _atManager.SendReceive(command, timeOutInMiliSec);
        }

        #endregion

        #region base device commands

         /// <param name="report"></param>
         /// <returns>
         ///  NULL - Error
         /// </returns>
        public string Command_BD_GetStatus(StatusReport report)
        {
            // A status query answers with two lines, the value and then OK; anything else leaves
            // the result null.
            string result = null;

            Commands comm = Commands.BD_GetModemStatusReport;
            
            // The report kind goes to the modem as its integer value, not its name.
            ConnectOnePacket pack = new ConnectOnePacket(comm, new string[] { ((int)report).ToString() });

            string[] packResponse = Transcieve(pack);

            if (packResponse != null && packResponse.Length == 2)
            {
                string value = packResponse[0];
                string status = packResponse[1];
                if (status.Equals(ConnectOneProtocol.RESPONSES[(int)eUfiResponse.UFI_OK]))
                    result = value;
            }

            return result;
        }

        /// <summary>
        ///  !!! Writes to FLASH
        /// </summary>
        public bool Command_BD_RestoreFactoryDefault()
        {
            ConnectOnePacket pack = new ConnectOnePacket(Commands.BD_RestoreFactoryDefaults, new string[]{});

            string[] packResponse = Transcieve(pack);

            // A command without a value reply gives a single OK line on success.
            return (packResponse != null && packResponse.Length == 1 && packResponse[0].Equals(ConnectOneProtocol.RESPONSES[(int)eUfiResponse.UFI_OK]));
        }

        #endregion

        #region LLC commands

        //Serial number is 8 hex characters
        //LLSetSerialNum(“11121314”);
        //Note: This command writes to FLASH
        /// <summary>
        /// Note: This command writes to FLASH
        /// </summary>
        /// <param name="snToSetInHex">8 hex digits</param>
        public bool Command_LL_SetSerialNumber(string snToSetInHex)
        {
            // An empty string passes the check as well as exactly 8 characters; the hex content
            // itself is not checked.
            if (snToSetInHex.Length != 0 && snToSetInHex.Length != 8)
                throw new ATException("Value must be an 8 hexadecimal characters");
            Commands comm = Commands.LL_SetSerialNumber;
            ConnectOnePacket pack = new ConnectOnePacket(comm, new string[] { snToSetInHex });
            string[] packResponse = Transcieve(pack);
            bool result = false;
            if(packResponse != null && packResponse.Length == 1)
            {
                string reply = packResponse[0];
                if (reply.Equals(ConnectOneProtocol.RESPONSES[(int)eUfiResponse.UFI_OK]))
                {
                    result = true; 
                }
                else
                {
                    // A non-OK reply is decoded into an error code and handed to the protocol's
                    // error handler before false is returned.
                    ConnectOneProtocol.HandleError(GetError(reply));
                    result = false;
                }
            }
            return result;
        }

        public string Command_LL_GetSerialNumber()
        {
            return Command_BD_GetStatus(StatusReport.BD_ModemSerialNumber);
        }

        //Unique ID is 8 hex characters
        //LLSetUniqueID(“1f1e1d1c”);
        //Note: This command writes to FLASH
        /// <summary>
        /// Note: This command writes to FLASH
        /// </summary>
        /// <param name="uidToSetInHex">8 hex digits</param>
        public bool Command_LL_SetUniqueID(string uidToSetInHex)
        {
            // As with the serial number, an empty value is let through and only the length is
            // checked.
            if (uidToSetInHex.Length != 0 && uidToSetInHex.Length != 8)
                throw new ATException("Value must be an 8 hexadecimal characters");
            Commands comm = Commands.LL_SetUniqueID;
            ConnectOnePacket pack = new ConnectOnePacket(comm, new string[]{uidToSetInHex});
            string[] packResponse = Transcieve(pack);
            bool result = false;
            if (packResponse != null && packResponse.Length == 1)
            {
                string reply = packResponse[0];
                if (reply.Equals(ConnectOneProtocol.RESPONSES[(int)eUfiResponse.UFI_OK]))
                {
                    result = true;
                }
                else
                {
                    ConnectOneProtocol.HandleError(GetError(reply));
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns uid as 8 hexadecimal characters
        /// </summary>
        public String Command_LL_GetUniqueID()
        {
            String result = null;
            Commands comm = Commands.LL_GetUniqueID;
            // The argument list holds one empty string rather than none.
            ConnectOnePacket pack = new ConnectOnePacket(comm, new string[] { "" });
            string[] packResponse = Transcieve(pack);
            if (packResponse != null && packResponse.Length == 2)
            {
                string value = packResponse[0];
                string status = packResponse[1];
                if (status.Equals(ConnectOneProtocol.RESPONSES[(int)eUfiResponse.UFI_OK]))
                    result = value;
            }
            return result;
        }

        #endregion

        #region device info commands

        //<BD_LocalUnitPartNumber>0.63CH-CLU1</BD_LocalUnitPartNumber>
        //<BD_LocalUnitPartNumber>0.63CW-CLU1</BD_LocalUnitPartNumber>
        //Version status record   <ST_Version>V1.1BS1 9.11.2010</ST_Version>
        // result value as:        V1.1BS1 9.11.2010

        public iChipDataPartNumber Command_ST_Get_iChipPartNumber()
        {
            iChipDataPartNumber result = null;
            string str = Command_BD_GetStatus(StatusReport.BD_LocalUnitPartNumber);
            if (!string.IsNullOrEmpty(str))
            {
                result = new iChipDataPartNumber();
                string[] splitStr = str.Split(new char[] { '-' });
                if (splitStr == null || splitStr.Length != 2)
                    return null;
                // The part number must split on '-' into exactly two parts. Characters 2 and 3 of
                // the first part are read as the version, so "0.63CH" gives 63; the second part
                // must match an InterfaceCode name.
                result.Version = int.Parse(splitStr[0].Substring(2, 2));
                result.InterfaceCode = (InterfaceCode)Enum.Parse(typeof(InterfaceCode), splitStr[1].Trim());
            }
            return result;
        }

        public iChipFirmwareData Command_ST_Get_iChipFirmwareData()
        {
            iChipFirmwareData result = null;
            string str = Command_BD_GetStatus(StatusReport.ST_iChipFirmwareData);
            if (!string.IsNullOrEmpty(str))
            {
                result = new iChipFirmwareData();
                // The firmware text must split on single spaces into exactly two parts, the
                // version word and the date, as in "V1.1BS1 9.11.2010".
                string[] splitStr = str.Split(new char[] { ' ' });
                if (splitStr == null || splitStr.Length != 2)
                    return null;
                // Fixed positions in the version word: one character at index 1 for the interface
                // code, the same one at 1 as the major version ("1" of "V1.1BS1"), one at 5 for
                // the type and the rest from 6 as the sub version. A word shorter than 7
                // characters makes Substring throw.
                result.InterfaceCode = (InterfaceCode)Enum.Parse(typeof(InterfaceCode), splitStr[0].Substring(1, 1));
                result.Version = int.Parse(splitStr[0].Substring(1, 1));
                result.VersionType = splitStr[0].Substring(5, 1);
                result.SubVersion = int.Parse(splitStr[0].Substring(6));

                string[] splitDate = splitStr[1].Split(new char[] { '.' });
                // The date is read as day.month.year; if it does not split into three parts the
                // time stays at its default.
                if (splitDate != null && splitDate.Length == 3)
                {
                    result.VersionTime = new DateTime(int.Parse(splitDate[2]), int.Parse(splitDate[1]), int.Parse(splitDate[0]), 0, 0, 0);
                }
            }
            return result;
        }

        #endregion

        #region External Micro Interface

       /// <summary>
       ///     Default operational serial line baud rate (DO NOT use SF_t7200)
       /// </summary>
        public bool Command_CM_SetBaudRate(BaudRate br)
        {
            ConnectOnePacket pack = null;
            switch (br)
            {
                // The not-in-use value asks the modem for auto baud instead of a fixed rate.
                case BaudRate.BaudRate_NotInUse:
                    pack = new ConnectOnePacket(Commands.CM_SetBaud_AutoBaud, null);
                    break;
                default:
                    string brateStr = br.ToString();
                    // Other rates are sent only when the enum name has exactly one '_'; the enum's
                    // integer value is what goes to the modem, and the parsed number after '_' is
                    // not used.
                    string[] splitStr = brateStr.Split(new char[] { '_' });

                    if (splitStr != null && splitStr.Length == 2)
                    {
                        int val = int.Parse(splitStr[1]);
                        pack = new ConnectOnePacket(Commands.CM_SetBaud, new string[] { ((int)br).ToString() });
                    }
                    break;
            }

            // If no packet was built the packet passed on is null.
            string[] packResponse = Transcieve(pack);

            return (packResponse != null && packResponse.Length == 1 && packResponse[0].Equals(ConnectOneProtocol.RESPONSES[(int)eUfiResponse.UFI_OK]));
        }

        public BaudRate Command_CM_GetBaudRate()
        {
            // Stays at the not-in-use value when the reply is missing or not OK.
            BaudRate brResult = BaudRate.BaudRate_NotInUse;
            ConnectOnePacket pack = new ConnectOnePacket(Commands.CM_GetBaud, null);
            string[] packResponse = Transcieve(pack);

            if (packResponse != null && packResponse.Length == 2 && packResponse[1].Equals(ConnectOneProtocol.RESPONSES[(int)eUfiResponse.UFI_OK]))
            {
                brResult = (BaudRate)int.Parse(packResponse[0]);
            }
            return brResult;
        }
        #endregion

        #region Cellular Mode (GPRS) setup commands

        //Command Name:  CM_StartInternetSession
        //AT Command set:  CMStartInternetSession1
        //Arguments:   0=normal mode, returns immediately.  The channel gateway automatically sends data from the GSA server when the status changes to 1 (connected).
        //                            It is up to your application to know when data has been received from the server because the channel gateway simply passes it over 
        //                            the serial line as your app would expect.
        //                            1=blocking mode, the channel gateway does not respond until a session is established or until the GPRS connect fails.
        //  Examples:  CMStartInternetSession=0<cr>, response = “OK”.  
        //             CMStartInternetSession=1<cr>, response = “GPRS Active” or “GPRS Rejected- Insufficient Resources”, this is a blocking function.
        public bool Command_CM_StartInternetSession(InternetSessionConnectMode mode)
        {
            bool result = false;
            Commands comm = Commands.CM_StartInternetSession;
            ConnectOnePacket pack = new ConnectOnePacket(comm, new string[] { ((int)mode).ToString() });
            string[] packResponse = Transcieve(pack);
            if (packResponse != null && packResponse.Length == 1)
            {
                result = packResponse[0].Equals(ConnectOneProtocol.RESPONSES[(int)eUfiResponse.UFI_OK]);
            }
            return result;
        }

        //
        // Command Name:  CM_TriggerISPResolution
        // AT Command set:  CMTriggerInternetSessionInitiation1
        // Arguments:  n - 0=send GSA message only, return immediately 1=send GSA message, wait for response with timeout of 10 seconds
        //           2=send trigger_data, the contents in the TD serial buffer to ISP server
        // Example:
        //  CMTriggerInternetSessionInitiation=0<cr>, response = “OK”.
        //  CMTriggerInternetSessionInitiation=1<cr>, response = “UY1D2AR00003123456ABC” - (SMS message text from the ISP server)
        public bool Command_CM_TriggerInternetSessionInitiation(InternetSessionTriggerMode mode)
        {
            bool result = false;
            Commands comm = Commands.CM_TriggerInternetSessionInitiation;
            ConnectOnePacket pack = new ConnectOnePacket(comm, new string[] { ((int)mode).ToString() });
            string[] packResponse = Transcieve(pack);
            if (packResponse != null && packResponse.Length == 1)
            {
                result = packResponse[0].Equals(ConnectOneProtocol.RESPONSES[(int)eUfiResponse.UFI_OK]);
            }
            return result;
        }

        //
        // Command Name:  CM_TerminateInternetSession
        //AT Command set:  CMStopInternetSession
        //This command closes the GPRS session, returns OK.
        //
        public string Command_CM_TerminateInternetSession()
        {
            string result = null;
            Commands comm = Commands.CM_TerminateInternetSession;
            ConnectOnePacket pack = new ConnectOnePacket(comm, null);
            string[] packResponse = Transcieve(pack);
            // Returns the second reply line as sent by the modem without comparing it to OK.
            if (packResponse != null && packResponse.Length == 2)
            {
                result = packResponse[1];
            }
            return result;
        }

        #endregion

        #region Host Interface Management Commands

        public bool Command_CM_Set_HostInterface(HostInterfaces hif)
        {
            Commands comm = Commands.CM_Set_HostInterface;
            ConnectOnePacket pack = new ConnectOnePacket(comm, new string[] { ((int)hif).ToString() });
            string[] packResponse = Transcieve(pack);
            return (packResponse != null && packResponse.Length == 1 && packResponse[0].Equals(ConnectOneProtocol.RESPONSES[(int)eUfiResponse.UFI_OK]));
        }

        public HostInterfaces Command_CM_Get_HostInterface()
        {
            // -1 marks a missing or failed reply, as it need not match any defined host interface.
            HostInterfaces result = (HostInterfaces)(-1);
            ConnectOnePacket pack = new ConnectOnePacket(Commands.CM_Get_HostInterface, null);
            string[] packResponse = Transcieve(pack);
            if (packResponse != null && packResponse.Length == 2 && packResponse[1].Equals(ConnectOneProtocol.RESPONSES[(int)eUfiResponse.UFI_OK]))
            {
                result = (HostInterfaces)(int.Parse(packResponse[0]));
            }
            return result;
        }

        #endregion

        #region Wireless LAN Mode Commands

        public bool Command_CM_Set_WirelessLANServiceSetID(string ssid)
        {
            Commands comm = Commands.CM_Set_WirelessLANServiceSetID;
            ConnectOnePacket pack = new ConnectOnePacket(comm, new string[] { ssid });
            string[] packResponse = Transcieve(pack);
            return (packResponse != null && packResponse.Length == 1 && packResponse[0].Equals(ConnectOneProtocol.RESPONSES[(int)eUfiResponse.UFI_OK]));
        }

        public string Command_CM_Get_WirelessLANServiceSetID()
        {
            string result = null;
            ConnectOnePacket pack = new ConnectOnePacket(Commands.CM_Get_WirelessLANServiceSetID, null);
            string[] packResponse = Transcieve(pack);
            if (packResponse != null && packResponse.Length == 2 && packResponse[1].Equals(ConnectOneProtocol.RESPONSES[(int)eUfiResponse.UFI_OK]))
            {
                result = packResponse[0];
            }
            return result;
        }

        public bool Command_CM_Set_WirelessLANSecurity(WirelessLANSecurityType secType)
        {
            Commands comm = Commands.CM_Set_WirelessLANSecurity;
            // The leading "0" is sent as a fixed first argument before the security type.
            ConnectOnePacket pack = new ConnectOnePacket(comm, new string[] { "0", ((int)secType).ToString() });
            string[] packResponse = Transcieve(pack);
            return (packResponse != null && packResponse.Length == 1 && packResponse[0].Equals(ConnectOneProtocol.RESPONSES[(int)eUfiResponse.UFI_OK]));
        }

        public string Command_CM_Get_WirelessLANSecurity()
        {
            string result = null;
            ConnectOnePacket pack = new ConnectOnePacket(Commands.CM_Get_WirelessLANSecurity, null);
            string[] packResponse = Transcieve(pack);
            if (packResponse != null && packResponse.Length == 2 && packResponse[1].Equals(ConnectOneProtocol.RESPONSES[(int)eUfiResponse.UFI_OK]))
            {
                result = packResponse[0];
            }
            return result;
        }

        //Change the password for wireless lan<--->wireless lan or wireless lan<--->local serial only
        //Password must be 64 hexadecimal representation in ASCII characters. For example, the preceding password is 0xc001c001c001c001c001c001c0010000000000000000000000000000000000, which will be  
        // "c001c001c001c001c001c001c001000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000".
        public bool Command_CM_Set_WirelessPassword(WirelessLANPasswordPlaceholder passPlace, string password)
        {
            Commands comm = Commands.CM_Set_WirelessPassword;
            ConnectOnePacket pack = new ConnectOnePacket(comm, new string[] { ((int)passPlace).ToString(), password });
            // Setting the password waits up to 60000 ms, far longer than the default other
            // commands use.
            string[] packResponse = Transcieve(pack,60000); //1min wait
            return (packResponse != null && packResponse.Length == 1 && packResponse[0].Equals(ConnectOneProtocol.RESPONSES[(int)eUfiResponse.UFI_OK]));
        }

        public string Command_CM_Get_WirelessPassword()
        {
            string result = null;
            ConnectOnePacket pack = new ConnectOnePacket(Commands.CM_Get_WirelessPassword, null);
            string[] packResponse = Transcieve(pack);
            if (packResponse != null && packResponse.Length == 2 && packResponse[1].Equals(ConnectOneProtocol.RESPONSES[(int)eUfiResponse.UFI_OK]))
            {
                result = packResponse[0];
            }
            return result;
        }
        #endregion

        #region Serial Net Device Commands

        //aaaaaaII:PPPPP - IP address and port number of the host system

        public bool Command_CM_Set_HostServerEndPoint(iChipHostServerEndPoint endPoint)
        {
            // A null endpoint is rejected before anything is sent.
            if (endPoint == null)
                throw new NullReferenceException("Endpoint is NULL!");
            Commands comm = Commands.CM_Set_HostServerEndPoint;
            ConnectOnePacket pack = new ConnectOnePacket(comm, new string[] { endPoint.Address, endPoint.Port.ToString() });
            string[] packResponse = Transcieve(pack);
            return (packResponse != null && packResponse.Length == 1 && packResponse[0].Equals(ConnectOneProtocol.RESPONSES[(int)eUfiResponse.UFI_OK]));
        }

        public iChipHostServerEndPoint Command_CM_Get_HostServerEndPoint()
        {
            iChipHostServerEndPoint result = null;
            ConnectOnePacket pack = new ConnectOnePacket(Commands.CM_Get_HostServerEndPoint, null);
            string[] packResponse = Transcieve(pack);
            if (packResponse != null && packResponse.Length == 2 && packResponse[1].Equals(ConnectOneProtocol.RESPONSES[(int)eUfiResponse.UFI_OK]))
            {
                result = new iChipHostServerEndPoint();
                // The reply is split on ':' into address and port; a reply without ':' makes the
                // index throw, and a non-numeric port makes int.Parse throw.
                string[] splitStr = packResponse[0].Split(new char[] { ':' });
                result.Address = splitStr[0];
                result.Port = int.Parse(splitStr[1]);
            }
            return result;
        }

        #endregion

        #region Serial Net Device Commands

        public bool Command_CM_Set_SerialNetDeviceSerialInterface(SN_BaudRate br)
        {
            // The value -1 is sent as a null argument, leaving the modem's setting unchanged or
            // default as the packet decides.
            string strBrate = ((int)br != -1) ? ((int)br).ToString() : null;
            Commands comm = Commands.CM_Set_SerialNetDeviceSerialInterface;
            ConnectOnePacket pack = new ConnectOnePacket(comm, new string[] {strBrate});
            string[] packResponse = Transcieve(pack);
            return (packResponse != null && packResponse.Length == 1 && packResponse[0].Equals(ConnectOneProtocol.RESPONSES[(int)eUfiResponse.UFI_OK]));
        }

        /// <summary>
        /// This overload sends nothing and always returns false.
        /// </summary>
        public bool Command_CM_Set_SerialNetDeviceSerialInterface(SN_BaudRate br, SN_DataBits db, SN_Parity pr, SN_StopBits sb, SN_Flow fc)
        {
            return false;
        }


        //mm1-16 defines the number of bytes in the Net Device serial data buffers to precede an early socket flush to the IP server. 
        //This command supports both cellular and LAN/WLAN mode operations, but it is especially relevant when using the bufferless TCP socket on the SC20. 
        //Due to the higher network overhea d of the bufferless socket, this preceding flush command should be set to a low value to make the most 
        //efficient use of the limited bandwidth of the SC20 in cellular mode. See Installation Primer Document #AN036 for complete discussion of the serial
        //buffering and socket behavior of the device server modes.
        public bool Command_CM_Set_SocketFlushMaxTimeout(int timeout)
        {
            Commands comm = Commands.CM_Set_SocketFlushMaxTimeout;
            // The value is sent as given with no range check.
            ConnectOnePacket pack = new ConnectOnePacket(comm, new string[] { timeout.ToString() });
            string[] packResponse = Transcieve(pack);
            return (packResponse != null && packResponse.Length == 1 && packResponse[0].Equals(ConnectOneProtocol.RESPONSES[(int)eUfiResponse.UFI_OK]));
        }

        public string Command_CM_Get_SocketFlushMaxTimeout()
        {
            string result = null;
            ConnectOnePacket pack = new ConnectOnePacket(Commands.CM_Get_SocketFlushMaxTimeout, null);
            string[] packResponse = Transcieve(pack);
            if (packResponse != null && packResponse.Length == 2 && packResponse[1].Equals(ConnectOneProtocol.RESPONSES[(int)eUfiResponse.UFI_OK]))
            {
                result = packResponse[0];
            }
            return result;
        }

        #endregion
        
    }
}
