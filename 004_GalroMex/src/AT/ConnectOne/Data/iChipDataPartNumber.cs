using System;

namespace GalroMex.AT.ConnectOne.Data
{
  /// <summary>
  /// Holds the part number's version and interface code, as in "0.63CH-CLU1".
  /// </summary>
  public class iChipDataPartNumber
  {
    InterfaceCode _interfaceCode = InterfaceCode.D;
    Int32 _version = 0;

    public InterfaceCode InterfaceCode
    {
      get { return _interfaceCode; }
      set { _interfaceCode = value; }
    }

    public Int32 Version
    {
      get { return _version; }
      set { _version = value; }
    }
  }
}
