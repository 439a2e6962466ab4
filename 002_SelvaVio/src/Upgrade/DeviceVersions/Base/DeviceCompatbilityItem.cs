namespace SelvaVio.Upgrade.DeviceVersions.Base
{
    /// <summary>
    /// Common base for the per-device compatibility items. It holds no data of its own.
    /// </summary>
    public class DeviceCompatbilityItem
    {
        #region Constructor

        public DeviceCompatbilityItem()
        {
        }

        #endregion
    }
}
