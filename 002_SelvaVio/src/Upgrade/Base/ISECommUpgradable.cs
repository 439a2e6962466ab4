using System;
using System.Collections.Generic;
using System.Xml.XPath;
using System.IO.Ports;

using SelvaVio.Devices;
using GalroMex;
using SelvaVio.Upgrade.Data;
using SelvaVio.Upgrade.DeviceVersions.Base;

namespace SelvaVio.Upgrade.Base
{
    /// <summary>
    /// The FSM methods are called in the order of the UpgradeState values, each one taking the
    /// shared state data that carries results to the next step.
    /// </summary>
    public interface ISECommUpgradable
    {        
        #region FSM Upgrade

        //Verify the compability of the files to upgrade
        void UpgradeState_VerifyCompliance(UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList, List<DeviceVersionInfo> deviceUpgradeVersionList, List<DeviceCompatbilityItem> deviceCompatabilityList);

        //Save the upgradable parameters which are residents inside the device
        void UpgradeState_SaveParameters(UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList, Nullable<uint> sufVersion);

        //Upgrade software state
        void UpgradeState_UpgradeSoftwareStatus(UpgradeStateData stateData, UpgradeXmlData upgradeXmlData);

        //Verify software version after upgrade sucessfully
        void UpgradeState_VerifyVersionAfterUpgrade(UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList, ObneViaDevice extraDevice);

        //Configure again the saved parameters
        void UpgradeState_ConfigureParameters(UpgradeStateData stateData, List<DeviceVersionInfo> deviceVersionList);

        //End of the upgrade process
        void UpgradeState_Finished(UpgradeStateData stateData, DeviceVersionInfo deviceVersion, DeviceVersionInfo upgradeVersion);
        #endregion

        #region Commands

        //Start the upgrade of software
        void Command_Upgrade_Start(UInt16 bank);

        //Write the software to the meter
        void Command_Upgrade_Write(Byte[] data, int dataOffset, UInt32 offset, int size);

        //Read the version in meter
        Byte[] Command_Upgrade_Read_Data(int offset, int size);

        //Read the size of memory in meter
        UInt32 Command_Upgrade_Read_Size();

        //Finish upgrade software
        void Command_Upgrade_Finish(UInt32 checksum);
        #endregion
    }
}
