/*
 * The issued license as serialized JSON: licensee details plus the public key, serial number and a
 * signature over the decoded LicenseBase64 bytes.
 */
namespace LicenseManager.Model
{
    public class LicenseContainer : License
    {
        #region Properties

        public string PublicKey { get; set; }
        public string SerialNumber { get; set; }
        public string Signature { get; set; }
        public string LicenseBase64 { get; set; }

        #endregion
    }
}
