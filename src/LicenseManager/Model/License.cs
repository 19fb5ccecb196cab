/*
 * Base shape holding just the licensee details, extended by LicenseContainer.
 */
namespace LicenseManager.Model
{
    public class License
    {
        #region Properties

        public LicenseInfo LicenseInfo { get; set; }

        #endregion
    }
}
