/*
 * RSA key pair, each half stored as Base64 of its XML form.
 */
namespace LicenseManager.Model
{
    public class ProductKeyPair
    {
        #region Properties

        public string PublicKey { get; set; }
        public string PrivateKey { get; set; }

        #endregion
    }
}
