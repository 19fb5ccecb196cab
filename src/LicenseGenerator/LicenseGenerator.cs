/*
 * Builds signed license documents as indented JSON. A license is serialized to compact JSON,
 * encoded as UTF-16, hashed with SHA-1 and signed with the RSA private key from a ProductKeyPair,
 * and the Base64 signature is stored beside the data. One path signs the license info and keeps
 * its Base64 copy in the container. The other binds a license's info to a hardware ID.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using LicenseManager.Model;
using Newtonsoft.Json;

namespace LicenseGenerator
{
    public class LicenseGenerator
    {
        #region Methods

        /// <summary>
        /// Null members are left out. Callers pass formatted false to get the compact text that is
        /// signed.
        /// </summary>
        private static string ConvertToJson<T>(T objectToConvert, bool formatted = true)
        {
            var settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                Formatting = formatted ? Formatting.Indented : Formatting.None
            };
            return JsonConvert.SerializeObject(objectToConvert, settings);
        }

        protected static string GenerateLicenseSignature(ProductKeyPair productKeyPair, LicenseContainer licenseContainer)
        {
            var RSACrypto = new RSACryptoServiceProvider();
            // The key arrives as Base64 of UTF-8 XML, the form KeysGenerator produces, so it is
            // unwrapped in that order before loading.
            var privateKeyString = Encoding.UTF8.GetString(Convert.FromBase64String(productKeyPair.PrivateKey));
            RSACrypto.FromXmlString(privateKeyString);
            var byteConverter = new UnicodeEncoding();
            var licenseText = ConvertToJson(licenseContainer.LicenseInfo, false);
            // UnicodeEncoding gives UTF-16 little-endian bytes, so checking the signature needs
            // the same compact JSON in UTF-16, not UTF-8.
            var licenseByteArray = byteConverter.GetBytes(licenseText);
            // The container keeps the exact signed bytes, so the signature can be checked against
            // them.
            licenseContainer.LicenseBase64 = Convert.ToBase64String(licenseByteArray);
            var sha1 = new SHA1Managed();
            var hash = sha1.ComputeHash(licenseByteArray);
            var signedHashValue = RSACrypto.SignHash(hash, CryptoConfig.MapNameToOID("SHA1"));
            return Convert.ToBase64String(signedHashValue);
        }

        protected static string GenerateLicenseSignature(ProductKeyPair productKeyPair, LicenseWithHardware licenseWithHardware)
        {
            var RSACrypto = new RSACryptoServiceProvider();
            var privateKeyString = Encoding.UTF8.GetString(Convert.FromBase64String(productKeyPair.PrivateKey));
            RSACrypto.FromXmlString(privateKeyString);
            var byteConverter = new UnicodeEncoding();
            var licenseText = ConvertToJson(licenseWithHardware, false);
            var licenseByteArray = byteConverter.GetBytes(licenseText);
            var sha1 = new SHA1Managed();
            var hash = sha1.ComputeHash(licenseByteArray);
            var signedHashValue = RSACrypto.SignHash(hash, CryptoConfig.MapNameToOID("SHA1"));
            return Convert.ToBase64String(signedHashValue);
        }

        public static string GenerateLicenseText(ProductKeyPair productKeyPair, LicenseInfo licenseInfo, string serialNumber)
        {
            //Create On The Fly and Sign License
            var licenseContainer = new LicenseContainer { LicenseInfo = licenseInfo, PublicKey = productKeyPair.PublicKey, SerialNumber = serialNumber };
            // Signing must run before Signature is set and before the final serialization, because
            // it also fills LicenseBase64 on the container.
            var signature = GenerateLicenseSignature(productKeyPair, licenseContainer);
            licenseContainer.Signature = signature;
            var licenseText = ConvertToJson(licenseContainer);
            return licenseText;
        }

        public static string GenerateLicenseWithHardware(ProductKeyPair masterKeyPair, License licenseContainer, string hardwareID)
        {
            // Only LicenseInfo and the hardware ID are signed. The outer container carries the
            // whole License beside them without its own signature.
            var licenseHardware = new LicenseWithHardware {License = licenseContainer.LicenseInfo, HardwareID = hardwareID };
            var signature = GenerateLicenseSignature(masterKeyPair, licenseHardware);

            var licenseWithHardwareContainer = new LicenseWithHardwareContainer { License = licenseContainer, HardwareID = hardwareID, Signature = signature };
            return ConvertToJson(licenseWithHardwareContainer);
        }

        #endregion
    }
}
