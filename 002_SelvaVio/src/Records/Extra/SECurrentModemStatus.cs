using SelvaVio.Records.Status;

namespace SelvaVio.Records.Extra
{
    /// <summary>
    /// Status of the current modem: progress, remaining time and state
    /// </summary>
    public class SECurrentModemStatus
    {
        private float _progress;
        private uint _remainingTime;
        private CurrentModemStatus _state;

        public float Progress { get { return _progress; } set { _progress = value; } }
        public uint RemainingTime { get { return _remainingTime; } set { _remainingTime = value; } }
        public CurrentModemStatus State { get { return _state; } set { _state = value; } }
    }
}
