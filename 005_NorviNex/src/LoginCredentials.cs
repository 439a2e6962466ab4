/*
 * Holds the three fields packed into generated passwords: a user name, a device ID and a validity
 * limit. The constructor sets all three, and the properties allow later changes; technician
 * credentials leave the user name null.
 */
using System;

namespace NorviNex
{
    public class LoginCredentials
    {
        #region class members
        private string _userName;
        private string _deviceID;
        private DateTime _time;
        #endregion
        #region Public members
        public string UserName { get { return _userName; } set { _userName = value; } }
        public string DeviceID { get { return _deviceID; } set { _deviceID = value; } }
        public DateTime Time { get { return _time; } set { _time = value; } }
        #endregion
        public LoginCredentials(string userName, string deviceID, DateTime time)
        {
            _userName = userName;
            _deviceID = deviceID;
            _time = time;
        }
    }
}
