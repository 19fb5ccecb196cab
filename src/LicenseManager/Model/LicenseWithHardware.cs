/*
 * Pairs licensee details with a hardware ID, matching the payload the master key signs.
 */
namespace LicenseManager.Model
{
    public class LicenseWithHardware
    {
        #region Properties

        public LicenseInfo License { get; set; }
        public string HardwareID { get; set; }

        #endregion
    }
}
