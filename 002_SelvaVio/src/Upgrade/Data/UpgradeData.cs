/*
 * Lists software types, upgrade steps numbered 0 to 5 in order, and upgrade file formats; each
 * COUNT member equals the number of values before it (7 and 2).
 */
namespace SelvaVio.Upgrade.Data
{
    public enum SoftwareType
    {
        ISE = 0,
        Venus = 1,
        Portia = 2,
        Jupiter = 3,
        JupiterPower = 4,
        Mercury = 5,
        Gemini = 6,
        COUNT = 7
    }

    public enum UpgradeState
    {
        VerifyCompliance = 0,
        SaveParamaeters = 1,
        UpgradeSoftware = 2,
        VerifyVersionAfterUpgrade = 3,
        ConfigureParamaeters = 4,
        Finished = 5
    }
}

namespace SelvaVio.Upgrade
{
    public enum UpgradeFileType
    {
        BINARY,
        TEXTUAL,
        COUNT
    }
}
