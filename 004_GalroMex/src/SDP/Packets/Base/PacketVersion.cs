using System;


#region Version A
namespace GalroMex.SDP.Packets.Base
{
    /// <summary>
    /// A is 0 and B is 1; reordering these members changes the stored values.
    /// </summary>
    public enum PacketVersion { A, B };
}
#endregion
