using GalroMex.SDP;

namespace GalroMex.PLC
{
    #region Interface

    /// <summary>
    /// Implemented by devices that are reached over PLC, which have an address and a communication
    /// manager.
    /// </summary>
    public interface ISEPLCCommandable
    {
        /// <summary>
        /// Encapsulate given data in PLC packet
        /// </summary>
        /// <param name="dataToSend">Actual Data</param>
        /// <param name="isTransmitOnly">TRUE if transmit only</param>
        void Command_PLC_Transmit(byte[] dataToSend, bool isTransmitOnly);

        /// <summary>
        /// Gets the assigned address
        /// </summary>
        /// <returns>Address Path</returns>
        uint GetAddress();

        /// <summary>
        /// Returns the Device Communication Manager 
        /// </summary>
        /// <returns>Device's Communication Manager</returns>
        CommManager GetCommManager();
    }
    #endregion
}
