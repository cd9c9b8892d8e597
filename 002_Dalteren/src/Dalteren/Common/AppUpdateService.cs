using Newtonsoft.Json.Linq;
using System;

namespace Dalteren.Common
{
    /// <summary>
    /// App update service object. This class provides an imlementation to check
    /// for newer versions of the application.
    /// </summary>
    public class AppUpdateService : IBaseService
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(AppUpdateService));

        /// <summary>
        /// Nothing to release when the service is closed.
        /// </summary>
        public void Close()
        {
        }

        /// <summary>
        /// Requests the release notes of a newer version.
        /// 
        /// @return releaseNotes, or null when no upgrade edition is available
        /// </summary>
        public UpdateInfo GetReleaseNotes()
        {
            if (LOG.IsDebugEnabled) LOG.Debug(Dalteren.Common.Settings.LOG_ENTER, "appupdate", "getReleaseNotes()...");

            // Both methods depend on a started LicenseService; a null license info makes the URL
            // build throw.
            LicenseInfo licenseInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();

            // The {appId} and {appVersion} placeholders in the resource URL are replaced as plain
            // text, with no URL escaping.
            string requestUrl = Dalteren.Common.Settings.UPDATE_URL.Replace("{appId}", licenseInfo.AppId).Replace("{appVersion}", licenseInfo.Version);

            UpdateInfo response = ServiceFactory.HttpService.Get<UpdateInfo>(requestUrl, null);

            if (LOG.IsDebugEnabled) LOG.Debug(Dalteren.Common.Settings.LOG_EXIT, "appupdate", "getReleaseNotes()...");

            // A reply with no upgradeEdition counts as no update, so callers see null both for
            // that case and for a failed request.
            if (response != null && response.upgradeEdition != null)
            {
                return response;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Requests newer version info.
        /// 
        /// @return the update info, or null when no upgrade edition is available
        /// </summary>
        public UpdateInfo CheckNow()
        {
            if (LOG.IsDebugEnabled) LOG.Debug(Dalteren.Common.Settings.LOG_ENTER, "appupdate", "CheckNow()...");

            LicenseInfo licenseInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();

            string requestUrl = Dalteren.Common.Settings.UPDATE_URL.Replace("{appId}", licenseInfo.AppId).Replace("{appVersion}", licenseInfo.Version);

            UpdateInfo response = ServiceFactory.HttpService.Get<UpdateInfo>(requestUrl, null);

            // Same rule as GetReleaseNotes: a result is returned only when upgradeEdition is
            // present. The two methods send the same request and differ only in logging.
            if ((response != null) && (response.upgradeEdition != null))
            {
                if (LOG.IsDebugEnabled) LOG.Debug(Dalteren.Common.Settings.LOG_EXIT, "appupdate", "found new version of current edition...");

                return response;
            } else
            {
                if (LOG.IsDebugEnabled) LOG.Debug(Dalteren.Common.Settings.LOG_EXIT, "appupdate", "upgrade edition not found...");
                return null;
            }
        }

        /// <summary>
        /// Nothing to release when the system is shutdown.
        /// </summary>
        public void Shutdown()
        {
        }

        /// <summary>
        /// Nothing to prepare when the service is started.
        /// </summary>
        public void Start()
        {
        }
    }

    /// <summary>
    /// Property names are lower case so they match the JSON fields by name when deserialized. The
    /// critical, silent and reboot flags come as strings, not booleans.
    /// </summary>
    public class UpdateInfo
    {
        public string app { get; set; }
        public string edition { get; set; }
        public string editionText { get; set; }
        public string upgradeEdition { get; set; }
        public string header { get; set; }
        public string downloadurl { get; set; }
        public string description { get; set; }
        public string critical { get; set; }
        public string silent { get; set; }
        public string reboot { get; set; }
        public Release[] releaseNotes { get; set; }
    }

    public class Release
    {
        public string edition { get; set; }
        public string editionText { get; set; }
        public String header { get; set; }
        public String description { get; set; }
        public string critical { get; set; }
        public string silent { get; set; }
        public string releaseDate { get; set; }
    }
}
