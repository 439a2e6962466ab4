/*
 * Holds firmware identification values (interface code, major version, version type, sub version
 * and version time) as plain settable properties with no checks.
 */
using System;

namespace GalroMex.AT.ConnectOne.Data
{
  public class iChipFirmwareData
  {
    InterfaceCode _interfaceCode = InterfaceCode.D;
    Int32 _majorVersion = 0;
    String _versionType = null;
    Int32 _subVersion = 0;
    /// <summary>
    /// Defaults to the moment the object is created, not to any firmware value.
    /// </summary>
    DateTime _verTime = DateTime.Now;

    public InterfaceCode InterfaceCode
    {
      get { return _interfaceCode; }
      set { _interfaceCode = value; }
    }

    public Int32 Version
    {
      get { return _majorVersion; }
      set { _majorVersion = value; }
    }

    public String VersionType
    {
      get { return _versionType; }
      set { _versionType = value; }
    }

    public Int32 SubVersion
    {
      get { return _subVersion; }
      set { _subVersion = value; }
    }

    public DateTime VersionTime
    {
      get { return _verTime; }
      set { _verTime = value; }
    }
  }
}
