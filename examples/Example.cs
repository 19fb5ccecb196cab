/*
 * Issues a license for the licensee in args[0] with serial args[1], prints its JSON, then binds it
 * to hardware ID args[2] under a second key pair.
 */
#:project ../src/LicenseGenerator/LicenseGenerator.csproj
using LicenseManager.Model;
using Newtonsoft.Json;
using Generator = LicenseGenerator.LicenseGenerator;

var productKeyPair = LicenseGenerator.KeysGenerator.CreateKeyPairs();
var masterKeyPair = LicenseGenerator.KeysGenerator.CreateKeyPairs();
var licenseText = Generator.GenerateLicenseText(productKeyPair, new LicenseInfo { LicensedTo = args[0] }, args[1]);
var license = JsonConvert.DeserializeObject<LicenseContainer>(licenseText);
Console.WriteLine(licenseText);
Console.WriteLine(Generator.GenerateLicenseWithHardware(masterKeyPair, license, args[2]));
