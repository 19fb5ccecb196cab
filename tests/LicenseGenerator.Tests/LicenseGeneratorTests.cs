/*
 * Tests key generation and license issuing by checking signatures independently: keys are decoded
 * into RSA providers, and each signature is verified against a SHA-1 hash of the exact bytes
 * expected to be signed.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using LicenseManager.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LicenseGenerator.Tests
{
    public class LicenseGeneratorTests
    {
        #region Methods

        /// <summary>
        /// Keys are Base64 of UTF-8 XML, so both layers are undone before FromXmlString imports
        /// them.
        /// </summary>
        private static RSACryptoServiceProvider Load(string keyBase64)
        {
            var RSACrypto = new RSACryptoServiceProvider();
            RSACrypto.FromXmlString(Encoding.UTF8.GetString(Convert.FromBase64String(keyBase64)));
            return RSACrypto;
        }

        private static bool Verifies(string publicKey, byte[] data, string signature)
        {
            // Hashes the data here and verifies with the SHA-1 OID, so it accepts what SignData
            // over SHA-1 produces for the same bytes.
            return Load(publicKey).VerifyHash(SHA1.HashData(data), CryptoConfig.MapNameToOID("SHA1"), Convert.FromBase64String(signature));
        }

        private static string Issue(LicenseInfo licenseInfo, ProductKeyPair productKeyPair = null)
        {
            // Uses a fresh key pair when none is given, and the fixed serial SN-1 that the
            // assertions expect.
            return LicenseGenerator.GenerateLicenseText(productKeyPair ?? KeysGenerator.CreateKeyPairs(), licenseInfo, "SN-1");
        }

        [Fact]
        public void KeyPairSignsWhatItsPublicKeyVerifies()
        {
            var pair = KeysGenerator.CreateKeyPairs();
            var data = Encoding.UTF8.GetBytes("data");
            var signature = Load(pair.PrivateKey).SignData(data, SHA1.Create());
            Assert.True(Verifies(pair.PublicKey, data, Convert.ToBase64String(signature)));
            // The public key XML must have no private exponent element, so the private part stays
            // out of the published key.
            Assert.DoesNotContain("<D>", Encoding.UTF8.GetString(Convert.FromBase64String(pair.PublicKey)));
        }

        [Fact]
        public void KeyPairWithoutPrivatePartCannotSign()
        {
            var pair = KeysGenerator.CreateKeyPairs();
            // With only the public half left, issuing must throw a cryptographic error instead of
            // producing a license.
            pair.PrivateKey = pair.PublicKey;
            Assert.ThrowsAny<CryptographicException>(() => Issue(new LicenseInfo(), pair));
        }

        [Fact]
        public void LicenseTextIsSignedByTheProductKey()
        {
            var pair = KeysGenerator.CreateKeyPairs();
            var info = new LicenseInfo { LicensedTo = "Jane Doe", ExpirationDate = new DateTime(2027, 1, 1) };
            var license = JsonConvert.DeserializeObject<LicenseContainer>(Issue(info, pair));
            var signed = Convert.FromBase64String(license.LicenseBase64);
            // The signed payload is the UTF-16 bytes of the licensee JSON, so any change in
            // encoding or serialization breaks verification.
            Assert.Equal(JsonConvert.SerializeObject(info), Encoding.Unicode.GetString(signed));
            Assert.Equal(pair.PublicKey, license.PublicKey);
            Assert.Equal("SN-1", license.SerialNumber);
            Assert.True(Verifies(license.PublicKey, signed, license.Signature));
        }

        [Fact]
        public void NullExpirationDateIsLeftOutOfTheSignedText()
        {
            var license = JsonConvert.DeserializeObject<LicenseContainer>(Issue(new LicenseInfo { LicensedTo = "Jane Doe" }));
            // A null expiry is dropped from the signed JSON, not written as null.
            Assert.Equal("{\"LicensedTo\":\"Jane Doe\"}", Encoding.Unicode.GetString(Convert.FromBase64String(license.LicenseBase64)));
        }

        [Fact]
        public void HardwareLicenseIsSignedByTheMasterKey()
        {
            var master = KeysGenerator.CreateKeyPairs();
            var info = new LicenseInfo { LicensedTo = "Jane Doe", ExpirationDate = new DateTime(2027, 1, 1) };
            var licenseText = Issue(info);
            var text = LicenseGenerator.GenerateLicenseWithHardware(master, JsonConvert.DeserializeObject<LicenseContainer>(licenseText), "HW-1");
            var result = JsonConvert.DeserializeObject<LicenseWithHardwareContainer>(text);
            // Property order (License, then HardwareID) and UTF-16 encoding must match exactly,
            // since the signature covers these bytes.
            var signed = Encoding.Unicode.GetBytes(JsonConvert.SerializeObject(new { License = info, HardwareID = "HW-1" }));
            Assert.True(Verifies(master.PublicKey, signed, result.Signature));
            Assert.Equal("HW-1", result.HardwareID);
            // The whole issued license JSON, key and signature included, is carried unchanged
            // under License.
            Assert.True(JToken.DeepEquals(JObject.Parse(licenseText), JObject.Parse(text)["License"]));
        }

        #endregion
    }
}
