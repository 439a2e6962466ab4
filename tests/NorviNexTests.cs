/*
 * Checks the login rules of `LoginItem`: monitoring access needs nothing, while issued technician
 * and certificate passwords and admin logins are refused in the cases tested. `LogsIn` builds the
 * request with the current time and asks a new monitoring-level item, so no state carries over
 * between attempts.
 */
using System;
using NorviNex;
using Xunit;

namespace Tests
{
    public class NorviNexTests
    {
        /// <summary>
        /// Passwords are issued for this past date, so by the time `LogsIn` stamps its requests
        /// with the current time they are already out of date.
        /// </summary>
        private static readonly DateTime PastDate = new DateTime(2000, 1, 1);

        /// <summary>
        /// Asks a new LoginItem for the level with these credentials and password.
        /// </summary>
        private static bool LogsIn(AccessLevels level, string userName, string deviceID, string password)
        {
            LoginData data = new LoginData { Credentials = new LoginCredentials(userName, deviceID, DateTime.Now),
                Password = password, LevelRequested = level };
            return new LoginItem(AccessLevels.MONITORING).QuerryCredentials(data).Successful;
        }

        [Fact]
        public void MonitoringLoginAlwaysSucceeds()
        {
            // Empty login data is enough for monitoring.
            LoginData result = new LoginItem(AccessLevels.MONITORING).QuerryCredentials(new LoginData());
            Assert.True(result.Successful);
            Assert.Equal(AccessLevels.MONITORING, result.LevelAttained);
        }

        [Fact]
        public void IssuedPasswordsAreRefusedForAnotherDeviceOrUserAndAfterTheirDate()
        {
            LoginItem login = new LoginItem(AccessLevels.MONITORING);
            string technician = login.GetPasswordTechnician(new LoginCredentials(null, "DEV1", PastDate));
            string certificate = login.GetPasswordCertificate(new LoginCredentials("alice", "DEV1", PastDate));
            // Passwords are groups of six uppercase letters or digits joined by dashes, with a
            // shorter last group allowed.
            Assert.Matches("^[A-Z0-9]{6}(-[A-Z0-9]{6})*(-[A-Z0-9]{1,6})?$", technician);
            Assert.Matches("^[A-Z0-9]{6}(-[A-Z0-9]{6})*(-[A-Z0-9]{1,6})?$", certificate);

            // Even the matching device and password are refused, because the password's date has
            // passed; the other lines also change the device, the user or the password.
            Assert.False(LogsIn(AccessLevels.TECHNICIAN, null, "DEV1", technician));
            Assert.False(LogsIn(AccessLevels.TECHNICIAN, null, "DEV2", technician));
            Assert.False(LogsIn(AccessLevels.TECHNICIAN, null, "DEV1", "NOT-A-PASSWORD"));
            Assert.False(LogsIn(AccessLevels.CERTIFICATE, "alice", "DEV1", certificate));
            Assert.False(LogsIn(AccessLevels.CERTIFICATE, "bob", "DEV1", certificate));
            Assert.False(LogsIn(AccessLevels.CERTIFICATE, "alice", "DEV2", certificate));
            Assert.False(LogsIn(AccessLevels.CERTIFICATE, "alice", "DEV1", "#garbage#"));
        }

        [Fact]
        public void AdminLoginIsRefusedWithoutADirectoryServer()
        {
            // The caller's data already says ADMIN; only the checks may grant it.
            LoginData data = new LoginData(new LoginCredentials("admin", "DEV1", DateTime.Now), "secret", AccessLevels.ADMIN);
            // Sets the requested level again, so the check itself decides the level.
            data.LevelRequested = AccessLevels.ADMIN;
            LoginItem login = new LoginItem(AccessLevels.MONITORING);
            Assert.False(login.QuerryCredentials(data).Successful);

            // Admin stays refused with offline validation turned on.
            login.ShouldValidateAdminOffline = true;
            Assert.False(login.QuerryCredentials(data).Successful);
        }
    }
}
