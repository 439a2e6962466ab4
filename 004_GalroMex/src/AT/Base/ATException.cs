using System;

namespace GalroMex.AT.Base
{
  /// <summary>
  /// A modem's error, or a reply or value that an AT command cannot use.
  /// </summary>
  public class ATException : Exception
  {
    public ATException(String message) : base(message) { }
  }
}
