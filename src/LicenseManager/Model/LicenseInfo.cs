/*
 * Licensee name and optional expiry; its JSON is the text the product key signs.
 */
using System;

namespace LicenseManager.Model
{
    public class LicenseInfo
    {
        #region Properties

        public string LicensedTo { get; set; }
        public DateTime? ExpirationDate { get; set; }

        #endregion
    }
}
