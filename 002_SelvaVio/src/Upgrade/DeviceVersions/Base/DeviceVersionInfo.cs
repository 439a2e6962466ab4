/*
 * Empty common base class for the per-device version info types.
 */
namespace SelvaVio.Upgrade.DeviceVersions.Base
{
    public class DeviceVersionInfo
    {
        #region Constructor

        public DeviceVersionInfo()
        {
        }

        #endregion
    }
}
