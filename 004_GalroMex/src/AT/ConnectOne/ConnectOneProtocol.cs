using GalroMex.AT.Base;

namespace GalroMex.AT.ConnectOne
{
    /// <summary>
    /// The fixed reply lines of the ConnectOne command set and its error handling.
    /// </summary>
    public static class ConnectOneProtocol
    {
        /// <summary>
        /// The reply lines, indexed by eUfiResponse; the OK line "I/OK" goes with the modem's error
        /// line "I/ERROR (n)".
        /// </summary>
        public static string[] RESPONSES = new string[] { "I/OK" };

        /// <summary>
        /// Reports the modem's error code (from "I/ERROR (n)") as an ATException; -1, a reply that
        /// is no error line, is left to the caller.
        /// </summary>
        public static void HandleError(int code)
        {
            if (code != -1)
                throw new ATException("The modem answered error " + code);
        }
    }
}
