/*
 * Stores four network addresses as raw 32-bit integers and also offers each one as text through
 * Utils.ConvertToIPString. The integer properties are plain read-write values. The text properties
 * have no setter and are computed from the integer field on every read, so they always follow the
 * latest value set.
 */
using System;

using BellaZa.Common;

namespace SelvaVio.Records.Status
{
    public class DalvoLinLANStatus
    {
        #region Fields

        /// <summary>
        /// All four addresses start at 0 until a caller sets them.
        /// </summary>
        private UInt32 _statusIP = 0;
        private UInt32 _statusSubnetMask = 0;
        private UInt32 _statusDefaultGateway = 0;
        private UInt32 _statusDNSIP = 0;

        #endregion

        #region Properties

        public UInt32 IP
        {
            get { return _statusIP; }
            set { _statusIP = value; }
        }

        public string IPStr
        {
            get { return Utils.ConvertToIPString(_statusIP); }
        }
        
        public UInt32 SubnetMask
        {
            get { return _statusSubnetMask; }
            set { _statusSubnetMask = value; }
        }
        
        public string SubnetMaskStr
        {
            get { return Utils.ConvertToIPString(_statusSubnetMask); }
        }
            
        public UInt32 DefaultGateway
        {
            get { return _statusDefaultGateway; }
            set { _statusDefaultGateway = value; }
        }
        
        public string DefaultGatewayStr
        {
            get { return Utils.ConvertToIPString(_statusDefaultGateway); }
        }
            
        public UInt32 DNSIP
        {
            get { return _statusDNSIP; }
            set { _statusDNSIP = value; }
        }

        public string DNSIPStr
        {
            get { return Utils.ConvertToIPString(_statusDNSIP); }
        }

        #endregion
    }
}
