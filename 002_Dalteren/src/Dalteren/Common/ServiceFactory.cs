using Microsoft.Win32;
using Dalteren.PRIVERIO;
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;

namespace Dalteren.Common
{
    /// <summary>
    /// Creates the various services objects. Consumers need to reference objects 
    /// created by the create methods when referencing services. Each property 
    /// has a single instance created when this class is instantiated.
    /// </summary>
    public class ServiceFactory
    {
        public static string LibraryKey { get; set; }
        public static string APP_FOLDER { get; set; }
        public static string AppDomain { get; set; }
        public static string AppId { get; set; }
        public static string AppName { get; set; }
        /// <summary>
        /// This is not used by the path setup, which calls GetFolderPath again.
        /// </summary>
        private static string baseFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        private static string appPath = null;
        private static string installationPath = null;

        /// <summary>
        /// Created eagerly and not started by Init, so the caller must call ActivityLogger.Start
        /// after AppPath is set, or Write will fail on a null writer.
        /// </summary>
        private static ActivityLogger activityLogger = new ActivityLogger();
        private static SettingsService settingsService = null;
        private static SingleInstanceService singleInstanceService = null;
        private static FilePersistenceService filePersistenceService = null;
        private static EncryptionService encryptionService = null;
        private static LicenseService licenseService = null;
        private static AppUpdateService appUpdateService = null;
        private static IssueReportingService issueReportingService = null;
        private static HttpService httpService = new HttpService();
        private static HistoryManager historyManager = null;
        private static CrashReportService crashReportService = null;

        /// <summary>
        /// Sets the application path and starts only the settings service
        /// </summary>
        public static void InitMinimally()
        {
            // APP_FOLDER must be set before this call, because appPath is built from it once here
            // and later changes to APP_FOLDER are not picked up. Only the settings service exists
            // after this; every other service property stays null.
            appPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\" + APP_FOLDER;

            // Create service
            settingsService = new SettingsService();

            // Start services
            settingsService.Start();
        }

        /// <summary>
        /// Sets the application paths and creates and starts all services
        /// </summary>
        public static void Init()
        {
            // APP_FOLDER is joined with no trailing separator, so file names appended later (as in
            // ActivityLogger) land next to the folder rather than inside it unless APP_FOLDER
            // itself ends with a backslash.
            appPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\" + APP_FOLDER;

            // Initialize location of application resources
            SetCurrentPath();

            // Create services
            singleInstanceService = new SingleInstanceService(AppName);
            // All services are created before any is started, so a Start method can reach another
            // service through the factory properties even if that service has not been started
            // yet.
            settingsService = new SettingsService();
            filePersistenceService = new FilePersistenceService();
            encryptionService = new EncryptionService();
            licenseService = new LicenseService();
            appUpdateService = new AppUpdateService();
            issueReportingService = new IssueReportingService();
            historyManager = new HistoryManager();
            crashReportService = new CrashReportService();

            // Start services
            singleInstanceService.Start();
            // HttpService is a field initializer, so it already exists, and only needs starting.
            // The update check depends on it.
            httpService.Start();
            settingsService.Start();
            encryptionService.Start();
            // LibraryKey must be copied before Start, since the license service reads it while
            // starting.
            licenseService.LibraryKey = LibraryKey;
            licenseService.Start();
            // The update check reads license info, so the license service has to be started before
            // any check is made.
            appUpdateService.Start();
            issueReportingService.Start();
            historyManager.Start();
            crashReportService.Start();
        }

        /// <summary>
        /// Stops the singlton services
        /// </summary>
        public static void Stop()
        {
            // Only the single instance service is shut down here; the other services are left as
            // they are. Calling this before Init throws, because the field is still null.
            singleInstanceService.Shutdown();
        }

        /// <summary>
        /// Sets up the file path of resource files
        /// </summary>
        public static void SetCurrentPath()
        {
            // Gets the installation folder and store it
            Assembly assem = Assembly.GetEntryAssembly();
            // GetEntryAssembly returns null when the code is hosted from unmanaged code or a test
            // runner, so the calling assembly is used instead.
            if (null == assem)
                assem = Assembly.GetCallingAssembly();
            installationPath = Path.GetDirectoryName(assem.Location);
        }

        /// <summary>
        /// Gets the ActivityLogger service instance singleton.
        /// </summary>
        public static ActivityLogger ActivityLogger
        {
            get { return activityLogger; }
            // The empty private setters make these properties read-only from outside; assigning
            // inside the class has no effect.
            private set { }
        }

        /// <summary>
        /// Gets the application data path.
        /// </summary>
        public static string AppPath
        {
            get { return appPath; }
            private set { }
        }

        /// <summary>
        /// Gets the installation folder of the application.
        /// </summary>
        public static string InstallationPath
        {
            get { return installationPath; }
            private set { }
        }

        /// <summary>
        /// Gets the SettingsService service instance singleton.
        /// </summary>
        public static SettingsService SettingsService
        {
            get { return settingsService; }
            private set { }
        }

        /// <summary>
        /// Gets the IssueReportingService service instance singleton.
        /// </summary>
        public static IssueReportingService IssueReportingService
        {
            get { return issueReportingService; }
            private set { }
        }

        /// <summary>
        /// Gets the HistoryManager service instance singleton.
        /// </summary>
        public static HistoryManager HistoryManager
        {
            get { return historyManager; }
            private set { }
        }

        /// <summary>
        /// Gets the AppUpdateService service instance singleton.
        /// </summary>
        public static AppUpdateService AppUpdateService
        {
            get { return appUpdateService; }
            private set { }
        }

        /// <summary>
        /// Gets the HttpService service instance singleton.
        /// </summary>
        public static HttpService HttpService
        {
            get { return httpService; }
            private set { }
        }

        /// <summary>
        /// Gets the FilePersistenceService service instance singleton.
        /// </summary>
        public static FilePersistenceService FilePersistenceService
        {
            get { return filePersistenceService; }
            private set { }
        }

        /// <summary>
        /// Gets the EncryptionService service instance singleton.
        /// </summary>
        public static EncryptionService EncryptionService
        {
            get { return encryptionService; }
            private set { }
        }

        /// <summary>
        /// Gets the LicenseService service instance singleton.
        /// </summary>
        public static LicenseService LicenseService
        {
            get { return licenseService; }
            private set { }
        }

        /// <summary>
        /// Gets the SingleInstanceService service instance singleton.
        /// </summary>
        public static SingleInstanceService SingleInstanceService
        {
            get { return singleInstanceService; }
            private set { }
        }

        /// <summary>
        /// Gets the CrashReportService service instance singleton.
        /// </summary>
        public static CrashReportService CrashReportService
        {
            get { return crashReportService; }
            private set { }
        }
    }
}
