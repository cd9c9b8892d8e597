namespace Dalteren.Common
{
    /// <summary>
    /// Log formats and the addresses of the vendor's servers. An address is read from a setting
    /// of the application first, so it can point at another server.
    /// </summary>
    public class Settings
    {
        public const string LOG_ENTER = SystemLogger.LOG_ENTER;
        public const string LOG_EXIT = SystemLogger.LOG_EXIT;

        public const string UPDATE_SERVER_KEY = "UpdateServerUrl";
        public const string LICENSE_SERVER_KEY = "LicenseServerUrl";

        private const string UPDATE_SERVER = "https://updates.example/";

        /// <summary>
        /// Update check address, with the {appId} and {appVersion} placeholders.
        /// </summary>
        public static string UPDATE_URL
        {
            get { return (ServiceFactory.SettingsService.GetProperty(UPDATE_SERVER_KEY) ?? UPDATE_SERVER) + "update/check?appId={appId}&version={appVersion}"; }
        }

        /// <summary>
        /// Licence server address; without the setting it is the vendor's domain.
        /// </summary>
        public static string LICENSE_URL
        {
            get { return ServiceFactory.SettingsService.GetProperty(LICENSE_SERVER_KEY) ?? ServiceFactory.AppDomain; }
        }
    }
}
