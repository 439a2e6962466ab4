using System;

namespace GalroMex.AT.Base
{
  /// <summary>
  /// One AT text command, as ATManager sends it and reads its reply.
  /// </summary>
  public abstract class ATPacket
  {
    /// <summary>
    /// The command text after "AT"; reply lines that contain it are the modem's echo.
    /// </summary>
    public abstract String Body { get; }

    /// <summary>
    /// The reply line that ends the reply.
    /// </summary>
    public abstract String ExpectedEndResponse { get; }

    /// <summary>
    /// The whole command line as sent: "AT", the body and a carriage return.
    /// </summary>
    public virtual String GetTransmition()
    {
      return "AT" + Body + "\r";
    }
  }
}
