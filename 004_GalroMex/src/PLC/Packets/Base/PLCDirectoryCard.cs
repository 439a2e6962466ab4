/*
 * Holds a ManualResetEvent and a response byte array as two settable properties; neither is
 * created here, so both start null.
 */
using System.Threading;


namespace GalroMex.PLC.Packets.Base
{
  public class PLCDirectoryCard
  {
    private ManualResetEvent _wakeEvent = null;
    private byte[] _response;

    public ManualResetEvent WakeEvent
    {
      get { return _wakeEvent; }
      set { _wakeEvent = value; }
    }

    public byte[] Response
    {
      get { return _response; }
      set { _response = value; }
    }
  }
}
