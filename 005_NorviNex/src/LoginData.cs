/*
 * Holds the state of one login attempt: the credentials and password given, the access level
 * requested and the level attained, and whether it succeeded; every property is a plain read-write
 * wrapper over its field, and the constructors only seed those fields.
 */
namespace NorviNex
{
    public class LoginData
    {
        LoginCredentials _credentials=null;
        string _password=null;
        /// <summary>
        /// Both access levels start at MONITORING until a constructor or setter changes them.
        /// </summary>
        AccessLevels _levelRequested=AccessLevels.MONITORING;
        AccessLevels _levelAttained=AccessLevels.MONITORING;
        bool _successful=false;

        public LoginCredentials Credentials
        {
            get {return _credentials;}
            set {_credentials=value;}
        }

        public string Password
        {
            get {return _password;}
            set {_password=value;}
        }

        public AccessLevels LevelRequested
        {
            get { return _levelRequested; }
            set { _levelRequested = value; }
        }

        public AccessLevels LevelAttained
        {
            get { return _levelAttained; }
            set { _levelAttained = value; }
        }

        public bool Successful
        {
            get { return _successful; }
            set { _successful = value; }
        }

        public LoginData()
        {
            ;
        }
        /// <summary>
        /// Copies every field except Successful, which stays false; a null source leaves all
        /// defaults in place.
        /// </summary>
        public LoginData(LoginData data)
        {
            if (data != null)
            {
                Credentials = data.Credentials;
                Password = data.Password;
                LevelAttained = data.LevelAttained;
                LevelRequested = data.LevelRequested;
            }
        }
        /// <summary>
        /// The entry level sets only LevelAttained, so LevelRequested stays MONITORING.
        /// </summary>
        public LoginData(LoginCredentials credentials, string password, AccessLevels entryLevel)
        {
            Credentials = credentials;
            Password = password;
            LevelAttained = entryLevel;
        }
    }
}
