/*
 * Decides whether a login reaches the access level it asks for. MONITORING always succeeds;
 * TECHNICIAN and CERTIFICATE decode an offline password back into '#'-separated fields and check
 * device ID, user name and a date limit; ADMIN binds to the directory over LDAP and can fall back
 * to a Windows logon plus a domain SID check. GetPasswordTechnician and GetPasswordCertificate
 * build passwords with the steps ParsePassword reverses: characters to bytes, XOR with a key
 * folded from the device ID, 8-bit groups regrouped into 5-bit symbols from KEYS. Any change to
 * one direction must be mirrored in the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.DirectoryServices;
using System.Security.Principal;
using System.Runtime.InteropServices;

namespace NorviNex
{
    public class LoginItem
    {
        #region API ffunctions

        /// <summary>
        /// Logon type 3, the network logon, passed to LogonUser by the offline admin check.
        /// </summary>
        private const int LOGON32_LOGON_NETWORK = 3;

        /// <summary>
        /// Win32 LogonUser: returns true when the account, domain and password are accepted, and
        /// writes the token handle to phToken.
        /// </summary>
        [DllImport("ADVAPI32.DLL")]
        public static extern bool LogonUser(string lpszUsername, 
            string lpszDomain, string lpszPassword, int dwLogonType, 
            int dwLogonProvider, out int phToken);

        #endregion API functions

        /// <summary>
        /// Separates the fields of the plain string before encoding and is split on after decoding,
        /// so a '#' inside a user name or device ID shifts the fields that are read back.
        /// </summary>
        private const string PASSWORD_DLM = "#";
        /// <summary>
        /// Written after every PASSWORD_BATCH_SIZE symbols of a generated password and stripped
        /// again by GetPasswordArray before decoding.
        /// </summary>
        private const string PASSWORD_SPACER = "-";
        private const int PASSWORD_BATCH_SIZE = 6;
        /// <summary>
        /// Password alphabet indexed by 5-bit values, so only the first 32 symbols, up to 'V',
        /// carry data; the trailing padding count is one of 'A' to 'E'.
        /// </summary>
        private const string KEYS = "ABCDEFGHIJKLM0123456789NOPQRSTUVWXYZ";

        /// <summary>
        /// Domain prefixed to the user name for the LDAP bind and passed to LogonUser.
        /// </summary>
        private const string DOMAIN = "exampledomain";
        private const string LOCAL = "local";
        /// <summary>
        /// Directory root that IsUserValidOnline binds to with the user's own credentials.
        /// </summary>
        private const string LDAP_FULL = "LDAP://DC=exampledomain,DC=example";
        private const string LDAP_PATH = "LDAP://DC=exampledomain,DC=example";
        /// <summary>
        /// Expected account domain SID, written as uppercase hex of its binary form with two digits
        /// per byte, for comparison in IsUserValidOffline.
        /// </summary>
        private const string GROUP_SID = "010400000000000515000000268E37D8499D3A1470726BB8";


        #region class members

        /// <summary>
        /// Level set by the constructor; MONITORING unless another is given.
        /// </summary>
        private AccessLevels _accessLevel = AccessLevels.MONITORING;

        /// <summary>
        /// When true, a failed LDAP check for ADMIN falls back to a Windows logon on this machine;
        /// false by default.
        /// </summary>
        private bool _shouldValidateAdminOffline = false;

        #endregion class members

        #region Public members
        public AccessLevels AccessLevel
        {
            get { return _accessLevel; }
            set { _accessLevel = value; }
        }
        public bool ShouldValidateAdminOffline
        {
            get { return _shouldValidateAdminOffline; }
            set { _shouldValidateAdminOffline = value; }
        }

        #endregion

        public LoginItem(AccessLevels startingLevel)
        {
            _accessLevel = startingLevel;
        }

        /// <summary>
        /// Routes to the check for the requested level, each of which builds its own result. A
        /// LevelRequested of COUNT, or any value outside the enum, matches no case and returns the
        /// object built on entry, with Successful and LevelAttained not set here.
        /// </summary>
        public LoginData QuerryCredentials(LoginData loginData)
        {
            LoginData retVal = new LoginData(loginData);

            if (loginData == null)
                return retVal;

            switch (loginData.LevelRequested)
            {
                case AccessLevels.MONITORING:
                    retVal = QuerryCredentialsMonitoring(loginData);
                    break;

                case AccessLevels.TECHNICIAN:
                    retVal = QuerryCredentialsTechnician(loginData);
                    break;

                case AccessLevels.CERTIFICATE:
                    retVal = QuerryCredentialsCertification(loginData);
                    break;

                case AccessLevels.ADMIN:
                    retVal = QuerryCredentialsAdmin(loginData);
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// No password is needed here: the result is successful at MONITORING whatever the input.
        /// </summary>
        private LoginData QuerryCredentialsMonitoring(LoginData loginData)
        {
            LoginData retVal = new LoginData(loginData);

            retVal.LevelAttained = AccessLevels.MONITORING;
            retVal.Successful = true;

            return retVal;
        }
        /// <summary>
        /// Expects the password to decode to "DeviceID#ddMMyyyy". Succeeds only when the decoded
        /// device ID matches the supplied one, or none was supplied, and the current time is before
        /// the decoded date.
        /// </summary>
        private LoginData QuerryCredentialsTechnician(LoginData loginData)
        {
            LoginData retVal = new LoginData(loginData);
            bool validDevice, validTime;
            byte key;
            LoginCredentials credentials;

            if (loginData == null)
                return retVal;

            validDevice = false;
            validTime = false;

            // The key must equal the one the password was built with, the XOR of the same device
            // ID; an empty supplied DeviceID gives key 0.
            key = GetKeyAlgorithm(loginData.Credentials.DeviceID);
            credentials = GetCredentialsTechnician(loginData.Password, key);
            // Any decoding or parsing failure yields null here, so the result keeps neither
            // Successful nor LevelAttained from this method.
            if (credentials == null)
                return retVal;

            // An empty supplied DeviceID skips the comparison; otherwise the match is ordinal and
            // case-sensitive.
            validDevice = !string.IsNullOrEmpty(loginData.Credentials.DeviceID) ? (credentials.DeviceID.Equals(loginData.Credentials.DeviceID)) : true;
            // The decoded time is midnight of the encoded day, so the password stops working once
            // that day begins; local time is compared.
            validTime = DateTime.Now < credentials.Time;

            retVal.Successful = !validDevice ? false : validTime;
            if (retVal.Successful)
                retVal.LevelAttained = AccessLevels.TECHNICIAN;

            return retVal;
        }
        /// <summary>
        /// Same as the technician check, but the decoded string is "UserName#DeviceID#ddMMyyyy",
        /// and the supplied user name must be non-empty and match exactly.
        /// </summary>
        private LoginData QuerryCredentialsCertification(LoginData loginData)
        {
            LoginData retVal = new LoginData(loginData);
            bool validUser, validDevice, validTime;
            byte key;
            LoginCredentials credentials;

            if (loginData == null)
                return retVal;

            validUser = false;
            validDevice = false;
            validTime = false;

            key = GetKeyAlgorithm(loginData.Credentials.DeviceID);
            credentials = GetCredentialsCertificate(loginData.Password, key);
            if (credentials == null)
                return retVal;

            // Unlike the device ID, an empty supplied user name fails rather than skipping the
            // check.
            validUser = !string.IsNullOrEmpty(loginData.Credentials.UserName) && loginData.Credentials.UserName.Equals(credentials.UserName);
            validDevice = !string.IsNullOrEmpty(loginData.Credentials.DeviceID) ? (credentials.DeviceID.Equals(loginData.Credentials.DeviceID)) : true;
            validTime = DateTime.Now < credentials.Time;

            retVal.Successful = (!validDevice || !validUser) ? false : validTime;
            if (retVal.Successful)
                retVal.LevelAttained = AccessLevels.CERTIFICATE;

            return retVal;
        }
        /// <summary>
        /// Tries the directory first; the offline Windows logon runs only when that fails and
        /// ShouldValidateAdminOffline is true. Success means either path accepted the user name and
        /// password.
        /// </summary>
        private LoginData QuerryCredentialsAdmin(LoginData loginData)
        {
            LoginData retVal = new LoginData(loginData);
            bool viaOnline, viaOffline = false;

            if (loginData == null)
                return retVal;

            //online
            viaOnline = IsUserValidOnline(loginData.Credentials.UserName, loginData.Password, DOMAIN);
            if (viaOnline)
                retVal.LevelAttained = AccessLevels.ADMIN;
            else if (ShouldValidateAdminOffline)
            {
                //offline
                viaOffline = IsUserValidOffline(loginData.Credentials.UserName, loginData.Password, DOMAIN);
                if (viaOffline)
                    retVal.LevelAttained = AccessLevels.ADMIN;
            }

            retVal.Successful = viaOnline || viaOffline;

            return retVal;
        }

        /// <summary>
        /// Key is the XOR of every character code in the device ID, so character order does not
        /// matter; null or empty gives 0. Example: "AB" gives 0x41 ^ 0x42 = 0x03. A character above
        /// 255 makes Convert.ToByte throw OverflowException, which is not caught here.
        /// </summary>
        private byte GetKeyAlgorithm(string deviceID)
        {
            byte retVal = 0;
            int len, i;
            char c;
            byte cByte;

            if (string.IsNullOrEmpty(deviceID))
                return retVal;

            len = deviceID.Length;
            for (i = 0; i < len; i++)
            {
                c = deviceID[i];
                cByte = Convert.ToByte(c);

                retVal ^= cByte;
            }

            return retVal;
        }

        /// <summary>
        /// Splits the decoded string on '#': field 0 is the device ID, field 1 the date, and any
        /// further fields are ignored. A null password, too few fields, a bad date or any other
        /// exception returns null.
        /// </summary>
        private LoginCredentials GetCredentialsTechnician(string password, byte key)
        {
            LoginCredentials retVal = null;
            string strParsedAndOrdered;
            string[] arrTemp;
            
            try
            {
                strParsedAndOrdered = ParsePassword(password, key);
                arrTemp = strParsedAndOrdered.Split(new string[] { LoginItem.PASSWORD_DLM }, StringSplitOptions.None);
                retVal = new LoginCredentials(null, arrTemp[0], GetTimeFromString(arrTemp[1]));
            }
            catch (Exception)
            {

            }

            return retVal;
        }
        /// <summary>
        /// As GetCredentialsTechnician, but with three fields: user name, device ID, date.
        /// </summary>
        private LoginCredentials GetCredentialsCertificate(string password, byte key)
        {
            LoginCredentials retVal = null;
            string strParsedAndOrdered;
            string[] arrTemp;

            try
            {
                strParsedAndOrdered = ParsePassword(password, key);
                arrTemp = strParsedAndOrdered.Split(new string[] { LoginItem.PASSWORD_DLM }, StringSplitOptions.None);
                retVal = new LoginCredentials(arrTemp[0], arrTemp[1], GetTimeFromString(arrTemp[2]));
            }
            catch (Exception)
            {

            }

            return retVal;
        }

        /// <summary>
        /// Builds "DeviceID#ddMMyyyy" and encodes it with the device ID's key; UserName is ignored.
        /// Null credentials or any exception give null; a null DeviceID gives key 0 and an empty
        /// first field.
        /// </summary>
        public string GetPasswordTechnician(LoginCredentials credentials)
        {
            string retVal = null;
            byte key;
            string strForPass;

            try
            {
                key = GetKeyAlgorithm(credentials.DeviceID);
                strForPass = credentials.DeviceID + LoginItem.PASSWORD_DLM + GetStringFromTime(credentials.Time);

                retVal = BuildPassword(strForPass, key);
            }
            catch (Exception)
            {

            }

            return retVal;
        }
        /// <summary>
        /// As GetPasswordTechnician, but the plain string is "UserName#DeviceID#ddMMyyyy", still
        /// keyed by the device ID alone.
        /// </summary>
        public string GetPasswordCertificate(LoginCredentials credentials)
        {
            string retVal = null;
            byte key;
            string strForPass;

            try
            {
                key = GetKeyAlgorithm(credentials.DeviceID);
                strForPass = credentials.UserName +
                    LoginItem.PASSWORD_DLM +
                    credentials.DeviceID +
                    LoginItem.PASSWORD_DLM +
                    GetStringFromTime(credentials.Time);

                retVal = BuildPassword(strForPass, key);
            }
            catch (Exception)
            {

            }

            return retVal;
        }
        /// <summary>
        /// Encodes: bytes from characters, XOR with the key, 8 bits per byte, 5-bit values plus a
        /// padding count, then symbols with spacers. Example: an 11-character string is 88 bits,
        /// giving 17 full groups, one 3-bit group padded to 5 and a count of 2, so 19 symbols
        /// written in blocks of 6, 6, 6 and 1.
        /// </summary>
        private string BuildPassword(string strForPass, byte key)
        {
            byte[] arrForPass;
            string strBitsForPass, strPass;
            int[] arrDominos;

            if (string.IsNullOrEmpty(strForPass))
                return null;

            // A character above 255 makes Convert.ToByte throw; the public callers catch it and
            // return null.
            arrForPass = GetRawByteArray(strForPass);
            ShiftArray(ref arrForPass, key);

            strBitsForPass = GetRawBitString(arrForPass);
            arrDominos = GetPositionListFromBitString(strBitsForPass);

            strPass = GetPasswordString(arrDominos);
            return strPass;
        }

        /// <summary>
        /// Reverse of BuildPassword: symbols to values, values to bits with the padding removed,
        /// bits to bytes, XOR again with the same key, which undoes the first XOR, then bytes to
        /// characters. A null or empty password returns null.
        /// </summary>
        private string ParsePassword(string password, byte key)
        {
            int[] arrDominos;
            string strTemp;
            byte[] arrForPass;

            if (string.IsNullOrEmpty(password))
                return null;

            arrDominos = GetPasswordArray(password);
            strTemp = GetBitStringFromPositionList(arrDominos);

            arrForPass = GetRawBitByteArray(strTemp);
            ShiftArray(ref arrForPass, key);

            strTemp = GetRawString(arrForPass);
            return strTemp;
        }

        /// <summary>
        /// One byte per character, holding its code; null or empty returns null.
        /// </summary>
        private byte[] GetRawByteArray(string strRaw)
        {
            int len, i;
            char c;
            byte b;
            List<byte> lstRetVal;

            if (string.IsNullOrEmpty(strRaw))
                return null;

            len = strRaw.Length;
            lstRetVal = new List<byte>(0);

            for (i = 0; i < len; i++)
            {
                c = strRaw[i];
                b = Convert.ToByte(c);

                lstRetVal.Add(b);
            }

            return lstRetVal.ToArray();
        }
        /// <summary>
        /// Reverse of GetRawByteArray: each byte becomes the character with that code; null or
        /// empty returns null.
        /// </summary>
        private string GetRawString(byte[] arrRaw)
        {
            int len, i;
            StringBuilder sb;
            byte b;
            char c;

            if (arrRaw == null || arrRaw.Length <= 0)
                return null;

            len = arrRaw.Length;
            sb = new StringBuilder(0);

            for (i = 0; i < len; i++)
            {
                b = arrRaw[i];
                c = Convert.ToChar(b);
                sb.Append(c.ToString());
            }

            return sb.ToString();
        }
        /// <summary>
        /// XORs every byte with the key in place; running it twice with the same key restores the
        /// input, which is why encoding and decoding share it. Key 0 leaves the bytes unchanged.
        /// </summary>
        private void ShiftArray(ref byte[] arr, byte key)
        {
            int len;
            int i;

            if (arr == null || arr.Length <= 0)
                return;

            len = arr.Length;

            for (i = 0; i < len; i++)
            {
                arr[i] = (byte)(arr[i] ^ key);
            }
        }
        /// <summary>
        /// Convert.ToString(b, 2) drops leading zeros, so each byte is left-padded to exactly 8
        /// bits: 5 becomes 00000101. This fixed width lets GetRawBitByteArray cut the string back
        /// into bytes.
        /// </summary>
        private string GetRawBitString(byte[] arrShift)
        {
            int len, i;
            StringBuilder sb;
            byte b;
            string strRaw;

            if (arrShift == null || arrShift.Length <= 0)
                return null;

            len = arrShift.Length;
            sb = new StringBuilder(0);

            for (i = 0; i < len; i++)
            {
                b = arrShift[i];
                strRaw = Convert.ToString(b, 2);
                strRaw = FillZeroes(strRaw, 8);

                sb.Append(strRaw);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Cuts the bit string into 8-bit chunks; each chunk is converted when the next one starts,
        /// and the last one after the loop. A final chunk shorter than 8 bits is converted as it
        /// stands, and a character other than 0 or 1 makes Convert.ToByte throw.
        /// </summary>
        private byte[] GetRawBitByteArray(string bitString)
        {
            int len, i;
            StringBuilder sb;
            List<byte> lstArr;
            string strByte;
            byte bTemp;

            if (string.IsNullOrEmpty(bitString))
                return null;

            len = bitString.Length;
            sb = null;
            lstArr = new List<byte>(0);

            for (i = 0; i < len; i++)
            {
                if (i % 8 == 0)
                {
                    if (sb != null)
                    {
                        strByte = sb.ToString();
                        bTemp = Convert.ToByte(strByte, 2);
                        lstArr.Add(bTemp);
                    }

                    sb = new StringBuilder(0);
                }

                sb.Append(bitString[i].ToString());
            }

            if (sb != null && sb.Length > 0)
            {
                strByte = sb.ToString();
                bTemp = Convert.ToByte(strByte, 2);
                lstArr.Add(bTemp);
            }

            return lstArr.ToArray();
        }

        /// <summary>
        /// Cuts the bits into 5-bit values, 0 to 31, the same way. The last group is left-padded to
        /// 5 bits and the number of zeros added, 0 to 4, is appended as an extra value, even when
        /// no padding was needed. Example: 10110011 gives 10110 (22), then 011 padded to 00011 (3),
        /// then 2.
        /// </summary>
        private int[] GetPositionListFromBitString(string bitString)
        {
            int len, i, iNum, iCount;
            StringBuilder sb;
            List<int> lstPos;
            string strPos;

            if (string.IsNullOrEmpty(bitString))
                return null;

            len = bitString.Length;
            sb = null;
            lstPos = new List<int>(0);

            for (i = 0; i < len; i++)
            {
                if (i % 5 == 0)
                {
                    if (sb != null)
                    {
                        strPos = sb.ToString();
                        iNum = Convert.ToInt32(strPos, 2);
                        lstPos.Add(iNum);
                    }

                    sb = new StringBuilder(0);
                }

                sb.Append(bitString[i].ToString());
            }

            if (sb != null && sb.Length > 0)
            {
                strPos = sb.ToString();
                iCount = 5 - strPos.Length;
                strPos = FillZeroes(strPos, 5);
                iNum = Convert.ToInt32(strPos, 2);
                lstPos.Add(iNum);
                lstPos.Add(iCount);
            }

            return lstPos.ToArray();
        }

        /// <summary>
        /// Reverse of GetPositionListFromBitString: the last element is the padding count and is
        /// not converted itself; each other value becomes 5 bits, and the final one loses that many
        /// leading zeros. Example: [22, 3, 2] gives 10110 and 011, that is 10110011. A one-element
        /// array yields an empty string.
        /// </summary>
        private string GetBitStringFromPositionList(int[] intArr)
        {
            int len, i;
            StringBuilder sb;
            int iNum, iCount;
            string strNum;

            if (intArr == null || intArr.Length <= 0)
                return null;

            len = intArr.Length - 1;
            sb = new StringBuilder(0);

            for (i = 0; i < len; i++)
            {
                iNum = intArr[i];
                strNum = Convert.ToString(iNum, 2);
                strNum = FillZeroes(strNum, 5);

                if (i == (len - 1))
                {
                    iCount = intArr[intArr.Length - 1];
                    strNum = strNum.Substring(iCount);
                }

                sb.Append(strNum);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Maps each value to its KEYS symbol and writes '-' after every sixth symbol unless it is
        /// the last, so 12 values give two blocks of six with one spacer and 13 give blocks of 6, 6
        /// and 1.
        /// </summary>
        private string GetPasswordString(int[] arr)
        {
            int len, i;
            StringBuilder sb;
            int iNum;
            string strChar;

            if (arr == null || arr.Length <= 0)
                return null;

            len = arr.Length;
            sb = new StringBuilder(0);

            for (i = 0; i < len; i++)
            {
                iNum = arr[i];
                strChar = KEYS[iNum].ToString();

                sb.Append(strChar);

                if(((i+1) % (int)LoginItem.PASSWORD_BATCH_SIZE) == 0 && i < (len - 1))
                {
                    sb.Append(LoginItem.PASSWORD_SPACER);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Splits on '-' and maps each remaining symbol to its position in KEYS; block lengths are
        /// not checked. A symbol not in KEYS, lowercase letters included, becomes -1.
        /// </summary>
        private int[] GetPasswordArray(string str)
        {
            List<int> arrRetVal;
            List<char> lstChars;
            string[] arrTemp;
            int iSections, i, iLen, j;
            string strTemp;
            char c;
            int iTemp;

            if (string.IsNullOrEmpty(str))
                return null;

            arrRetVal = new List<int>(0);
            lstChars = KEYS.ToCharArray().ToList();
            arrTemp = str.Split(new string[] { LoginItem.PASSWORD_SPACER }, StringSplitOptions.None);
            iSections = arrTemp.Length;

            for (i = 0; i < iSections; i++)
            {
                strTemp = arrTemp[i];
                iLen = strTemp.Length;
                for (j = 0; j < iLen; j++)
                {
                    c = strTemp[j];
                    iTemp = lstChars.IndexOf(c);
                    arrRetVal.Add(iTemp);
                }
            }

            return arrRetVal.ToArray();
        }

        /// <summary>
        /// Eight digits: two-digit day, two-digit month, four-digit year, with the time of day
        /// dropped; day 7 of month 3 starts with 0703.
        /// </summary>
        private string GetStringFromTime(DateTime time)
        {
            string retVal = null;

            try
            {
                retVal = string.Format(
                    "{0:00}{1:00}{2:0000}",
                    time.Day,
                    time.Month,
                    time.Year);
            }
            catch (Exception)
            {

            }

            return retVal;
        }
        /// <summary>
        /// Reads the layout written by GetStringFromTime into a midnight DateTime. Null or empty
        /// gives the first day of year 1, earlier than any current time, so the login fails; short
        /// input, non-numeric parts or an impossible date throw, and the callers catch that.
        /// </summary>
        private DateTime GetTimeFromString(string timeStr)
        {
            string strTemp;
            DateTime retVal;
            if (string.IsNullOrEmpty(timeStr))
                return new DateTime(1, 1, 1);

            strTemp = timeStr.Substring(0, 2);
            int day = int.Parse(strTemp);

            strTemp = timeStr.Substring(2, 2);
            int month = int.Parse(strTemp);

            strTemp = timeStr.Substring(4, 4);
            int year = int.Parse(strTemp);

            retVal = new DateTime(year, month, day);

            return retVal;
        }

        /// <summary>
        /// Left-pads with '0' up to maxNum characters; null, empty or already long enough strings
        /// come back unchanged. Example: ("101", 5) gives "00101".
        /// </summary>
        private string FillZeroes(string str, int maxNum)
        {
            string retVal = str;
            int zCount;
            StringBuilder sb;

            if (string.IsNullOrEmpty(str) || str.Length >= maxNum)
                return retVal;

            zCount = maxNum - str.Length;
            sb = new StringBuilder(0);
            sb.Append(str);
            sb.Insert(0, "0", zCount);

            return sb.ToString();
        }

        /// <summary>
        /// LogonUser must accept the credentials, then the account's domain SID, as uppercase hex
        /// with two digits per byte, must equal GROUP_SID exactly.
        /// </summary>
        private bool IsUserValidOffline(string username, string password, string domainName)
        {
            bool retVal = false;
            int token;

            retVal = LogonUser(
                username,
                domainName,
                password,
                LOGON32_LOGON_NETWORK,
                0,
                out token);

            if (!retVal)
                return retVal;

            bool validGroup = false;
            // Wraps the int token as a handle so the logged-on account's identity can be read.
            WindowsIdentity wi = new WindowsIdentity(new IntPtr(token));
            SecurityIdentifier currentDomainSID = wi.User.AccountDomainSid;

            byte[] binaryForm = new byte[currentDomainSID.BinaryLength];
            currentDomainSID.GetBinaryForm(binaryForm, 0);

            string sid = "";
            foreach (byte b in binaryForm)
                sid += b.ToString("X2");

            if (sid.Equals(LoginItem.GROUP_SID))
            {
                validGroup = true;
            }

            retVal &= validGroup;

            return retVal;
        }
        private bool IsUserValidOnline(string username, string password, string domain)
        {
            string domainAndUsername;
            DirectoryEntry entry;
            DirectorySearcher searcher;
            SearchResult result;

            domainAndUsername = domain + @"\" + username;
            entry = new DirectoryEntry(LoginItem.LDAP_FULL, domainAndUsername, password);

            try
            {
                searcher = new DirectorySearcher(entry);
                // The user name is escaped so its characters cannot change the filter's structure.
                searcher.Filter = "(SAMAccountName=" + EscapeLdapFilterValue(username) + ")";
                searcher.PropertiesToLoad.Add("cn");

                result = searcher.FindOne();

                if (null == result)
                    return false;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces backslash, '*', '(', ')' and NUL with a backslash and two hex digits; null or
        /// empty is returned as is. Example: a*b becomes a\2ab.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            StringBuilder sb;

            if (string.IsNullOrEmpty(value))
                return value;

            sb = new StringBuilder(value.Length);
            foreach (char ch in value)
            {
                switch (ch)
                {
                    case '\\': sb.Append(@"\5c"); break;
                    case '*': sb.Append(@"\2a"); break;
                    case '(': sb.Append(@"\28"); break;
                    case ')': sb.Append(@"\29"); break;
                    case '\0': sb.Append(@"\00"); break;
                    default: sb.Append(ch); break;
                }
            }

            return sb.ToString();
        }
    }
}
