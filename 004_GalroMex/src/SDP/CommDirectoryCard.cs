using System.Threading;
using GalroMex.SDP.Packets.Base;

namespace GalroMex.SDP
{
    /// <summary>
    /// Pairs the wait handle of one pending command with the response packet that answers it.
    /// </summary>
    public class CommDirectoryCard
    {
        private ManualResetEvent _wakeEvent = null;
        private Packet _response = null;

        public ManualResetEvent WakeEvent
        {
            get { return _wakeEvent; }
            set { _wakeEvent = value; }
        }

        public Packet Response
        {
            get { return _response; }
            set { _response = value; }
        }
    }
}
