using System.IO.Ports;
using GalroMex.SDP.Packets.Base;

namespace GalroMex.SDP
{
    #region Interfaces

    /// <summary>
    /// Implemented by receivers of SDP responses; each response packet is delivered through
    /// CommNotify.
    /// </summary>
    public interface ISECommNotifiable
    {
        /// <summary>
        /// Notification transfer point for SDP Responses
        /// </summary>
        /// <param name="response">Request Response</param>
        void CommNotify(Packet response);
    }
    #endregion
}
