using System;


#region Version A
namespace GalroMex.SDP.Packets.Base
{
    /// <summary>
    /// A is 0 and B is 1; reordering these members changes the stored values. V1, the version
    /// that devices are sent, is B, the one CommManager parses replies as.
    /// </summary>
    public enum PacketVersion { A, B, V1 = B };
}
#endregion
