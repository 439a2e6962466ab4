namespace GalroMex.SDP.Packets
{
  /// <summary>
  /// convert protocol code between version 1 and version 2
  /// </summary>
  public class ProtocolConverter
  {
    #region Constants

    /// <summary>
    /// Version 1 command codes start at 1 and response codes at 0x81, so each table index is the
    /// code minus its offset.
    /// </summary>
    private const ushort PROT_CMD_VER1_OFFSET = 1;
    private const ushort PROT_RESP_VER1_OFFSET = 0x81;
    /// <summary>
    /// These sizes must match the table lengths, 34 commands and 15 responses.
    /// </summary>
    private const ushort PROT_CMD_SIZE = 34;
    private const ushort PROT_RESP_SIZE = 15;

    #endregion

    #region Converting Tables

    private static ushort[] CmdVer1ToVer2 =
    {
        0x0114, // Set_new_sigma0
        0x0101, // Set_new_sigma1
        0x0102, // Set_new_sigma2
        0x0011, // Get_new_sigma0
        0x0017, // Get_new_sigma1
        0x0010, // Get_new_sigma2
        0x0016, // Get_serial_num
        0x0400, // Get_soft_ver
        0x0401, // Get_soft_ver1
        0x0402, // Get_soft_ver2
        0x0403, // Get_LSM_ver1
        0x0404, // Get_LSM_ver2
        0x0020, // Polling
        0x0021, // PowerUp
        0x0022, // Powerdown
        0x0030, // GetHwStatus
        0x0031, // GetHwAvail
        0x0103, // GetBaudrate
        0x0104, // SetBaudrate
        0x0105, // Set_erase_limit1
        0x0107, // Set_erase_limit2
        0x0108, // Get_erase_limit1
        0x0109, // Get_erase_limit2
        0x010A, // Get_erase_count1
        0x0023, // SoftReset
        0x0024, // HardReset
        0x0012, // GetAi1Calibration
        0x0013, // GetAi2Calibration
        0x0014, // SetAi1Calibration
        0x0015, // SetAi2Calibration
        0x010B, // GetAuxLocalization
        0x010C, // GetAuxSensorConfig
        0x010D, // SetAuxSensorConfig
        0x0032  // GetNominalPower
    };

    private static ushort[] RespVer1ToVer2 =
    {
        0x0080,//AckNack
        0x0180,//Meas_status1
        0x0094,//StateDef1
        0x0480,
        0x0081,//Ai1Calib
        0x0481,
        0x0181,//GetLimits1
        0x0182,//GetCount1
        0x0183,//GetLimits2
        0x00A1,//Auxiliary Localization
        0x0090,
        0x0091,
        0x0092,
        0x0093,
        0x00A0
    };

    #endregion

    #region Converting Operations

    /// <summary>
    /// Convert Protocol Code from version 2 into version 1
    /// </summary>
    /// <param name="ProtocolCode">Protocol Code in version 2</param>
    /// <returns>Converted Protocol Code</returns>
    public static ushort Ver2ToVer1Conv(ushort ProtocolCode)
    {
      int i;

      // Commands are searched first, so a value in both tables maps to the command code, e.g.
      // 0x0101 gives index 1 plus 1 = 2.
      for (i = 0; i < PROT_CMD_SIZE; i++)
        if (CmdVer1ToVer2[i] == ProtocolCode)
          return (ushort)(i + PROT_CMD_VER1_OFFSET);

      for (i = 0; i < PROT_RESP_SIZE; i++)
        if (RespVer1ToVer2[i] == ProtocolCode)
          return (ushort)(i + PROT_RESP_VER1_OFFSET);

      // Zero means the code is in neither table.
      return 0;
    }

    /// <summary>
    /// Convert Protocol Code from version 1 into version 2
    /// </summary>
    /// <param name="ProtocolCode">Protocol Code in version 1</param>
    /// <returns>Converted Protocol Code</returns>
    public static ushort Ver1ToVer2Conv(ushort ProtocolCode)
    {
      // Codes below 0x81 are treated as commands, e.g. 0x83 gives response index 2 and so 0x0094.
      if (ProtocolCode < PROT_RESP_VER1_OFFSET)
      {
        // Code 0 or a code past either table throws IndexOutOfRangeException rather than returning
        // 0.
        return CmdVer1ToVer2[ProtocolCode - PROT_CMD_VER1_OFFSET];
      }
      else
      {
        return RespVer1ToVer2[ProtocolCode - PROT_RESP_VER1_OFFSET];
      }
    }

    #endregion
  }
}
