/*
 * Hardware-bound license as serialized: the issued license, its hardware ID and a master-key
 * signature.
 */
namespace LicenseManager.Model
{
    public class LicenseWithHardwareContainer
    {
        #region Properties

        public License License { get; set; }
        public string HardwareID { get; set; }
        public string Signature { get; set; }

        #endregion
    }
}
