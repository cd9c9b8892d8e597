using System;
using System.ComponentModel;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.Manager;

namespace BravoBex
{
    /// <summary>
    /// Licence provider of the console program. It makes no key: the licence it hands out carries
    /// the key the licence service holds, and once the licence service is started it grants
    /// nothing that service does not allow for an import. Before the services are set up it lets
    /// the program start, and the program checks the licence itself right after.
    /// </summary>
    public class ConsoleLicenseProvider : LicenseProvider
    {
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            LicenseInfo licenseInfo = ServiceFactory.LicenseService?.GetSubscriptionInfo();
            if (licenseInfo != null && !ExcelTransactionsLicenseManager.IsAllowed(JobType.IMPORT))
            {
                if (allowExceptions)
                {
                    throw new LicenseException(type, instance, licenseInfo.Status.ToString());
                }
                return null;
            }
            return new ConsoleLicense(licenseInfo?.LicenseKey);
        }

        private class ConsoleLicense : License
        {
            private readonly string m_key;

            public ConsoleLicense(string key)
            {
                m_key = key ?? string.Empty;
            }

            public override string LicenseKey { get { return m_key; } }

            public override void Dispose()
            {
            }
        }
    }
}
