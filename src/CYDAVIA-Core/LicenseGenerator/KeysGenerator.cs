/*
 * Creates a fresh 2048-bit RSA key pair and returns both halves as Base64 text that wraps the
 * UTF-8 bytes of the key's XML form.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using LicenseManager.Model;

namespace LicenseGenerator
{
    public class KeysGenerator
    {
        #region Methods

        public static ProductKeyPair CreateKeyPairs()
        {
            var RSACrypto = new RSACryptoServiceProvider(2048);
            var publicKeyBytes = Encoding.UTF8.GetBytes(RSACrypto.ToXmlString(false));
            // Passing true adds the private parameters, so PrivateKey alone is enough to sign.
            var privateKeyBytes = Encoding.UTF8.GetBytes(RSACrypto.ToXmlString(true));
            return new ProductKeyPair()
                       {
                           PublicKey = Convert.ToBase64String(publicKeyBytes),
                           PrivateKey = Convert.ToBase64String(privateKeyBytes)
                       };
        }

        #endregion
    }
}
