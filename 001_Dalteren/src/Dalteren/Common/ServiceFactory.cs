/*
 * Static registry that builds, starts and hands out the application's services. Init creates each
 * service and then starts them in a fixed order, while InitMinimally sets only the data path and
 * the settings service. APP_FOLDER, AppName and LibraryKey must be set before Init, since it reads
 * them. Services reach one another through the static getters here, which return null until the
 * matching field is assigned.
 */
using System;
using System.IO;
using System.Windows;
using System.Reflection;
using System.Net.Http;
using System.Runtime.CompilerServices;

namespace Dalteren.Common
{
    public class ServiceFactory
    {
        public static string LibraryKey { get; set; }

        public static string APP_FOLDER { get; set; }

        public static string AppDomain { get; set; }

        public static string AppId { get; set; }

        public static string AppName { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitMinimally()
        {
            // With APP_FOLDER "Foo" this gives the user's application data folder followed by
            // "\Foo". No other service is created here, so every getter except SettingsService,
            // HttpService and ActivityLogger stays null.
            appPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + ServiceFactory.APP_FOLDER;

            settingsService = new SettingsService();
            settingsService.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Init()
        {
            appPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + ServiceFactory.APP_FOLDER;
            SetCurrentPath();

            // All services are created before any is started; the single-instance service is
            // started first, and the HTTP service before the license and update services.
            singleInstanceService = new SingleInstanceService(AppName);

            settingsService = new SettingsService();
            filePersistenceService = new FilePersistenceService();
            encryptionService = new EncryptionService();

            licenseService = new LicenseService();
            appUpdateService = new AppUpdateService();

            issueReportingService = new IssueReportingService();

            historyManager = new HistoryManager();
            crashReportService = new CrashReportService();

            singleInstanceService.Start();

            httpService.Start();

            settingsService.Start();
            encryptionService.Start();

            // The key is copied to the license service before its Start runs.
            licenseService.LibraryKey = LibraryKey;
            licenseService.Start();
            appUpdateService.Start();

            issueReportingService.Start();

            historyManager.Start();
            crashReportService.Start();
        }

        /// <summary>
        /// Shuts down only the single-instance service; the other services are left as they are.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Stop()
        {
            singleInstanceService.Shutdown();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCurrentPath()
        {
            var assem = Assembly.GetEntryAssembly();
            if (null == assem)
                assem = Assembly.GetCallingAssembly();

            // Uses the directory of the entry assembly, or of the calling assembly when there is
            // no entry assembly, as happens when the code is hosted by unmanaged code.
            installationPath = System.IO.Path.GetDirectoryName(assem.Location);
        }

        static string baseFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

        static string appPath = null;
        static string installationPath = null;

        /// <summary>
        /// Its Start reads AppPath, so it must run after Init or InitMinimally has set appPath.
        /// </summary>
        static ActivityLogger activityLogger = new ActivityLogger();
        static SettingsService settingsService = null;
        static SingleInstanceService singleInstanceService = null;
        static FilePersistenceService filePersistenceService = null;
        static EncryptionService encryptionService = null;

        static LicenseService licenseService = null;
        static AppUpdateService appUpdateService = null;

        static IssueReportingService issueReportingService = null;
        /// <summary>
        /// Created with the class rather than in Init, and started by Init.
        /// </summary>
        static HttpService httpService = new HttpService();

        static HistoryManager historyManager = null;
        static CrashReportService crashReportService = null;
        
        /// <summary>
        /// Setters are empty and private, so values change only through the backing fields assigned
        /// in Init and InitMinimally.
        /// </summary>
        public static ActivityLogger ActivityLogger { get { return activityLogger; } private set { } }
        
        public static string AppPath { get { return appPath; } private set { } }

        public static string InstallationPath { get { return installationPath; } private set { } }
        
        public static SettingsService SettingsService { get { return settingsService; } private set { } }
        
        public static IssueReportingService IssueReportingService { get { return issueReportingService; } private set { } }

        public static HistoryManager HistoryManager { get { return historyManager; } private set { } }
        
        public static AppUpdateService AppUpdateService { get { return appUpdateService; } private set { } }

        public static HttpService HttpService { get { return httpService; } private set { } }

        public static FilePersistenceService FilePersistenceService { get { return filePersistenceService; } private set { } }
        
        public static EncryptionService EncryptionService { get { return encryptionService; } private set { } }

        public static LicenseService LicenseService { get { return licenseService; } private set { } }

        public static SingleInstanceService SingleInstanceService { get { return singleInstanceService; } private set { } }
        
        public static CrashReportService CrashReportService { get { return crashReportService; } private set { } }
    }
}
